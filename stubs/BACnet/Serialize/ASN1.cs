// Stand-in for the BACnet stack (System.IO.BACnet.Serialize), written from the callers in
// Dorrevia.MiniScada.Protocol.BACnet. Not the original library: BACNET_ARRAY_ALL, which the callers
// use, and the tag encoding of the standard (ASHRAE 135, clause 20.2) that the stand-in client
// needs for its requests and the replies it reads.
using System.Collections.Generic;
using System.Text;

namespace System.IO.BACnet.Serialize
{
    public static class ASN1
    {
        /// <summary>
        /// Array index that stands for the whole property.
        /// </summary>
        public const uint BACNET_ARRAY_ALL = uint.MaxValue;

        #region Encoding

        internal static void EncodeTag(List<byte> buffer, byte tagNumber, bool context, uint length)
        {
            var first = (byte)((tagNumber <= 14 ? tagNumber : 15) << 4);
            if (context)
                first |= 0x08;
            first |= (byte)(length <= 4 ? length : 5);
            buffer.Add(first);
            if (tagNumber > 14)
                buffer.Add(tagNumber);
            if (length <= 4)
                return;
            if (length <= 253)
                buffer.Add((byte)length);
            else if (length <= 65535)
            {
                buffer.Add(254);
                buffer.AddRange(BigEndian(length, 2));
            }
            else
            {
                buffer.Add(255);
                buffer.AddRange(BigEndian(length, 4));
            }
        }

        internal static void EncodeOpeningTag(List<byte> buffer, byte tagNumber)
        {
            buffer.Add((byte)((tagNumber << 4) | 0x0E));
        }

        internal static void EncodeClosingTag(List<byte> buffer, byte tagNumber)
        {
            buffer.Add((byte)((tagNumber << 4) | 0x0F));
        }

        internal static void EncodeContextUnsigned(List<byte> buffer, byte tagNumber, uint value)
        {
            var content = UnsignedContent(value);
            EncodeTag(buffer, tagNumber, true, (uint)content.Length);
            buffer.AddRange(content);
        }

        internal static void EncodeContextBoolean(List<byte> buffer, byte tagNumber, bool value)
        {
            EncodeTag(buffer, tagNumber, true, 1);
            buffer.Add(value ? (byte)1 : (byte)0);
        }

        internal static void EncodeContextObjectId(List<byte> buffer, byte tagNumber, BacnetObjectId objectId)
        {
            EncodeTag(buffer, tagNumber, true, 4);
            buffer.AddRange(ObjectIdContent(objectId));
        }

        internal static void EncodeContextCharacterString(List<byte> buffer, byte tagNumber, string value)
        {
            var content = CharacterStringContent(value);
            EncodeTag(buffer, tagNumber, true, (uint)content.Length);
            buffer.AddRange(content);
        }

