/*
 * An XML-serializable property definition, written as a Property element, that extends the plain
 * definition with BACnet object, property and tag numbers, a BACnet mask and a name under NcName.
 * It can be built empty for the serializer, from a split configuration line, or from a
 * PropertyDefinition, and every constructor starts the BACnet numbers at zero. IsBACnet and the
 * two key properties then derive their results from those numbers.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{
  [XmlType("Property", Namespace = "")]
  public class PropertyDefinitionExt
  {
    [XmlAttribute]
    public uint BacnetObjectType
    {
      get;
      set;
    }

    [XmlAttribute]
    public uint BacnetObjectInstance
    {
      get;
      set;
    }

    [XmlAttribute]
    public uint BacnetPropertyIdentifier
    {
      get;
      set;
    }

    [XmlAttribute]
    public uint BacnetApplicationTag
    {
      get;
      set;
    }

    [XmlAttribute]
    public string Mask
    {
      get;
      set;
    }

    [XmlAttribute]
    public uint BacnetMask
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
    public string NcName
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

    [XmlArrayItem("PropertyRef")]
    public PropertyReference[] Affects;

    /// <summary>
    /// IntegerValue elements come back as IntegerValue objects, Value elements as plain ValueBase.
    /// </summary>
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
    /// XmlSerializer needs this parameterless constructor; Model starts empty rather than null.
    /// </summary>
    public PropertyDefinitionExt()
    {
      BacnetObjectType = 0;
      BacnetObjectInstance = 0;
      BacnetPropertyIdentifier = 0;
      BacnetApplicationTag = 0;
      BacnetMask = 0;
      Model = "";
    }

    public PropertyDefinitionExt(string[] data)
    {
      if (data == null) throw new ArgumentNullException("data");
      // A line must hold 5 to 7 fields: min version, max version, address, name, description, then
      // optional length and refresh fields.
      if (data.Length < 5 || data.Length > 7)
        throw new ConfigurationException(string.Format("Configuration line must have version and 4, 5 or 6 attributes, not {0}.", data.Length));
      try
      {
        // Int32Converter accepts decimal or 0x-prefixed hex, e.g. "0x10" gives 16; in the default
        // unchecked context the ushort cast keeps only the low 16 bits, so 70000 becomes 4464. Any
        // parse error is rethrown as ConfigurationException with the cause inside.
        Address = (ushort)(int)new Int32Converter().ConvertFromString(data[2]);
      }
      catch (Exception e)
      {
        throw new ConfigurationException(string.Format("Invalid configuration line - address: {0}", data[2]), e);
      }

      ushort length = 0;
      // A blank length stays 0; text that is not a number from 0 to 65535 throws.
      if (data.Length >= 6 && !string.IsNullOrWhiteSpace(data[5]) && !ushort.TryParse(data[5], out length))
        throw new ConfigurationException(string.Format("Invalid configuration line - length: {0}", data[5]));
      MaxLength = length;

      ushort refresh = 0;
      // The refresh field follows the same rule as the length.
      if (data.Length >= 7 && !string.IsNullOrWhiteSpace(data[6]) && !ushort.TryParse(data[6], out refresh))
        throw new ConfigurationException(string.Format("Invalid configuration line - length: {0}", data[6]));
      RefreshAlways = refresh;

      MinVersion = data[0];
      MaxVersion = data[1];
      // Selector keeps the address text as written, e.g. "0x10", while Address holds the number.
      Selector = data[2];
      Name = data[3];
      Description = data[4];
      // With exactly five fields, there is no data[5] and the usage description stays null.
      DescriptionOfUsage = data.Length >= 6 ? data[5] : null;
      BacnetObjectType = 0;
      BacnetObjectInstance = 0;
      BacnetPropertyIdentifier = 0;
      BacnetApplicationTag = 0;
      BacnetMask = 0;
      Model = "";
    }

    /// <summary>
    /// Copies every field of the plain definition; the Affects and Values arrays are shared, not
    /// cloned, so changes to their elements show in both objects.
    /// </summary>
    public PropertyDefinitionExt(PropertyDefinition data, string ncName)
    {
      this.Mask = data.Mask;
      this.MinVersion = data.MinVersion;
      this.MaxVersion = data.MaxVersion;
      this.Selector = data.Selector;
      this.Address = data.Address;
      this.Description = data.Description;
      this.DescriptionOfUsage = data.DescriptionOfUsage;
      this.MaxLength = data.MaxLength;
      this.RefreshAlways = data.RefreshAlways;
      this.Affects = data.Affects;
      this.Values = data.Values;
      this.Name = data.Name;
      this.NcName = ncName;
      BacnetObjectType = 0;
      BacnetObjectInstance = 0;
      BacnetPropertyIdentifier = 0;
      BacnetApplicationTag = 0;
      BacnetMask = 0;
      Model = data.Model;
    }

    public bool IsBACnet()
    {
      // True when instance, type or identifier is nonzero; a nonzero application tag alone gives
      // false.
      return (BacnetObjectInstance != 0 || BacnetObjectType != 0) || BacnetPropertyIdentifier != 0;
    }

    /// <summary>
    /// XmlIgnore keeps the derived keys out of the XML.
    /// </summary>
    [XmlIgnore]
    public UInt64 BACnetKey
    {
      get
      {
        // Instance 3, type 2, identifier 85 gives 3*10^11 + 2*10^7 + 85, the same key as
        // BacnetValueExtFlattened.BACnetKey; each field keeps its own digits.
        return this.BACnetKeyTwo3rd + this.BacnetPropertyIdentifier;
      }
    }

    [XmlIgnore]
    public UInt64 BACnetKeyTwo3rd
    {
      // The uint fields are promoted to ulong, so the products are computed in 64 bits.
      get
      {
        // The same key without the property identifier, e.g. 3*10^11 + 2*10^7 for instance 3,
        // type 2.
        return this.BacnetObjectInstance * 100000000000UL + this.BacnetObjectType * 10000000UL;
      }
    }
  }
}
