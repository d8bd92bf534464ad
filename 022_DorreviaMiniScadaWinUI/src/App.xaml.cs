using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;

namespace Dorrevia.MiniScada.WinUI
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application, IDisposable, IAppExceptionProvider
	{
		readonly Bootstrapper _bootstrapper;
		readonly AppExceptionHandler _appExceptionHandler;
		private ThemeResourcesUpdater _themeResourcesUpdater;

	    /// <summary>
	    /// Raised for every exception that reaches the UI thread's dispatcher unhandled.
	    /// </summary>
	    public event EventHandler<AppExceptionEventArgs> ExceptionRaised;

	    /// <summary>
	    /// OverrideMetadata for a given type may be applied only once per AppDomain, so
	    /// constructing a second App throws.
	    /// </summary>
	    public App()
        {
            _bootstrapper = new Bootstrapper();
            _appExceptionHandler = new AppExceptionHandler(this);
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        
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

            // Run returns once the shell is shown; it is the main window only when the core data
            // loaded and the services were registered.
            if (MainWindow is Shell)
            {
                _appExceptionHandler.DialogService = _bootstrapper.ServiceLocator.GetService<IDialogService>();
            }
	    }

	    /// <summary>
	    /// The handler logs the exception and informs the user; the program then goes on.
	    /// </summary>
	    private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
	    {
	        EventHandler<AppExceptionEventArgs> handler = ExceptionRaised;
	        if (handler != null)
	        {
	            handler(this, new AppExceptionEventArgs(e.Exception));
	            e.Handled = true;
	        }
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
