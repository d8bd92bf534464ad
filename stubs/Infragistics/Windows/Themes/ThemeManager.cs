// Stand-in for the Infragistics WPF themes, written from their callers in MiniScada
// (EnergyView.xaml.cs names this namespace; ThemeResourcesUpdater follows CurrentThemeName, with
// names such as "Office2k7Blue", through a binding); not the vendor's library.
namespace Infragistics.Windows.Themes
{
    using System.ComponentModel;

    /// <summary>
    /// Holds the name of the current theme and tells when it changes.
    /// </summary>
    public class ThemeManager : INotifyPropertyChanged
    {
        private string _currentThemeName;

        public event PropertyChangedEventHandler PropertyChanged;

        public string CurrentThemeName
        {
            get
            {
                return this._currentThemeName;
            }

            set
            {
                if (this._currentThemeName != value)
                {
                    this._currentThemeName = value;
                    PropertyChangedEventHandler handler = this.PropertyChanged;
                    if (handler != null)
                    {
                        handler(this, new PropertyChangedEventArgs("CurrentThemeName"));
                    }
                }
            }
        }
    }
}
