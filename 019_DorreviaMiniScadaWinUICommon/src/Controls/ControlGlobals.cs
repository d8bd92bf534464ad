using Infragistics.Windows.Themes;

namespace Dorrevia.MiniScada.WinUI.Common.Controls
{
    /// <summary>
    /// What the program's controls share: the theme manager whose CurrentThemeName the program's
    /// ThemeResourcesUpdater follows to merge the theme dictionary.
    /// </summary>
    public static class ControlGlobals
    {
        private static readonly ThemeManager _themeManager = new ThemeManager() { CurrentThemeName = "Office2k7Blue" };

        public static ThemeManager ThemeManager
        {
            get
            {
                return _themeManager;
            }
        }
    }
}
