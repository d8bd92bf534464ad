/*
 * Contract for a translation service: current and available languages, key lookup with a
 * caller-supplied fallback, a default-language lookup, and a notification when the locale changes.
 */
using System.Collections.ObjectModel;
using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Utilities.Services
{
  public interface ITranslationService
  {
    LanguageEntity CurrentLanguage { get; set; }
    ReadOnlyCollection<LanguageEntity> Languages { get; }
    bool ContainsTranslation(string key);
    string Translate(string key, string defaultValue);
    string TranslateDefault(string key, string defaultValue);
    INotification LocaleChanged { get; }
  }
}
