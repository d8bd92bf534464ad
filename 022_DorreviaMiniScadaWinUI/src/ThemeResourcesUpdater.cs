/*
 * Keeps the application's theme resources in step with the theme manager's current theme name. A
 * bound observer watches CurrentThemeName; each change, or an explicit UpdateResources call,
 * replaces the merged dictionaries of the given dictionary with the matching theme file. The
 * constructor applies the theme once, and repeat calls do nothing while the name is unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.WinUI.Common.Controls;

namespace Dorrevia.MiniScada.WinUI
{
    class ThemeResourcesUpdater
    {
        readonly ResourceDictionary _themeDictionary;
        private string _currentTheme;
        readonly BindableValueObserver<string> _themeNameObserver;

        public ThemeResourcesUpdater(ResourceDictionary themeDictionary)
        {
            _themeDictionary = themeDictionary;

            _themeNameObserver = new BindableValueObserver<string>();
            _themeNameObserver.SetValueBinding(new System.Windows.Data.Binding("CurrentThemeName")
            {
                Source = ControlGlobals.ThemeManager
            });

            _themeNameObserver.ValueChanged += new EventHandler(ThemeNameObserver_ValueChanged);

            UpdateResources();
        }

        #region Internal methods

        internal void UpdateResources()
        {
            // The first call sees _currentTheme as null, so a null theme name loads no dictionary
            // at all.
            if (_themeNameObserver.Value == _currentTheme)
                return;
            
            _currentTheme = _themeNameObserver.Value;

            ResourceDictionary themeDictionary = GetThemeDictionary(_currentTheme);
            
            // Clearing first keeps exactly one theme dictionary merged in.
            _themeDictionary.MergedDictionaries.Clear();
            _themeDictionary.MergedDictionaries.Add(themeDictionary);
        }

        #endregion

        #region Private methods

        private static ResourceDictionary GetThemeDictionary(string theme)
        {
            switch (theme)
            {
                case "Office2k7Silver":
                    theme = "Silver";
                    break;
                case "Office2k7Blue":
                    theme = "Blue";
                    break;
                case "Office2k7Black":
                    theme = "Black";
                    break;
                    
            }

            Uri uri = new Uri(string.Format(CultureInfo.InvariantCulture, "pack://application:,,,/Themes/{0}ThemeResources.xaml", theme), UriKind.Absolute);
            
            return new ResourceDictionary() { Source =  uri};
        }

        #endregion

        #region Events handlers

        private void ThemeNameObserver_ValueChanged(object sender, EventArgs e)
        {
            UpdateResources();
        }


        #endregion
    }
}
