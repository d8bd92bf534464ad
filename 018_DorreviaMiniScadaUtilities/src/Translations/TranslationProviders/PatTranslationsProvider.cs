/*
 * Reads translations from a zip archive whose entries are named "translation_" plus a culture's
 * LCID plus ".xml", each an XML file of Translations elements with Key and Value children. File
 * names and cultures are mapped both ways through the LCID; each entry is extracted into a memory
 * stream, rewound and parsed into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Ionic.Utils.Zip;
using System.Xml;
using System.Diagnostics;

namespace Dorrevia.MiniScada.Utilities.Translations.TranslationProviders
{
  public class PatTranslationsProvider : ITranslationsProvider
  {
    private static string TranslationFileNameBase
    {
      get
      {
        return "translation_";
      }
    }

    private static Dictionary<string, string> ParseXml(Stream stream)
    {
      var dict = new Dictionary<string, string>();

      var xmlDoc = new XmlDocument();
      xmlDoc.XmlResolver = null;
      xmlDoc.Load(stream);

      XmlNodeList translations = xmlDoc.GetElementsByTagName("Translations");

      // Elements are found at any depth; each yields one pair once both a Key and a Value child
      // have been seen, elements missing either are skipped, and a key repeated across elements
      // makes Add throw.
      foreach (XmlNode node in translations)
      {
        string key = null;
        string value = null;

        foreach (XmlNode childNode in node.ChildNodes)
        {
          if (childNode.Name == "Key") key = childNode.InnerText;
          else if (childNode.Name == "Value") value = childNode.InnerText;

          if (key != null && value != null)
          {
            dict.Add(key, value);
            break;
          }
        }
      }
      
      return dict;
    }

    private static int GetCultureId(string cultureId)
    {
      var returnValue = 0;
      if (!int.TryParse(cultureId, out returnValue))
      {
        // Non-numeric text signals a debugger break and 0 is returned.
        Debugger.Break();
      }
      return returnValue;
    }

    private static CultureInfo GetLanguageFromFileName(string fileName)
    {
      if (fileName == null)
      {
        throw new ArgumentNullException("fileName");
      }

      CultureInfo returnValue = null;
      int begin = TranslationFileNameBase.Length;
      // E.g. "translation_1031.xml": begin 12, length 20 - 12 - 4 = 4, so "1031" is parsed; the 4
      // drops ".xml", and names of 16 characters or fewer give null.
      int length = fileName.Length - begin - 4;

      if (length > 0)
      {
        returnValue = new CultureInfo(GetCultureId(fileName.Substring(begin, length)));
      }
      return returnValue;
    }

    private static string GetFileNameFromLanguage(CultureInfo cultureInfo)
    {
      if (cultureInfo == null)
      {
        throw new ArgumentNullException("cultureInfo");
      }

      // E.g. LCID 1031 gives "translation_1031.xml".
      return string.Format(CultureInfo.CurrentCulture, "{0}{1}.xml", TranslationFileNameBase, cultureInfo.LCID);
    }

    public Dictionary<string, string> GetLanguageTranslations(string filePath, CultureInfo language)
    {
      if (!File.Exists(filePath)) throw new FileNotFoundException();

      string fileName = GetFileNameFromLanguage(language);
      using (Stream stream = new MemoryStream())
      {
        using (ZipFile zip = new ZipFile(filePath))
        {
          zip.Extract(fileName, stream);
        }

        // Extraction left the position at the end; without rewinding, the XML loader would read
        // nothing.
        stream.Seek(0, SeekOrigin.Begin);
        return ParseXml(stream);
      }
    }

    public Dictionary<CultureInfo, Dictionary<string, string>> GetTranslations(string filePath)
    {
      var returnValue = new Dictionary<CultureInfo, Dictionary<string, string>>();

      if (!File.Exists(filePath)) throw new FileNotFoundException();

      using (var zip = new ZipFile(filePath))
      {

        foreach (ZipEntry item in zip.Entries)
        {
          using (var stream = new MemoryStream())
          {
            zip.Extract(item.FileName, stream);
            stream.Seek(0, SeekOrigin.Begin);
            // A name that yields a null culture, or two entries for one culture, makes Add throw.
            returnValue.Add(GetLanguageFromFileName(item.FileName), ParseXml(stream));
          }
        }
      }

      return returnValue;
    }

    public Collection<CultureInfo> GetAllLanguages(string filePath)
    {
      var returnValue = new Collection<CultureInfo>();

      if (!File.Exists(filePath)) throw new FileNotFoundException();

      var zipEntries = new List<ZipEntry>();
      using (var zip = new ZipFile(filePath))
      {
        // Entries are copied into a list before the archive is closed.
        zipEntries.AddRange(zip.Entries);
      }

      if (zipEntries == null)
        return null;

      foreach (var item in zipEntries)
      {
        returnValue.Add(GetLanguageFromFileName(item.FileName));
      }

      return returnValue;
    }
  }
}
