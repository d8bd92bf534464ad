/*
 * Connects each view's translation manager to the single UI translation service. Managers created
 * before that service exists are parked as weak references and receive it when
 * UITranslationService is set; later managers take it in the constructor. In design mode none of
 * this runs.
 */
using Dorrevia.MiniScada.Utilities.Translations;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using Dorrevia.Framework.Wpf;

namespace Dorrevia.MiniScada.WinUI.Common.Translations
{
   public class ViewTranslationManager : ViewTranslationManagerBase
   {
      #region Constructors

      public ViewTranslationManager()
      {
         if (WpfGlobals.IsInDesignMode)
            return;

         if (UITranslationService == null)
         {
            // A weak reference keeps the pending list from holding views alive; managers collected
            // before the service arrives are skipped.
            _pendingManagers.Add(new WeakReference(this));
         }
         else
         {
            TranslationService = UITranslationService;
         }
      }

      #endregion

      #region Properties

      private static readonly Collection<WeakReference> _pendingManagers = new Collection<WeakReference>();

      private static ITranslationService _uiTranslationService;
      public static ITranslationService UITranslationService
      {
         get { return _uiTranslationService; }
         set
         {
            if (_uiTranslationService == value)
               return;
            
            // Checked only in debug builds: the service is expected to be set once, starting from
            // null.
            Debug.Assert(_uiTranslationService == null);
            
            _uiTranslationService = value;

            foreach (WeakReference mr in _pendingManagers)
            {
               if (!mr.IsAlive)
                  continue;
               ViewTranslationManager manager = mr.Target as ViewTranslationManager;

               if (manager != null)
               {
                  manager.TranslationService = _uiTranslationService;
               }
            }

            // Once set, the service is handed to new managers directly, so the pending list is no
            // longer needed.
            _pendingManagers.Clear();
         }
      }

      #endregion
   }
}
