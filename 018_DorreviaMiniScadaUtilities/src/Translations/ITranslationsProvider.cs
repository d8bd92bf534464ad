/*
 * Source that TranslationManager asks for the list of languages and for one language's key-to-text
 * dictionary.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dorrevia.MiniScada.Entities;

namespace Dorrevia.MiniScada.Utilities.Translations
{
  public interface ITranslationsProvider
  {
    ReadOnlyCollection<LanguageEntity> LoadLanguages();
    IDictionary<string, string> LoadTranslations(LanguageEntity language);
  }
}