        /// <summary>
        /// Encodes one value with its application tag; a null value is encoded as NULL whatever
        /// its tag, which is how a command is relinquished.
        /// </summary>
        internal static void EncodeApplicationValue(List<byte> buffer, BacnetValue value)
        {
            if (value == null || value.Value == null)
            {
                EncodeTag(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL, false, 0);
                return;
            }

            byte[] content;
            switch (value.Tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                    content = new byte[0];
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    // The value of an application-tagged boolean travels in the length field.
                    EncodeTag(buffer, 1, false, Convert.ToBoolean(value.Value) ? 1u : 0u);
                    return;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    content = UnsignedContent(Convert.ToUInt32(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    content = SignedContent(Convert.ToInt32(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    content = Reverse(BitConverter.GetBytes(Convert.ToSingle(value.Value)));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    content = Reverse(BitConverter.GetBytes(Convert.ToDouble(value.Value)));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING:
                    content = (byte[])value.Value;
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    content = CharacterStringContent(Convert.ToString(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                    content = BitStringContent((BacnetBitString)value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                    content = DateContent((DateTime)value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                    content = TimeContent((DateTime)value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID:
                    content = ObjectIdContent((BacnetObjectId)value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DESTINATION:
                    EncodeDestination(buffer, (DeviceReportingRecipient)value.Value);
                    return;
                default:
                    throw new NotSupportedException("Cannot encode a value tagged " + value.Tag);
            }
            EncodeTag(buffer, (byte)value.Tag, false, (uint)content.Length);
            buffer.AddRange(content);
        }

        /// <summary>
        /// BACnetDestination: valid days, from and to time, recipient (an address when one is set,
        /// else the device), process id, confirmed flag and transitions.
        /// </summary>
        private static void EncodeDestination(List<byte> buffer, DeviceReportingRecipient recipient)
        {
            EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, recipient.validDays));
            EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME, recipient.fromTime));
            EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME, recipient.toTime));
            if (recipient.adr != null)
            {
                EncodeOpeningTag(buffer, 1);
                EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)recipient.adr.net));
                EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING, recipient.adr.adr));
                EncodeClosingTag(buffer, 1);
            }
            else
            {
                EncodeContextObjectId(buffer, 0, recipient.id);
            }
            EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, recipient.processIdentifier));
            EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN, recipient.confirmed));
            EncodeApplicationValue(buffer, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, recipient.transitions));
        }

        internal static byte[] UnsignedContent(uint value)
        {
            if (value < 0x100) return new[] { (byte)value };
            if (value < 0x10000) return BigEndian(value, 2);
            if (value < 0x1000000) return BigEndian(value, 3);
            return BigEndian(value, 4);
        }

        private static byte[] SignedContent(int value)
        {
            if (value >= -128 && value < 128) return new[] { (byte)value };
            if (value >= -32768 && value < 32768) return BigEndian((uint)value, 2);
            if (value >= -8388608 && value < 8388608) return BigEndian((uint)value, 3);
            return BigEndian((uint)value, 4);
        }

        private static byte[] ObjectIdContent(BacnetObjectId objectId)
        {
            return BigEndian(((uint)objectId.type << 22) | (objectId.instance & 0x3FFFFF), 4);
        }

        private static byte[] CharacterStringContent(string value)
        {
            // Character set 0 is ANSI X3.4 / UTF-8.
            var text = Encoding.UTF8.GetBytes(value ?? "");
            var content = new byte[text.Length + 1];
            Array.Copy(text, 0, content, 1, text.Length);
            return content;
        }

        private static byte[] BitStringContent(BacnetBitString bits)
        {
            var bytes = (bits.bits_used + 7) / 8;
            var content = new byte[bytes + 1];
            content[0] = (byte)(bytes * 8 - bits.bits_used);
            Array.Copy(bits.value, 0, content, 1, Math.Min(bytes, bits.value.Length));
            return content;
        }

        private static byte[] DateContent(DateTime date)
        {
            // Day of week runs from 1 (Monday) to 7 (Sunday).
            var dayOfWeek = date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek;
            return new[] { (byte)(date.Year - 1900), (byte)date.Month, (byte)date.Day, (byte)dayOfWeek };
        }

        private static byte[] TimeContent(DateTime time)
        {
            return new[] { (byte)time.Hour, (byte)time.Minute, (byte)time.Second, (byte)(time.Millisecond / 10) };
        }

        private static byte[] BigEndian(uint value, int length)
        {
            var content = new byte[length];
            for (var i = length - 1; i >= 0; i--, value >>= 8)
                content[i] = (byte)value;
            return content;
        }

        private static byte[] Reverse(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        #endregion

        #region Decoding

        /// <summary>
        /// Reads tags and values from a part of a received APDU.
        /// </summary>
        internal class Reader
        {
            private readonly byte[] _buffer;
            private readonly int _end;

            public Reader(byte[] buffer, int offset, int length)
            {
                _buffer = buffer;
                Position = offset;
                _end = offset + length;
            }

            public int Position { get; private set; }

            public bool AtEnd => Position >= _end;

            public struct Tag
            {
                public byte Number;
                public bool Context;
                public bool Opening;
                public bool Closing;
                public uint Length;
                public int HeaderLength;
            }

            public Tag Peek()
            {
                var pos = Position;
                var tag = new Tag();
                var first = Byte(pos++);
                tag.Number = (byte)(first >> 4);
                if (tag.Number == 15)
                    tag.Number = Byte(pos++);
                tag.Context = (first & 0x08) != 0;
                var lvt = (uint)(first & 0x07);
                if (tag.Context && lvt == 6)
                    tag.Opening = true;
                else if (tag.Context && lvt == 7)
                    tag.Closing = true;
                else if (lvt == 5)
                {
                    lvt = Byte(pos++);
                    if (lvt == 254)
                    {
                        lvt = Unsigned(pos, 2);
                        pos += 2;
                    }
                    else if (lvt == 255)
                    {
                        lvt = Unsigned(pos, 4);
                        pos += 4;
                    }
                }
                tag.Length = tag.Opening || tag.Closing ? 0 : lvt;
                tag.HeaderLength = pos - Position;
                return tag;
            }

            public bool IsOpening(byte number)
            {
                if (AtEnd) return false;
                var tag = Peek();
                return tag.Opening && tag.Number == number;
            }

            public bool IsClosing(byte number)
            {
                if (AtEnd) return false;
                var tag = Peek();
                return tag.Closing && tag.Number == number;
            }

            public bool IsContext(byte number)
            {
                if (AtEnd) return false;
                var tag = Peek();
                return tag.Context && !tag.Opening && !tag.Closing && tag.Number == number;
            }

            /// <summary>
            /// Steps over an opening or closing tag.
            /// </summary>
            public void Expect(byte number, bool opening)
            {
                var tag = Peek();
                if ((opening ? !tag.Opening : !tag.Closing) || tag.Number != number)
                    throw new InvalidDataException(string.Format("Expected {0} tag {1}", opening ? "opening" : "closing", number));
                Position += tag.HeaderLength;
            }

            public uint ReadContextUnsigned(byte number)
            {
                var tag = Peek();
                if (!tag.Context || tag.Number != number)
                    throw new InvalidDataException("Expected context tag " + number);
                Position += tag.HeaderLength;
                var value = Unsigned(Position, (int)tag.Length);
                Position += (int)tag.Length;
                return value;
            }

            public BacnetObjectId ReadContextObjectId(byte number)
            {
                return ObjectId(ReadContextUnsigned(number));
            }

            /// <summary>
            /// Skips one element: a primitive value, or a constructed one up to its closing tag.
            /// </summary>
            public void Skip()
            {
                var tag = Peek();
                Position += tag.HeaderLength;
                if (tag.Opening)
                {
                    while (!IsClosing(tag.Number))
                        Skip();
                    Position += Peek().HeaderLength;
                }
                else if (tag.Context || tag.Number != 1)
                {
                    // An application boolean has no content; its value is in the length field.
                    Position += (int)tag.Length;
                }
            }

            /// <summary>
            /// Reads the values up to the closing tag of the given number; constructed values are
            /// passed over.
            /// </summary>
            public IList<BacnetValue> ReadValues(byte closingNumber)
            {
                var values = new List<BacnetValue>();
                while (!IsClosing(closingNumber))
                {
                    var tag = Peek();
                    if (tag.Context)
                        Skip();
                    else
                        values.Add(ReadApplicationValue());
                }
                Expect(closingNumber, false);
                return values;
            }

            public BacnetValue ReadApplicationValue()
            {
                var tag = Peek();
                if (tag.Context)
                    throw new InvalidDataException("Expected an application tag");
                Position += tag.HeaderLength;
                var start = Position;
                var length = (int)tag.Length;
                var applicationTag = (BacnetApplicationTags)tag.Number;
                object value;
                switch (applicationTag)
                {
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                        value = null;
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                        value = tag.Length != 0;
                        length = 0;
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                        value = Unsigned(start, length);
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                        var signed = (int)Unsigned(start, length);
                        // Sign-extend from the length that was sent.
                        value = length < 4 ? (signed << (32 - 8 * length)) >> (32 - 8 * length) : signed;
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                        value = BitConverter.ToSingle(Reverse(Bytes(start, 4)), 0);
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                        value = BitConverter.ToDouble(Reverse(Bytes(start, 8)), 0);
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING:
                        value = Bytes(start, length);
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                        value = CharacterString(start, length);
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                        var bits = new BacnetBitString { value = Bytes(start + 1, length - 1) };
                        bits.bits_used = (byte)((length - 1) * 8 - Byte(start));
                        value = bits;
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                        value = new DateTime(Byte(start) + 1900, Byte(start + 1), Byte(start + 2));
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                        value = new DateTime(1, 1, 1, Byte(start), Byte(start + 1), Byte(start + 2), Byte(start + 3) * 10);
                        break;
                    case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID:
                        value = ObjectId(Unsigned(start, 4));
                        break;
                    default:
                        throw new InvalidDataException("Unknown application tag " + tag.Number);
                }
                Position = start + length;
                return new BacnetValue(applicationTag, value);
            }

            private string CharacterString(int start, int length)
            {
                var text = Bytes(start + 1, length - 1);
                switch (Byte(start))
                {
                    case 4:
                        return Encoding.BigEndianUnicode.GetString(text);
                    case 5:
                        return Encoding.GetEncoding(28591).GetString(text);
                    default:
                        return Encoding.UTF8.GetString(text);
                }
            }

            private static BacnetObjectId ObjectId(uint value)
            {
                return new BacnetObjectId((BacnetObjectTypes)(value >> 22), value & 0x3FFFFF);
            }

            private byte Byte(int pos)
            {
                if (pos >= _end)
                    throw new InvalidDataException("The message ends too early");
                return _buffer[pos];
            }

            private byte[] Bytes(int pos, int length)
            {
                if (length < 0 || pos + length > _end)
                    throw new InvalidDataException("The message ends too early");
                var bytes = new byte[length];
                Array.Copy(_buffer, pos, bytes, 0, length);
                return bytes;
            }

            private uint Unsigned(int pos, int length)
            {
                uint value = 0;
                for (var i = 0; i < length; i++)
                    value = (value << 8) | Byte(pos + i);
                return value;
            }
        }

        #endregion
    }
}
