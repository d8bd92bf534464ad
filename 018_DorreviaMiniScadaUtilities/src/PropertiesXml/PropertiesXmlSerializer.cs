/*
 * Converts objects to and from XML files with XmlSerializer, and narrows property-definition lists
 * to the entries meant for Modbus or for BACnet. Loading parses the file into an XmlDocument
 * first, then deserializes its text again through a second reader.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{
  public static class PropertiesXmlSerializer
  {
    public static T LoadXml<T>(string fileName)
    {
      if (!File.Exists(fileName)) throw new ConfigurationException(string.Format("File does not exist or cannot be opened: {0}", fileName));

      var doc = new XmlDocument();
      // With no resolver, DTDs or entities the file refers to are not fetched.
      doc.XmlResolver = null;
      doc.Load(fileName);
      string xmlContent = doc.OuterXml;

      StringReader stringReader = null;

      try
      {
        stringReader = new StringReader(xmlContent);
        var xmlSerializer = new XmlSerializer(typeof (T));

        using (XmlReader xmlReader = new XmlTextReader(stringReader) { XmlResolver = null })
        {
          // Once the text reader is handed over, the local is cleared so the finally block only
          // disposes it when a failure came earlier.
          stringReader = null;
          return (T) xmlSerializer.Deserialize(xmlReader);
        }

      }
      catch (Exception e)
      {
        throw e;
      }
      finally
      {
        if (stringReader != null)
          stringReader.Dispose();
      }
    }

    public static void SaveXml<T>(this T data, string fileName)
    {
      // Any old file is removed first, so the output fully replaces it.
      if (File.Exists(fileName)) File.Delete(fileName);

      StreamWriter fileWriter = null;
      try
      {
        var xs = new XmlSerializer(typeof(T));
        using (fileWriter = new StreamWriter(fileName))
        {
          xs.Serialize(fileWriter, data);
          fileWriter.Flush();
        }
      }
      catch (Exception e)
      {
        throw e;
      }
      finally
      {
        if (fileWriter != null)
          fileWriter.Dispose();
      }
    }

    public static PropertyDefinitions<PropertyDefinition> FilterModbus(this PropertyDefinitions<PropertyDefinition> data)
    {
      // Keeps addresses 1 to 49999 and 60000 to 60099 in a new container; e.g. 0, 50000 and 60100
      // are dropped.
      return new PropertyDefinitions<PropertyDefinition>
      {
        Properties =
          data.Properties
              .Where(
                e =>
                (e.Address > 0 && e.Address < 50000) || (e.Address >= 60000 && e.Address < 60100))
              .ToList()

      };
    }

    public static PropertyDefinitions<PropertyDefinitionExt> FilterBACnet(this PropertyDefinitions<PropertyDefinitionExt> data)
    {
      // Keeps entries with any nonzero BACnet field, the application tag included, whereas
      // IsBACnet ignores the tag.
      return new PropertyDefinitions<PropertyDefinitionExt>
      {
        Properties =
          data.Properties
              .Where(
                e =>
                  (e.BacnetObjectType != 0 || e.BacnetObjectInstance != 0 || e.BacnetPropertyIdentifier != 0) ||
                  e.BacnetApplicationTag != 0)
              .ToList()
      };
    }
  }
}
