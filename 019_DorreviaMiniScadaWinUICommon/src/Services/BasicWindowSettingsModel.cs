/*
 * Holds an editable copy of a window's position, size and maximized state, taken from a
 * BasicWindowSettingsEntity. LoadData copies the entity into fields, the property setters change
 * the copy and raise DataChanged, and SaveData writes the copy back. The entity therefore changes
 * only when SaveData is called.
 */
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using System;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.WinUI.Common.Services
{
   public class BasicWindowSettingsModel : IBasicWindowSettingsModel
   {
      #region Fields

      private BasicWindowSettingsEntity _basicWindowSettings;

      /// <summary>
      /// These fallback values are reported until LoadData runs: a 1024 by 768 window at 0,0, not
      /// maximized.
      /// </summary>
      bool _isMaximized = false;
      int _left = 0;
      int _top = 0;
      int _width = 1024;
      int _height = 768;

      private readonly Notification _dataChanged = new Notification();

      #endregion

      #region Constructors

      public BasicWindowSettingsModel (BasicWindowSettingsEntity entity)
      {
         if (entity == null)
         {
            throw new ArgumentNullException("entity");
         }

         _basicWindowSettings = entity;
      }

      #endregion

      #region Methods

      public void LoadData()
      {
         // Fields are assigned directly, so loading raises no DataChanged notification even when
         // values differ.
         _isMaximized = _basicWindowSettings.IsMaximized;
         _left = _basicWindowSettings.Left;
         _top = _basicWindowSettings.Top;
         _width = _basicWindowSettings.Width;
         _height = _basicWindowSettings.Height;
      }

      public void SaveData()
      {
         // The entity passed to the constructor is updated in place; nothing is persisted here.
         _basicWindowSettings.IsMaximized = IsMaximized;
         _basicWindowSettings.Left = Left;
         _basicWindowSettings.Top = Top;
         _basicWindowSettings.Width = Width;
         _basicWindowSettings.Height = Height;
      }

      private void NotifyDataChanged()
      {
         _dataChanged.NotifyObservers();
      }

      #endregion

      #region Properties

      /// <inheritdoc />
      public bool IsMaximized
      {
         get { return _isMaximized; }
         set
         {
            // A setter notifies only when the value actually changes. For example, setting Left
            // from 100 to 100 raises nothing, while 100 to 120 raises DataChanged once. The other
            // setters follow the same rule.
            if (_isMaximized != value)
            {
               _isMaximized = value;
               NotifyDataChanged();
            }
         }
      }

      /// <inheritdoc />
      public int Left
      {
         get
         {
            return _left;
         }
         set
         {
            if (_left != value)
            {
               _left = value;
               NotifyDataChanged();
            }
         }
      }

      /// <inheritdoc />
      public int Top
      {
         get { return _top; }
         set
         {
            if (_top != value)
            {
               _top = value;
               NotifyDataChanged();
            }
         }
      }

      /// <inheritdoc />
      public int Width
      {
         get { return _width; }
         set
         {
            if (_width != value)
            {
               _width = value;
               NotifyDataChanged();
            }
         }
      }

      /// <inheritdoc />
      public int Height
      {
         get { return _height; }
         set
         {
            if (_height != value)
            {
               _height = value;
               NotifyDataChanged();
            }
         }
      }

      /// <summary>
      /// Observers registered here get one notification for each property change that takes effect.
      /// </summary>
      public INotification DataChanged
      {
         get { return _dataChanged; }
      }

      #endregion
   }
}
