namespace Dorrevia.MiniScada.WinUI.Module.Main.Controls
{
    /// <summary>
    /// The buttons that a DialogContentHost shows below its content.
    /// </summary>
    public enum DialogContentHostButtonsType
    {
        OkCancel,
        Close
    }
}
