namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using System.Windows;

    /// <summary>
    /// Message boxes, file dialogs and the about dialog. Message texts and titles are
    /// looked up by translation key.
    /// </summary>
    public interface IDialogService : IService
    {
        void ShowError(string key, params object[] args);

        void ShowMessage(string key, params object[] args);

        MessageBoxResult ShowQuestion(string title, string content, MessageBoxButton buttons, params object[] args);

        string ShowBrowseFileDialog(string title, string root, string filter);

        string ShowSaveFileDialog(string title, string root, string filter);

        void ShowAboutDialog();
    }
}
