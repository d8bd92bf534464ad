/*
 * Loads an XML resource file of language elements holding named key strings, and serves those
 * strings by language. Setting Path reads the file, picks the default language and rebuilds a
 * case-insensitive map from language name to a key-to-text dictionary. The constructor depends on
 * this order: Path must be loaded before Language can take the default. The cached language list
 * and the translation dictionaries are cleared and rebuilt together whenever the file is reloaded.
 */
namespace Cynevex.Framework.Resources
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Xml.Linq;

  public class ResourceManager : IDisposable
  {
    #region Private Members

    private string _language;

    private string _defaultLanguage;

    private string _path;

    private XDocument _resourceDocument;

    private Dictionary<string, Dictionary<string, string>> _transaltions;

    private IEnumerable<string> _langauges;

    private bool _disposed;

    #endregion

    #region Events

    public event EventHandler LanguageChanged;

    #endregion

    #region Constructor/Destructor

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "Language setting is intended right now.")]
    public ResourceManager(string path)
    {
      this.Path = path;
      // Runs after Path, so DefaultLanguage has already been read from the loaded file, and
      // LanguageChanged fires here too.
      this.Language = this.DefaultLanguage;
    }

    #endregion

    #region Public Interface
    
    public string Language
    {
      get
      {
        return this._language;
      }
      set
      {
        // Every assignment raises LanguageChanged, even an unchanged value, and nothing checks
        // that the language exists; an unknown one makes Translations return null.
        this._language = value;
        this.OnLanguageChanged();
      }
    }

    public string DefaultLanguage
    {
      get
      {
        return this._defaultLanguage;
      }
    }
    
    public string Path
    {
      get
      {
        return this._path;
      }
      set
      {
        // Assigning the current path again returns early, so the file is not re-read.
        if (this._path == value)
        {
          return;
        }

        this._path = value;
        this.LoadResources();
      }
    }

    public IDictionary<string, string> this[string language]
    {
      get
      {
        // Language lookup ignores case, so "EN" finds the dictionary stored under "en"; an unknown
        // language gives null rather than throwing.
        return this.LanguageExists(language) ? this._transaltions[language] : null;
      }
    }
    
    public XDocument ResourceDocument
    {
      get
      {
        return this._resourceDocument;
      }
    }

    public IDictionary<string, string> Translations
    {
      get
      {
        return (this._transaltions == null || !this.LanguageExists(this.Language)) ? null : this._transaltions[this.Language];
      }
    }

    public string GetString(string resourceKey, string resourceLanguage)
    {
      // The key lookup inside a language is case-sensitive, because the inner dictionaries use the
      // default string comparer.
      return this[resourceLanguage][resourceKey];
    }

    public string GetString(string resourceKey)
    {
      return this.Translations[resourceKey];
    }

    public bool LanguageExists(string language)
    {
      // The comparison ignores case. An unknown language returns false.
      var langauageExists = this.Languages.Any(resourceLangauge => string.Compare(resourceLangauge, language, StringComparison.OrdinalIgnoreCase) == 0);
      if (!langauageExists)
      {
        return false;
      }

      return langauageExists;
    }

    public bool StringExists(string key)
    {
      var translations = this.Translations;
      // Returns false instead of throwing when the current language has no dictionary.
      return translations != null && translations.ContainsKey(key);
    }

    public bool StringExists(string key, string language)
    {
      var translations = this[language];
      return translations != null && translations.ContainsKey(key);
    }

    public IEnumerable<string> Languages
    {
      get
      {
        // The name list is built once and cached until ClearResourceDocument resets it on reload;
        // language elements without a name contribute null entries.
        return this._langauges ?? (this._langauges = this.ResourceDocument.Root.Elements("language").Select(language => (string)language.Attribute("name")).ToList());
      }
    }

    public override string ToString()
    {
      return this.ResourceDocument.ToString();
    }

    #endregion

    #region IDisposable

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls do nothing after the first.
      if (!this._disposed)
      {
        if (disposing)
        {
          // dispose managed state (managed objects).
          this.ClearResourceDocument();
          this.ClearTranslationDictionary();
        }

        this._disposed = true;
      }
    }

    #endregion

    protected virtual void OnLanguageChanged()
    {
      if (this.LanguageChanged != null)
      {
        this.LanguageChanged(this, EventArgs.Empty);
      }
    }

    #region Private Members

    private void LoadResources()
    {
      // Clearing first also drops the cached language list, so Languages is rebuilt from the new
      // document.
      this.ClearResourceDocument();
      this._resourceDocument = this.LoadResourceFile();
      // Takes the first language element whose default attribute parses as true; bool.Parse throws
      // a FormatException for any value other than true or false, ignoring case and surrounding
      // spaces.
      this._defaultLanguage = 
        this.ResourceDocument.Root.Elements("language")
        .Where(language => language.Attribute("default") != null && bool.Parse(language.Attribute("default").Value))
        .Select(language => (string)language.Attribute("name"))
        .FirstOrDefault();
      if (this._defaultLanguage == null)
      {
        this._defaultLanguage = ResourceManagerDefaults.DefaultLanguage;
      }

      this.CreateTransaltionDictionalies();
    }

    private void ClearResourceDocument()
    {
      this._resourceDocument = null;
      this._langauges = null;
    }

    private void CreateTransaltionDictionalies()
    {
      this.ClearTranslationDictionary();
      // The outer map ignores case, so language names that differ only by case count as one
      // language.
      this._transaltions = new Dictionary<string, Dictionary<string, string>>(this.Languages.Count(), StringComparer.OrdinalIgnoreCase);
      foreach (var language in this._resourceDocument.Root.Elements("language"))
      {
        var key = (string) language.Attribute("name");
        // Language elements with a missing or empty name are skipped.
        if (!string.IsNullOrEmpty(key))
        {
          try
          {
            // ToDictionary throws NullReferenceException when a key element has no name attribute
            // and ArgumentException on a repeated name; the catches below turn each into a
            // FormatException naming the elements involved.
            this._transaltions.Add(
              key,
              language.Elements("key").ToDictionary(element => element.Attribute("name").Value, element => element.Value)
            );
          }
          catch (NullReferenceException nullEx)
          {
            var invalidKeys = string.Join(
              "; ",
              (from element in language.Elements("key") where element.Attribute("name") == null select element.ToString(SaveOptions.None)).ToArray()
            );

            throw new FormatException(
              "Check following XML key elements for language '" + key + "' for errors: '" + invalidKeys, nullEx
            );
          }
          catch (ArgumentException argEx)
          {
            // For keys named "a", "b", "a" this gives "a", since only groups with more than one
            // element are listed.
            var duplicateKeys = string.Join(
              ", ",
              (from element in language.Elements("key")
               group element by element.Attribute("name").Value into @group
               where @group.Count() > 1
               select @group.Key).ToArray()
            );

            throw new FormatException("Duplicate keys found for language '" + key + "': " + duplicateKeys, argEx);
          }
        }
      }
    }

    private void ClearTranslationDictionary()
    {
      if (this._transaltions != null)
      {
        // Each inner dictionary is emptied before the outer one, so dictionaries handed out
        // earlier through the indexer or Translations also become empty on reload or dispose.
        for (var i = 0; i < this._transaltions.Count; i++)
        {
          var values = this._transaltions.ElementAt(i).Value;
          if (values != null)
          {
            values.Clear();
          }
        }

        this._transaltions.Clear();
      }
    }

    private XDocument LoadResourceFile()
    {
      try
      {
        if (!File.Exists(this.Path))
        {
          throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "Resource file does not exist or access denied. Path is defined as '{0}'.", this.Path));
        }

        return XDocument.Load(this.Path);
      }
      catch (Exception exc)
      {
        // Any failure, including the missing-file exception thrown above and XML parse errors, is
        // rewrapped here, so callers see only FileNotFoundException and the cause is in the inner
        // exception.
        throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, "Resource file does not exist or access denied. Path is defined as '{0}'. Check inner exception for details.", this.Path), exc);
      }
    }

    #endregion
  }
}
