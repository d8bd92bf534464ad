using System;
using System.Windows;
using System.Windows.Threading;

namespace Dorrevia.MiniScada.WinUI.Common
{
   /// <summary>
   /// Global busy and progress state shared across the UI through static events.
   /// </summary>
   public static class StateManager
   {
      static bool _IsBusy;
      static double _currentProgress;

      public static void Process(Action action)
      {
         // IsBusy is set before the action runs, so bound indicators show busy for its whole
         // duration.
         IsBusy = true;
         CurrentProgress = 0;

         try
         {
            // Do the actual process. "Background" is meant to finish all the pending databinding things
            Application.Current.Dispatcher.Invoke(action, DispatcherPriority.Background);
         }
         finally
         {
            // These resets run even if the action throws.
            IsBusy = false;
            CurrentProgress = 1;
         }
      }

      public static void Progress(Action action)
      {
         CurrentProgress = 0;

         // Do the actual process. "Background" is meant to finish all the pending databinding things
         Application.Current.Dispatcher.Invoke(action, DispatcherPriority.Background);

         CurrentProgress = 1;
      }

      public static bool IsBusy
      {
         get
         {
            return _IsBusy;
         }
         set
         {
            if (_IsBusy != value)
            {
               _IsBusy = value;
               // The event is raised only when a handler is attached.
               IsBusyChange?.Invoke(null, null);
            }
         }
      }

      public static double CurrentProgress
      {
         get
         {
            return _currentProgress;
         }
         set
         {
            if (_currentProgress != value)
            {
               _currentProgress = value;
               // The same rule holds here: the event is raised only when a handler is attached.
               IsProgressChange?.Invoke(null, null);
            }
         }
      }

      public delegate void IsBusyHandler(object sender, EventArgs e);
      public static event IsBusyHandler IsBusyChange;

      public delegate void ProgressHandler(object sender, EventArgs e);
      public static event ProgressHandler IsProgressChange;
   }
}
