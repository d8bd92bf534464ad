/*
 * Pairs one BACnet value with an optional list of property values for the same object, and turns
 * both into a short summary string.
 */
using System.Collections.Generic;
using System.IO.BACnet;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    /// <summary>
    /// Extended BACnetValue - 
    /// * BACnetValue (as OBJECT_VALUE/PRESENT_VALUE)
    /// * List with properties parsed from property OBJECT_PROPERTY_REFERENCE/PROPERTY_LIST 
    /// https://www.bacnet.org/Bibliography/BACnet-Today-13/BACnet-Today-13.pdf - pg.29
    /// </summary>
    public class BacnetValueExt
    {
        public BacnetValueExt(BacnetValue value, IList<BacnetPropertyValue> properties = null)
        {
            Value = value;
            Properties = properties;
        }

        public BacnetValue Value { get; private set; }
        public IList<BacnetPropertyValue> Properties { get; set; }

        public override string ToString()
        {
            // When Properties is null, the count is null and prints as nothing, so the text ends
            // in "Props:" with no number.
            return string.Format("[{0}] Props:{1}", Value.ToString(), Properties?.Count);
        }
    }
}
