/*
 * A ValueBase that holds a bool; ToString returns its text, such as "True", and SetValue unboxes
 * the given object, so anything but a boxed bool throws.
 */
using System.Xml.Serialization;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Utilities.PropertiesXml
{
  public class BooleanValue : ValueBase, IBooleanValue
  {
    public bool Value { get; set; }

    public BooleanValue(string name, string description, string descriptionOfUsage, bool value, int address)
      : base(name, description, descriptionOfUsage, address)
    {
      Value = value;
    }

    public override string ToString()
    {
      return Value.ToString();
    }

    public override void SetValue(object val)
    {
      Value = (bool)val;
    }
  }
}
