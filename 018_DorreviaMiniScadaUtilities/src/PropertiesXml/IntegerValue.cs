/*
 * A ValueBase holding an int plus a second int, Value2, both written as XML attributes; Value2
 * starts equal to Value, so SwitchToValue2 restores the starting number unless Value2 was changed,
 * for example by deserialization.
 */
using System.Globalization;
using System.Xml.Serialization;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{
  [XmlType("IntegerValue", Namespace = "")]
  public class IntegerValue : ValueBase, IIntegerValue
  {
    [XmlAttribute]
    public int Value { get; set; }

    [XmlAttribute]
    public int Value2 { get; set; }

    public IntegerValue(string name, string description, string descriptionOfUsage, int value, int address)
      : base(name, description, descriptionOfUsage, address)
    {
      Value = value;
      Value2 = Value;
    }
    public IntegerValue()
    {
      Value = 0;
      Value2 = Value;
    }
    public override void FromString(string val)
    {
      // Parsing follows the current culture; text that is not an int throws.
      Value = int.Parse(val, CultureInfo.CurrentCulture);
    }

    public override void SetValue(object val)
    {
      Value = (int)val;
    }

    public void SwitchToValue2()
    {
      Value = Value2;
    }
  }
}
