#region Using Directives

using Dorrevia.MiniScada.WinUI.Common;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// Summary description for PropertySliderViewModel.
    /// </summary>
    public class PropertySliderViewModel : MainUIViewModelBase
    {
        // Constructors

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertySliderViewModel"/> class.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        public PropertySliderViewModel(IServiceLocator serviceLocator)
            : base(serviceLocator)
        {
        }
        #endregion
    }
}
