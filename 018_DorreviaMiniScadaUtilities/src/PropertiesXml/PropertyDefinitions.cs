/*
 * XML-serializable definitions of device properties: a PropertyReference names another property by
 * address, PropertyDefinition describes one property with its versions, address, texts, limits,
 * affected properties and allowed values, and PropertyDefinitions<T> wraps a list of either
 * definition type as the document root that PropertiesXmlSerializer loads, saves and filters.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{
  [XmlType("PropertyRef", Namespace = "")]
  public class PropertyReference
  {
    [XmlAttribute]
    public ushort Address
    {
      get;
      set;
    }

    /// <summary>
    /// Parameterless constructor for XmlSerializer.
    /// </summary>
    public PropertyReference()
    {

    }

    public PropertyReference(ushort addr)
    {
      Address = addr;
    }
	}

  [XmlType("Dorrevia.MiniScada")]
  public class PropertyDefinitions<T> where T : class
  {
    /// <summary>
    /// These element names must match the files exactly; a list element under any other name is
    /// ignored and Properties stays null.
    /// </summary>
    [XmlArray("Propeties")]
    [XmlArrayItem(ElementName = "Property")]
    public List<T> Properties
    {
      get;
      set;
    }
  }

  [XmlType("Property", Namespace = "")]
  public class PropertyDefinition
  {
    [XmlAttribute]
    public string Mask
    {
      get;
      set;
    }

    [XmlAttribute]
    public string MinVersion
    {
      get;
      set;
    }

    [XmlAttribute]
    public string MaxVersion
    {
      get;
      set;
    }

    [XmlAttribute]
    public string Selector
    {
      get;
      set;
    }

    [XmlAttribute]
    public ushort Address
    {
      get;
      set;
    }

    [XmlAttribute]
    public string Name
    {
      get;
      set;
    }

    [XmlAttribute]
    public string Description
    {
      get;
      set;
    }

    [XmlAttribute]
    public string DescriptionOfUsage
    {
      get;
      set;
    }

    [XmlAttribute]
    public ushort MaxLength
    {
      get;
      set;
    }

    [XmlAttribute]
    public ushort RefreshAlways
    {
      get;
      set;
    }

    /// <summary>
    /// Each affected property is written as a PropertyRef element carrying only its address.
    /// </summary>
    [XmlArrayItem("PropertyRef")]
    public PropertyReference[] Affects;

    [XmlArrayItem("IntegerValue", typeof(IntegerValue))]
    [XmlArrayItem("Value", typeof(ValueBase))]
    public ValueBase[] Values;

    [XmlAttribute]
    public string Model
    {
      set;
      get;
    }

    /// <summary>
    /// Used by XmlSerializer; leaves every member null or zero.
    /// </summary>
    public PropertyDefinition()
    {
    
    }

    public PropertyDefinition(string[] data)
    {
      if (data == null) throw new ArgumentNullException("data");
      // Parses a 5- to 7-field configuration line the same way as PropertyDefinitionExt; Mask
      // stays null and Model becomes empty.
      if (data.Length < 5 || data.Length > 7)
        throw new ConfigurationException(string.Format("Configuration line must have version and 4, 5 or 6 attributes, not {0}.", data.Length));
      try
      {
        // E.g. "0x10" gives 16; a parse failure is rethrown as ConfigurationException with the
        // cause inside.
        Address = (ushort) (int) new Int32Converter().ConvertFromString(data[2]);
      }
      catch (Exception e)
      {
        throw new ConfigurationException(string.Format("Invalid configuration line - address: {0}", data[2]), e);
      }

      ushort length = 0;
      // A blank length stays 0; anything non-numeric or outside 0 to 65535 throws.
      if (data.Length >= 6 && !string.IsNullOrWhiteSpace(data[5]) && !ushort.TryParse(data[5], out length))
        throw new ConfigurationException(string.Format("Invalid configuration line - length: {0}", data[5]));
      MaxLength = length;

      ushort refresh = 0;
      if (data.Length >= 7 && !string.IsNullOrWhiteSpace(data[6]) && !ushort.TryParse(data[6], out refresh))
        throw new ConfigurationException(string.Format("Invalid configuration line - length: {0}", data[6]));
      RefreshAlways = refresh;

      MinVersion = data[0];
      MaxVersion = data[1];
      // Selector keeps the raw address text.
      Selector = data[2];
      Name = data[3];
      Description = data[4];
      // With exactly five fields, there is no data[5] and the usage description stays null.
      DescriptionOfUsage = data.Length >= 6 ? data[5] : null;
      Model = "";
    }
	}
}
