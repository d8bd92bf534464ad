/*
 * Logs each exception raised by an exception provider and then tells the user about it, preferring
 * the dialog service and falling back to a plain message box.
 */
namespace Dorrevia.MiniScada.WinUI
{
    using System;
    using System.Windows;
    using Utilities.Logging;
    using Common.Interfaces.Services;

    public class AppExceptionHandler
    {
        public AppExceptionHandler(IAppExceptionProvider exceptionProvider)
        {
            // A null provider is rejected at once, since the handler could not otherwise subscribe
            // to it.
            if (exceptionProvider == null)
            {
                throw new ArgumentNullException("exceptionProvider");
            }

            exceptionProvider.ExceptionRaised += new EventHandler<AppExceptionEventArgs>(this.OnExceptionRaised);
        }

        #region Public Properties

        /// <summary>
        /// Can be set after construction; while it is null, errors are shown with a standard
        /// message box instead.
        /// </summary>
        public IDialogService DialogService { get; set; }

        #endregion



        #region Private Methods

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "Scada")]
        private void OnExceptionRaised(object sender, AppExceptionEventArgs e)
        {
            Logger.ToLog(e.Exception);

            // An InvalidOperationException whose stack trace contains the ribbon placeholder
            // verification frame is logged but shown to no one.
            if (e.Exception is InvalidOperationException && e.Exception.StackTrace.Contains("Infragistics.Windows.Ribbon.QatPlaceholderTool.VerifyAssociatedTool()"))
            {
            }
            else if (this.DialogService != null)
            {
                this.DialogService.ShowError("Dorrevia.MiniScada.Messages.UnhandledError");
            }
            else
            {
                MessageBox.Show("An error has occured in application", "Mini Scada", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion
    }
}
