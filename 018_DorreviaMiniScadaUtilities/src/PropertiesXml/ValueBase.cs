/*
 * Base for named values that a property may take: it holds name, descriptions and address, and its
 * FromString, SetValue and AddressToString throw NotImplementedException unless a subclass
 * overrides them. Name and Address are get-only, so XmlSerializer neither writes nor restores
 * them; only Description is an attribute.
 */
using System;
using Dorrevia.MiniScada.Interface;
using System.Xml.Serialization;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{

  [XmlType("Value", Namespace = "")]
  public class ValueBase : IValue
  {
    [XmlAttribute]
    public string Description { get; set; }

    public string DescriptionOfUsage { get; set; }

    public string Name { get; }

    public int Address { get; }

    public ValueBase()
    {
      Name = string.Empty;
      Description = string.Empty;
      DescriptionOfUsage = string.Empty;
      Address = 0;
    }

    public ValueBase(string name, string description, string descriptionOfUsage, int address)
    {
      // An empty name is rejected too, with ArgumentNullException.
      if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
      Name = name;
      Description = description;
      Address = address;
      DescriptionOfUsage = descriptionOfUsage;
    }

    public virtual void FromString(string val)
    {
      throw new NotImplementedException("Value.FromString");
    }

    public virtual void SetValue(object val)
    {
      throw new NotImplementedException("Value.SetValue");
    }

    public virtual string AddressToString()
    {
      throw new NotImplementedException("Value.AddressToString");
    }
  }
}
