/*
 * Exposes the application's options as models built lazily over one UserSettingsEntity. Window
 * settings, general options and ribbon options each wrap a section of that entity and load from it
 * on first access. SaveUserSettings copies the window and general model values back into the
 * entity, persists it and reports any failure through a callback. General options need the
 * code-list service, so SetDependencies must run before they are used.
 */
using Dorrevia.MiniScada.Entities.Settings;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using System;

namespace Dorrevia.MiniScada.WinUI.Common.Services
{
   public class AppOptionsService : ServiceBase, IAppOptionsService
   {
      #region Fields

      private Interfaces.Services.ICodeListService _codeListService;
      private readonly UserSettingsEntity _userSettings;
      private GeneralOptionsModel _generalOptionsInternal;
      private BasicWindowSettingsModel _windowSettingsInternal;
      private RibbonOptionsModel _ribbonOptions;

      #endregion

      #region Constructors

      public AppOptionsService(UserSettingsEntity userSettings)
      {
         // The settings entity is required because each of the three models reads and writes its
         // own section of it.
         _userSettings = userSettings ?? throw new ArgumentNullException("userSettings");
      }

      #endregion

      #region Properties - Implementation of IAppOptionsService

      public IBasicWindowSettingsModel WindowSettings
      {
         get
         {
            return WindowSettingsInternal;
         }
      }

      public IGeneralOptionsModel GeneralOptions
      {
         get { return GeneralOptionsInternal; }
      }

      public RibbonOptionsModel RibbonOptions
      {
         get
         {
            // The ribbon model is created and loaded on the first read, and later reads return the
            // same instance.
            if (_ribbonOptions == null)
            {
               _ribbonOptions = new RibbonOptionsModel(_userSettings.RibonOptions);
               _ribbonOptions.LoadOptions();
            }
            return _ribbonOptions;
         }
      }

      #endregion

      #region Properties - Overrides of ServiceBase

      private bool _IsInitialized = false;
      public override bool IsInitialized { get => _IsInitialized; }

      #endregion

      #region Properties

      private GeneralOptionsModel GeneralOptionsInternal
      {
         get
         {
            // Until SetDependencies supplies the code-list service this returns null and caches
            // nothing, so a read after SetDependencies still builds the model.
            if (_generalOptionsInternal == null && _codeListService != null)
            {
               _generalOptionsInternal = new GeneralOptionsModel(_userSettings.ApplicationOptions, _codeListService);
               _generalOptionsInternal.LoadData();
            }
            
            return _generalOptionsInternal;
         }
      }

      private BasicWindowSettingsModel WindowSettingsInternal
      {
         get
         {
            if (_windowSettingsInternal == null)
            {
               _windowSettingsInternal = new BasicWindowSettingsModel(_userSettings.WindowSettings);
               _windowSettingsInternal.LoadData();
            }

            return _windowSettingsInternal;
         }
      }

      #endregion

      #region Overrides

      #region Overrides of ServiceBase

      public override void SetDependencies(IServiceLocator serviceLocator)
      {
         if (serviceLocator == null)
         {
            throw new ArgumentNullException("serviceLocator");
         }

         base.SetDependencies(serviceLocator);

         // The code-list service is resolved here, not in the constructor, because the locator
         // arrives through this call.
         _codeListService = serviceLocator.GetService<Interfaces.Services.ICodeListService>();
      }

      #endregion

      #endregion

      #region Methods - Implementation of IAppOptionsService

      public void SaveUserSettings(Action<Exception> callback)
      {
         Exception error = null;

         try
         {
            // Both models write their values into sections of _userSettings before it is
            // persisted, so the saved entity holds the current edits. If SetDependencies has not
            // run, GeneralOptionsInternal is null, and the resulting exception is logged and
            // passed to the callback.
            GeneralOptionsInternal.SaveData();            
            WindowSettingsInternal.SaveData();
            BusinessLogicHelper.SaveUserSettings(_userSettings);
         }
         catch (Exception ex)
         {
            error = ex;
            Logger.ToLog(ex);
         }
         finally
         {
            // The callback receives null on success or the caught exception on failure, and runs
            // in both cases.
            if (callback != null)
            {
               callback(error);
            }
         }
      }

      #endregion      

      public override void Initialize()
      {
         base.Initialize();

         _IsInitialized = true;
      }
   }
}
