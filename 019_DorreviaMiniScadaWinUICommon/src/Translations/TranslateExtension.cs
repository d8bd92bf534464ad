/*
 * Re-exposes the Utilities TranslateExtension under this namespace, passing an optional key
 * straight to the base constructor.
 */
namespace Dorrevia.MiniScada.WinUI.Common.Translations
{
   public class TranslateExtension : Dorrevia.MiniScada.Utilities.TranslateExtension
   {
      #region Constructors

      public TranslateExtension()
      {
      }

      public TranslateExtension(string key)
         : base(key)
      {
      }

      #endregion
   }
}
