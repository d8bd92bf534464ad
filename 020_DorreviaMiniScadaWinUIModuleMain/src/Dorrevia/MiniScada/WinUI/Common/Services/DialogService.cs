/*
 * Shows translated message boxes, file and folder pickers, the about dialog and external URLs.
 * SetDependencies must run before any message method, because it is the only place that sets the
 * translation service. Error, warning, info and keyed question messages work the same way: the
 * title is looked up under the key plus ".Title", the body under the key itself, and the body is
 * then formatted with the caller's arguments. Formatting failures are logged, and the unformatted
 * text is shown instead. The file and folder pickers return an empty string when the user cancels.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.WinUI.Common.Interfaces;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;
using Dorrevia.MiniScada.WinUI.Module.Main.Controls;
using Dorrevia.MiniScada.WinUI.Module.Main.Dialogs;
using Microsoft.Win32;

#endregion

namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    /// <summary>
    /// Aplication specific dialog services.
    /// </summary>
    public class DialogService : ServiceBase, IDialogService
    {
        #region Private Fields

        /// <summary>
        /// A reference to service locator.
        /// </summary>
        private IServiceLocator _serviceLocator;

        /// <summary>
        /// A reference to translation service.
        /// </summary>
        private ITranslationService _translationService;
        #endregion

        /// <summary>
        /// This flag is set to true only by Initialize, and nothing here sets it back to false.
        /// </summary>
        private bool _IsInitialized = false;

        public override bool IsInitialized
        {
            get { return _IsInitialized; }
        }

        #region Private Methods

        /// <summary>
        /// Shows a custom window/dialog with the specified view model and returns.
        /// </summary>
        /// <param name="dialog">The dialog instance.</param>
        /// <param name="dialogVM">The view model of the dialog.</param>
        private static void ShowDialog(Dialog dialog, DialogViewModelBase dialogVM)
        {
            // The view model is initialized before the dialog opens, so its state is ready when
            // the modal window first binds to it. The owner is set to the main window, so the
            // dialog is modal to that window.
            dialogVM.Initialize();
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Shows an open dialog.
        /// </summary>
        /// <param name="dialog">The open dialog object.</param>
        /// <param name="owner">The window wrapper that holds the dialog.</param>
        /// <returns>
        /// A nullable bool value whether or not the open dialog succeeded.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode")]
        private static bool? ShowDialog(OpenFileDialog dialog, IWindow owner)
        {
            // With no wrapper given, the main window is used as the owner.
            if (owner != null)
            {
                return dialog.ShowDialog(owner.Window);
            }

            return dialog.ShowDialog(Application.Current.MainWindow);
        }

        /// <summary>
        /// Gets the title of a message.
        /// </summary>
        /// <param name="key">The translation key used to get the title of the message.</param>
        /// <returns>
        /// A string that represents the translation of the message title.
        /// </returns>
        private string GetMessageTitle(string key)
        {
            // A missing title translation falls back to an empty string, so the box shows no
            // caption. For example, key "Err.Save" looks up "Err.Save.Title".
            return _translationService.Translate(key + ".Title", "");
        }

        /// <summary>
        /// Gets the content of a message.
        /// </summary>
        /// <param name="key">The translation key used to get the message.</param>
        /// <returns>
        /// A string that represents the translation of the message.
        /// </returns>
        private string GetMessage(string key)
        {
            // A missing translation falls back to the key itself, so an untranslated key still
            // shows readable text.
            return _translationService.Translate(key, key);
        }

        #endregion

        #region IService Members

        /// <inheritdoc/>
        public override void SetDependencies(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null)
            {
                throw new ArgumentNullException("serviceLocator");
            }

            _serviceLocator = serviceLocator;
            // The translation service is fetched once here and kept. If a message method is called
            // before this, _translationService is still null and the lookups throw
            // NullReferenceException.
            _translationService = _serviceLocator.GetService<ITranslationService>();
        }

        /// <inheritdoc/>
        public override void Initialize()
        {
            _IsInitialized = true;
        }
        #endregion

        #region Implementation of IDialogService

        /// <inheritdoc/>
        public void ShowError(string key, params object[] args)
        {
            string title = GetMessageTitle(key);
            string msg = GetMessage(key);

            try
            {
                // If the translated text is "Value {1} bad" and only one argument is passed, a
                // FormatException is logged and "Value {1} bad" is shown as is.
                msg = string.Format(CultureInfo.InvariantCulture, msg, args);
            }
            catch (Exception ex) when (ex is ArgumentNullException || ex is FormatException)
            {
                Logger.ToLog(ex);
            }

            // Dispatcher.Invoke runs the box on the UI thread and blocks the caller until the user
            // closes it. The owner is the window at the end of Application.Current.Windows.
            Application.Current.Dispatcher.Invoke(() =>
                MessageBox.Show(
                    Application.Current.Windows[Application.Current.Windows.Count - 1],
                    msg,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand));            
        }

        /// <inheritdoc/>
        public void ShowWarning(string key, params object[] args)
        {
            string title = GetMessageTitle(key);
            string msg = GetMessage(key);

            try
            {
                msg = string.Format(CultureInfo.InvariantCulture, msg, args);
            }
            catch (Exception ex) when (ex is ArgumentNullException || ex is FormatException)
            {
                Logger.ToLog(ex);
            }

            // This is the same flow as ShowError, but with the exclamation icon.
            Application.Current.Dispatcher.Invoke(() =>
                MessageBox.Show(
                    Application.Current.Windows[Application.Current.Windows.Count - 1],
                    msg,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation));
        }

        /// <inheritdoc/>
        public void ShowMessage(string key, params object[] args)
        {
            string title = GetMessageTitle(key);
            string msg = GetMessage(key);

            try
            {
                msg = string.Format(CultureInfo.InvariantCulture, msg, args);
            }
            catch (Exception ex) when (ex is ArgumentNullException || ex is FormatException)
            {
                Logger.ToLog(ex);
            }

            // This is the same flow as ShowError, but with the asterisk (information) icon.
            Application.Current.Dispatcher.Invoke(() =>
                MessageBox.Show(
                    Application.Current.Windows[Application.Current.Windows.Count - 1],
                    msg,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk));
        }

        /// <inheritdoc/>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Exception is caught just for logging so badly formatted keys don't crash the app.")]
        public MessageBoxResult ShowQuestion(string key, MessageBoxButton buttons, params object[] args)
        {
            string title = GetMessageTitle(key);
            string msg = GetMessage(key);

            try
            {
                // An explicit null argument array is replaced with an empty one. A text containing
                // "{0}" then throws FormatException, which the general catch logs.
                msg = string.Format(CultureInfo.InvariantCulture, msg, args ?? new object[0]);
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
            }

            // Unlike the methods above, this call is not wrapped in Dispatcher.Invoke. It returns
            // the button the user pressed.
            return MessageBox.Show(Application.Current.MainWindow, msg, title, buttons, MessageBoxImage.Question);
        }

        /// <inheritdoc/>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        public MessageBoxResult ShowQuestion(string title, string content, MessageBoxButton buttons, params object[] args)
        {
            try
            {
                // Here the title and content are used as given, with no translation lookup.
                content = string.Format(CultureInfo.InvariantCulture, content, args ?? new object[0]);
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
            }

            return MessageBox.Show(Application.Current.MainWindow, content, title, buttons, MessageBoxImage.Question);
        }

        /// <inheritdoc/>
        public string ShowBrowseFolderDialog(string description, string root)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // An empty or null root leaves the dialog at its default starting folder.
                if (!string.IsNullOrEmpty(root))
                {
                    dialog.SelectedPath = root;
                }

                dialog.Description = description;

                // The WinForms dialog is disposed by the using block after the result is read.
                return
                    dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.SelectedPath : string.Empty;
            }
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Windows.Forms.FileDialog.set_Filter(System.String)")]
        [SuppressMessage(
            "Microsoft.Naming", 
            "CA2204:Literals should be spelled correctly", 
            MessageId = "dfs")]
        public string ShowBrowseFileDialog(string title, string root, string filter)
        {
            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                dialog.Filter = filter;
                // "C:\" is the starting folder unless a non-empty root replaces it below.
                dialog.InitialDirectory = "C:\\";
                dialog.Title = title;
                if (!string.IsNullOrEmpty(root))
                {
                    dialog.InitialDirectory = root;
                }

                // Both cancelling and closing the dialog give something other than OK, so both
                // return an empty string.
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }


        /// <inheritdoc/>
        public void ShowAboutDialog()
        {
            var dialog = new AboutDialog();
            var dialogVM = new AboutDialogViewModel(_serviceLocator);
            dialog.ViewModel = dialogVM;

            // Casting dialog.ViewModel passes the same AboutDialogViewModel instance that was just
            // assigned, so it is the one that gets initialized.
            ShowDialog(dialog, (DialogViewModelBase)dialog.ViewModel);
        }

        /// <inheritdoc/>
        public void OpenUrl(string url)
        {
            // The Uri constructor throws on a null or malformed string before anything is
            // launched.
            OpenUrl(new Uri(url));
        }

        /// <inheritdoc/>
        public void OpenUrl(Uri url)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            System.Diagnostics.Process process = null;
            try
            {
                process = new System.Diagnostics.Process();
                // UseShellExecute lets the operating system open the URL with its registered
                // handler. ErrorDialog is off, so a failure surfaces only as the exception.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = url.ToString();
                process.StartInfo.ErrorDialog = false;
                process.Start();
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged; the finally block still runs first to
                // release the process object.
                throw;
            }
            finally
            {
                if (process != null)
                {
                    // Close frees the Process object's resources.
                    process.Close();
                    process = null;
                }
            }
        }

        /// <inheritdoc/>
        public string ShowSaveFileDialog(string title, string root, string filter)
        {
            using (System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.InitialDirectory = "C:\\";
                dialog.Title = title;
                dialog.Filter = filter;
                // With DefaultExt set, a name typed without an extension gets ".txt" added, as
                // long as AddExtension keeps its default of true.
                dialog.DefaultExt = "txt";
                if (!string.IsNullOrEmpty(root))
                {
                    dialog.InitialDirectory = root;
                }

                // As with the open dialog, anything other than OK returns an empty string rather
                // than null.
                return dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }

        #endregion

    }
}
