/*
 * Shared constants: the default culture name and a comma-separated item-name list.
 */
namespace Dorrevia.MiniScada.Utilities
{
  public static class Constants
  {
    public const string DefaultLanguage = "en-US";

    public const string QatItems = "buttonNew,buttonOpen,buttonSave,buttonSaveAs,buttonOptions";
  }
}
