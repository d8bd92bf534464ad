/*
 * Looks up display texts by key, first in the current language's dictionary, then in the default
 * dictionary, and finally falls back to text the caller supplies, optionally marked with an
 * asterisk. Setting Language asks the provider for that culture's dictionary, replaces the current
 * one and then notifies observers of TranslationsLoaded. LoadLanguages must be called before
 * Languages returns anything but null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Translations.TranslationProviders;

namespace Dorrevia.MiniScada.Utilities.Translations
{
  public class TranslationManager
  {
    ITranslationsProvider _provider;
    CultureInfo _language;
    ReadOnlyCollection<LanguageEntity> _languages;
    IDictionary<string, string> _defaultTranslations;
    IDictionary<string, string> _translations;

    Notification _translationsLoaded = new Notification();

    /// <summary>
    /// All three arguments are required; the current dictionary is kept by reference, while the
    /// defaults are copied into a new dictionary.
    /// </summary>
    public TranslationManager(Dictionary<string, string> translations, Dictionary<string, string> defaultTranslations,
                              ITranslationsProvider provider)
    {
      if (translations == null)
      {
        throw new ArgumentNullException("translations");
      }

      if (defaultTranslations == null)
      {
        throw new ArgumentNullException("defaultTranslations");
      }

      if (provider == null)
      {
        throw new ArgumentNullException("provider");
      }

      _provider = provider;
      _translations = translations;

      _defaultTranslations = new Dictionary<string, string>();
      foreach (var item in defaultTranslations)
      {
        _defaultTranslations.Add(item.Key, item.Value);
      }
    }

    #region Public properties

    public CultureInfo Language
    {
      get
      {
        return _language;
      }
      set
      {
        // The field is set first because LoadTranslations reads it.
        _language = value;
        // Defaults come from the provider only when none are held.
        if (DefaultTranslations == null)
        {
          LoadDefaultTranslations(Constants.DefaultLanguage);
        }
        LoadTranslations();
      }
    }

    public ReadOnlyCollection<LanguageEntity> Languages
    {
      get
      {
        return _languages;
      }
      private set
      {
        _languages = value;
      }
    }

    public bool IndicateMissingTranslations { get; set; }

    IDictionary<string, string> DefaultTranslations
    {
      get
      {
        return _defaultTranslations;
      }
      set
      {
        _defaultTranslations = value;
      }
    }

    IDictionary<string, string> Translations
    {
      get
      {
        return _translations;
      }
      set
      {
        _translations = value;
      }
    }
    #endregion Public properties

    public void LoadLanguages()
    {
      Languages = _provider.LoadLanguages();
    }

    public bool Contains(string key)
    {
      // True when either dictionary has the key; a missing current dictionary, or an empty key,
      // gives false even if the defaults hold it.
      if (Translations == null || (!Translations.ContainsKey(key) && !DefaultTranslations.ContainsKey(key)) || string.IsNullOrEmpty(key))
      {
        return false;
      }
      return true;
    }

    public string GetValue(string key)
    {
      // The key doubles as the fallback text.
      return GetValue(key, key);
    }

    public string GetValue(string key, string defaultValue)
    {
      var returnValue = defaultValue;
      // An entry with empty text counts as missing, e.g. current "" and default "Save file"
      // returns "Save file".
      if (Translations == null || !Translations.TryGetValue(key, out returnValue) || string.IsNullOrEmpty(returnValue))
      {
        if (DefaultTranslations == null || !DefaultTranslations.TryGetValue(key, out returnValue))
        {
          // TryGetValue left null in returnValue, so the fallback is restored; with
          // IndicateMissingTranslations, key and fallback "Open" return "Open*" and the debug
          // output gets <key name="Open">Open</key>.
          returnValue = defaultValue;

          if (IndicateMissingTranslations)
          {
            returnValue += "*";
            Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "<key name=\"{0}\">{1}</key>", key, key));
          }
        }
      }

      return returnValue;
    }

    public string GetDefaultValue(string key, string defaultValue)
    {
      var returnValue = defaultValue;
      // Skips the current language; an empty default text is returned as it is.
      if (DefaultTranslations == null || !DefaultTranslations.TryGetValue(key, out returnValue))
      {
        returnValue = defaultValue;

        if (IndicateMissingTranslations)
        {
          returnValue += "*";
          Debug.WriteLine(string.Format(CultureInfo.InvariantCulture, "<key name=\"{0}\">{1}</key>", key, key));
        }
      }
      return returnValue;
    }

    private void LoadDefaultTranslations(string language)
    {
      // An unknown culture name makes the CultureInfo constructor throw.
      DefaultTranslations = _provider.LoadTranslations(new LanguageEntity { Language = new CultureInfo(language) });
    }

    private void LoadTranslations()
    {
      Translations = _provider.LoadTranslations(new LanguageEntity { Language = _language });
      // Observers are told only after the new dictionary is in place; if the provider throws, no
      // notification goes out.
      _translationsLoaded.NotifyObservers();
    }

    public INotification TranslationsLoaded { get { return _translationsLoaded; } }
  }
}
