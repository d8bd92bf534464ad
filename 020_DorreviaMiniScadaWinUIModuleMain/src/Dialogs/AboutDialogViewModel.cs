#region Using Directives

using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs
{
    /// <summary>
    /// View model of the about dialog: the program's name and version.
    /// </summary>
    public class AboutDialogViewModel : DialogViewModelBase
    {
        private string _applicationName = "NovoCon Configuration Tool";

        public AboutDialogViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }

        public string ApplicationName
        {
            get { return _applicationName; }
            private set
            {
                _applicationName = value;
                InvokePropertyChanged(() => ApplicationName);
            }
        }

        public string Version
        {
            get { return Globals.ApplicationVersion; }
        }

        protected override void SetupDependencies(IServiceLocator serviceLocator)
        {
            base.SetupDependencies(serviceLocator);

            TranslationService = (Utilities.Services.ITranslationService)serviceLocator.GetService<Common.Interfaces.Services.ITranslationService>();
        }

        protected override void Translate()
        {
            base.Translate();

            ApplicationName = TranslationService.Translate("Dorrevia.MiniScada.ApplicationName", "NovoCon Configuration Tool");
        }
    }
}
