#region Using Directives

using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.WinUI.Common;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// Base of the view models of the main module. The service locator is kept from construction;
    /// Initialize resolves the dependencies (SetupDependencies) and then lets the view model load
    /// its data (OnInitialize).
    /// </summary>
    public abstract class MainUIViewModelBase : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MainUIViewModelBase"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        protected MainUIViewModelBase(IServiceLocator serviceLocator)
        {
            ServiceLocator = serviceLocator;
        }

        #endregion

        #region Properties

        protected IServiceLocator ServiceLocator { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves the dependencies and loads the view model's data.
        /// </summary>
        public void Initialize()
        {
            OnInitialize();
        }

        /// <summary>
        /// Overrides call the base first, because it resolves the services they read.
        /// </summary>
        protected virtual void OnInitialize()
        {
            SetupDependencies(ServiceLocator);
        }

        /// <summary>
        /// Takes the services that the view model uses from the locator.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        protected virtual void SetupDependencies(IServiceLocator serviceLocator)
        {
        }

        #endregion
    }
}
