#region Using Directives

using System.Windows.Input;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.WinUI.Common;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main.Dialogs
{
    /// <summary>
    /// Base of the dialog view models. The dialog window watches DialogResult and closes with it;
    /// the buttons of its DialogContentHost set it through the commands.
    /// </summary>
    public abstract class DialogViewModelBase : MainUIViewModelBase
    {
        #region Private Fields

        private bool? _dialogResult;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogViewModelBase"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        protected DialogViewModelBase(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
            OkCommand = new ViewModelCommand { Action = () => DialogResult = true };
            CancelCommand = new ViewModelCommand { Action = () => DialogResult = false };
        }

        #endregion

        #region Properties

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    InvokePropertyChanged(() => DialogResult);
                }
            }
        }

        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Also the command of the Close button.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        #endregion
    }
}
