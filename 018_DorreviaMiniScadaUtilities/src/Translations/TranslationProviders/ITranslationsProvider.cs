/*
 * Reads translations from a file: one culture's key-to-text dictionary, the dictionaries of all
 * cultures keyed by culture, or only the list of cultures.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Dorrevia.MiniScada.Utilities.Translations.TranslationProviders
{
  public interface ITranslationsProvider
  {
    Dictionary<string, string> GetLanguageTranslations(string filePath, CultureInfo language);
    Dictionary<CultureInfo, Dictionary<string, string>> GetTranslations(string filePath);
    Collection<CultureInfo> GetAllLanguages(string filePath);
  }
}
