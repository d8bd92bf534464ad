namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    /// <summary>
    /// The tabs of the shell's main tab control, in their order there; the shell sends the
    /// selected index cast to this type.
    /// </summary>
    public enum SelectedTabContent
    {
        Configuration,
        Operation,
        Browser,
        Energy,
        Bootloader,
        CSVImport
    }
}
