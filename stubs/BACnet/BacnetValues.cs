// Stand-in for the BACnet stack (System.IO.BACnet), written from the callers in
// Dorrevia.MiniScada.Protocol.BACnet. Not the original library: address, object id and value
// types with the members those callers use.
using System.Collections.Generic;
using System.Linq;

namespace System.IO.BACnet
{
    /// <summary>
    /// Address of a node: network number and MAC address (one byte on MS/TP).
    /// </summary>
    public class BacnetAddress
    {
        public BacnetAddressTypes type;
        public ushort net;
        public byte[] adr;

        public BacnetAddress(BacnetAddressTypes addressType, ushort network, byte[] address)
        {
            type = addressType;
            net = network;
            adr = address ?? new byte[0];
        }

        public override bool Equals(object obj)
        {
            var other = obj as BacnetAddress;
            return other != null && other.type == type && other.net == net && other.adr.SequenceEqual(adr);
        }

        public override int GetHashCode()
        {
            return adr.Aggregate(((int)type << 16) ^ net, (h, b) => h * 31 + b);
        }

        public override string ToString()
        {
            // An MS/TP address is its one MAC byte, e.g. "5"; a routed one is prefixed "net:".
            var mac = string.Join("-", adr.Select(b => b.ToString()));
            return net == 0 ? mac : net + ":" + mac;
        }
    }

    /// <summary>
    /// Object type and instance; on the wire the type takes the upper 10 bits and the instance the
    /// lower 22 bits of one 32-bit value.
    /// </summary>
    public struct BacnetObjectId : IEquatable<BacnetObjectId>
    {
        public BacnetObjectTypes type;
        public uint instance;

        public BacnetObjectId(BacnetObjectTypes type, uint instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public BacnetObjectTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        public uint Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        public bool Equals(BacnetObjectId other)
        {
            return type == other.type && instance == other.instance;
        }

        public override bool Equals(object obj)
        {
            return obj is BacnetObjectId && Equals((BacnetObjectId)obj);
        }

        public override int GetHashCode()
        {
            return (int)(((uint)type << 22) | (instance & 0x3FFFFF));
        }

        public static bool operator ==(BacnetObjectId a, BacnetObjectId b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(BacnetObjectId a, BacnetObjectId b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return type + ":" + instance;
        }
    }

    /// <summary>
    /// One value with its application tag.
    /// </summary>
    public class BacnetValue
    {
        public BacnetApplicationTags Tag { get; set; }
        public object Value { get; set; }

        public BacnetValue()
        {
        }

        public BacnetValue(BacnetApplicationTags tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        /// <summary>
        /// The tag follows the value's type: a string is a character string, an object id an
        /// object id, a recipient a destination, and so on.
        /// </summary>
        public BacnetValue(object value)
        {
            Value = value;
            Tag = TagOf(value);
        }

        /// <summary>
        /// An object id value, as written to the object identifier property.
        /// </summary>
        public BacnetValue(BacnetObjectTypes type, uint instance)
            : this(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(type, instance))
        {
        }

        public T As<T>()
        {
            return (T)Value;
        }

        public override string ToString()
        {
            return Value == null ? "null" : Value.ToString();
        }

        private static BacnetApplicationTags TagOf(object value)
        {
            if (value == null) return BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
            if (value is bool) return BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN;
            if (value is string) return BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING;
            if (value is float) return BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL;
            if (value is double) return BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE;
            if (value is int || value is short || value is sbyte || value is long) return BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT;
            if (value is Enum) return BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED;
            if (value is uint || value is ushort || value is byte || value is ulong) return BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT;
            if (value is byte[]) return BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING;
            if (value is BacnetBitString) return BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING;
            if (value is BacnetObjectId) return BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID;
            if (value is DeviceReportingRecipient) return BacnetApplicationTags.BACNET_APPLICATION_TAG_DESTINATION;
            throw new ArgumentException("No BACnet tag for a value of type " + value.GetType().Name, "value");
        }
    }

    /// <summary>
    /// A property of an object, and an element of it when it is an array; uint.MaxValue stands for
    /// the whole property.
    /// </summary>
    public struct BacnetPropertyReference
    {
        public uint propertyIdentifier;
        public uint propertyArrayIndex;

        public BacnetPropertyReference(uint propertyIdentifier, uint propertyArrayIndex)
        {
            this.propertyIdentifier = propertyIdentifier;
            this.propertyArrayIndex = propertyArrayIndex;
        }

        public BacnetPropertyIds GetPropertyId()
        {
            return (BacnetPropertyIds)propertyIdentifier;
        }

        public override string ToString()
        {
            return GetPropertyId().ToString();
        }
    }

    /// <summary>
    /// A property with the values read for it, or to be written to it.
    /// </summary>
    public class BacnetPropertyValue
    {
        public BacnetPropertyReference property;
        public IList<BacnetValue> value;
        public byte priority;

        public override string ToString()
        {
            return property + ": " + (value == null ? "null" : string.Join(", ", value.Select(v => v.ToString())));
        }
    }

    /// <summary>
    /// The properties to read of one object.
    /// </summary>
    public class BacnetReadAccessSpecification
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyReference> propertyReferences;
    }

    /// <summary>
    /// The property values of one object, as read or to be written.
    /// </summary>
    public class BacnetReadAccessResult
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyValue> values;
    }

    /// <summary>
    /// Bit string; bit 0 is the first (most significant) bit on the wire.
    /// </summary>
    public class BacnetBitString
    {
        public byte bits_used;
        public byte[] value = new byte[0];

        public void SetBit(byte bit, bool on)
        {
            var index = bit / 8;
            if (index >= value.Length)
                Array.Resize(ref value, index + 1);
            var mask = (byte)(0x80 >> (bit % 8));
            value[index] = on ? (byte)(value[index] | mask) : (byte)(value[index] & ~mask);
            bits_used = Math.Max(bits_used, (byte)(bit + 1));
        }

        public bool GetBit(byte bit)
        {
            return bit < bits_used && (value[bit / 8] & (0x80 >> (bit % 8))) != 0;
        }

        public override string ToString()
        {
            var text = "";
            for (byte i = 0; i < bits_used; i++)
                text += GetBit(i) ? "1" : "0";
            return text;
        }
    }

    /// <summary>
    /// An entry of a notification class recipient list: on which days and between which times,
    /// who receives the notifications (an address when adr is set, else a device), with which
    /// process id, confirmed or not, and for which transitions.
    /// </summary>
    public class DeviceReportingRecipient
    {
        public BacnetBitString validDays;
        public DateTime fromTime;
        public DateTime toTime;
        public BacnetObjectId id;
        public BacnetAddress adr;
        public uint processIdentifier;
        public bool confirmed;
        public BacnetBitString transitions;

        public DeviceReportingRecipient(BacnetBitString validDays, DateTime fromTime, DateTime toTime, BacnetObjectId id,
            uint processIdentifier, bool confirmed, BacnetBitString transitions)
        {
            this.validDays = validDays;
            this.fromTime = fromTime;
            this.toTime = toTime;
            this.id = id;
            this.processIdentifier = processIdentifier;
            this.confirmed = confirmed;
            this.transitions = transitions;
        }
    }

    /// <summary>
    /// The parts of an event notification that the receiver reads.
    /// </summary>
    public class BacnetEventNotificationData
    {
        public BacnetObjectId initiatingObjectIdentifier;
        public BacnetObjectId eventObjectIdentifier;
        public BacnetNotifyTypes notifyType;
        public BacnetEventStates fromState;
        public BacnetEventStates toState;
    }
}
