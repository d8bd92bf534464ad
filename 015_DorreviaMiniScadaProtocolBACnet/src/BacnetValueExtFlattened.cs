using System.IO.BACnet;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public class BacnetValueExtFlattened
    {
        // BACnetPropertyReference is a reference to an attribute of an objct - bacnet object type and property id and array index
        public BacnetPropertyReference property;
        public BacnetValue value;
        // BACnetPriority is NOT an official BACNET GetPriority. However it may be useful to store priority array
        public byte priority;
        public BacnetObjectTypes Type { get; set; }
        public uint Instance { get; set; }

        public override string ToString()
        {
            return string.Format("[{0}-{1}:{2}] Ref:{3}:{4} Val:{5}", 
                Instance, 
                Type.ToString(), 
                (uint) Type,
                property.ToString(),
                property.propertyIdentifier,
                value.ToString());
        }

        /// <summary>
        /// Numeric lookup key that combines the instance, object type and property identifier into
        /// one value.
        /// </summary>
        public ulong BACnetKey
        {
            get
            {
                // Example: Instance 5, Type 2 and property 85 give 5*10^11 + 2*10^7 + 85. Each
                // field keeps its own digits, so no two objects or properties share a key.
                return new BacnetObjectId(Type, Instance).GetKeyFromBacnetObjectId() + property.propertyIdentifier;
            }
        }

            
    }
}
