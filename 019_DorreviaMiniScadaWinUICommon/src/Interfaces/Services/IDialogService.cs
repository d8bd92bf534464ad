namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using System;
    using System.Windows;

    /// <summary>
    /// Message boxes, file and folder dialogs and the about dialog. Message texts and titles are
    /// looked up by translation key.
    /// </summary>
    public interface IDialogService : IService
    {
        void ShowError(string key, params object[] args);

        void ShowWarning(string key, params object[] args);

        void ShowMessage(string key, params object[] args);

        MessageBoxResult ShowQuestion(string key, MessageBoxButton buttons, params object[] args);

        MessageBoxResult ShowQuestion(string title, string content, MessageBoxButton buttons, params object[] args);

        /// <summary>
        /// Returns an empty string when cancelled.
        /// </summary>
        string ShowBrowseFolderDialog(string description, string root);

        string ShowBrowseFileDialog(string title, string root, string filter);

        string ShowSaveFileDialog(string title, string root, string filter);

        void ShowAboutDialog();

        void OpenUrl(string url);

        void OpenUrl(Uri url);
    }
}
