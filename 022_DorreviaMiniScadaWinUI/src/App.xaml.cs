using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.WinUI
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application, IDisposable
	{
		readonly Bootstrapper _bootstrapper;
		private ThemeResourcesUpdater _themeResourcesUpdater;

	    /// <summary>
	    /// OverrideMetadata for a given type may be applied only once per AppDomain, so
	    /// constructing a second App throws.
	    /// </summary>
	    public App()
        {
            _bootstrapper = new Bootstrapper();
        
            InitCore();
        }

	    private ThemeResourcesUpdater ThemeResourcesUpdater
	    {
	        get
	        {
                if(_themeResourcesUpdater == null)
                {
                    // Index 0 is the empty merged dictionary declared in App.xaml. Theme
                    // dictionaries are merged into it.
                    _themeResourcesUpdater = new ThemeResourcesUpdater(Resources.MergedDictionaries[0]);
                }

	            return _themeResourcesUpdater;
	        }
	    }

	    protected override void OnStartup(StartupEventArgs e)
	    {
	        base.OnStartup(e);
	        
            // The constructor already applied the theme, so this call returns early unless the
            // theme name has changed since then.
            ThemeResourcesUpdater.UpdateResources();
            _bootstrapper.Run();
	    }

	    protected override void OnExit(ExitEventArgs e)
	    {                
	        _bootstrapper.Shutdown();
	        
	        base.OnExit(e);
	    }

	    private static void InitCore()
	    {
            // Makes WPF formatting and bindings use the current culture instead of the default
            // en-US language.
            FrameworkElement.LanguageProperty.OverrideMetadata(
		        typeof(FrameworkElement),
		        new FrameworkPropertyMetadata(
		            XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));            
	    }

	    protected virtual void Dispose(bool disposing) 
	    {
	        if (disposing)
	        {

	        }
	    }

	    public void Dispose()
	    {
	        Dispose(true);
	        GC.SuppressFinalize(this);
	    }
	}
}
