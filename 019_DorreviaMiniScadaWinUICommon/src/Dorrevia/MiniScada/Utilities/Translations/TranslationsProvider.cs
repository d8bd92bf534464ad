/*
 * Adapts BusinessLogicHelper to ITranslationsProvider, loading the language list and each
 * language's translation dictionary straight from it with no caching, so every call reaches the
 * business layer again.
 */
using System.Collections.ObjectModel;

namespace Dorrevia.MiniScada.Utilities.Translations
{
   using System.Collections.Generic;
   using Dorrevia.MiniScada.Entities;
   using Dorrevia.MiniScada.WinUI.Common;

   public class TranslationsProvider : ITranslationsProvider
   {
      #region ITranslationsProvider

      public ReadOnlyCollection<LanguageEntity> LoadLanguages()
      {
         return BusinessLogicHelper.GetLanguages();
      }

      public IDictionary<string, string> LoadTranslations(LanguageEntity language)
      {
         return BusinessLogicHelper.GetTranslations(language);
      }

      #endregion
   }
}
