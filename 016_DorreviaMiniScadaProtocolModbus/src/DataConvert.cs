/*
 * Converts Modbus register arrays (16-bit words) to and from int, float and string values, with a
 * flag choosing word order. Reads reorder the registers with Endian and let BitConverter decode
 * their bytes. Writes build the high word first and reorder it only for the non-big-endian case.
 * Floats reuse the Int32 path through Overlay.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    public static class DataConvert
    {
        //Converts from "low-endian to/from big to/from low" depending on the value of @big
        private static ushort[] Endian(ushort[] data, bool big)
        {
            // When big is false the same array is returned, not a copy; arrays of zero or one
            // register are also returned as they are.
            if (!big) return data;

            ushort[] result;
            switch (data.Length)
            {
                case 0:
                case 1:
                    return data;
                // Two registers are swapped into a new array; longer ones are cloned before
                // reversing so the caller's buffer stays unchanged.
                case 2:
                    return new ushort[] { data[1], data[0] };
                default:
                    result = (ushort[])data.Clone();
                    Array.Reverse(result);
                    return result;
            }
        }

        //Given a big or low endian data array, return a little endian byte array
        private static byte[] GetBytes(ushort[] data, bool bigEndian)
        {
            var length = 2 * data.Length;
            var result = new byte[length];
            // BlockCopy copies the words' memory layout, so the bytes come out in native order,
            // which BitConverter reads back the same way.
            Buffer.BlockCopy(Endian(data, bigEndian), 0, result, 0, length);

            return result;
        }

        public static int ToWord(ushort[] buffer)
        {
            return buffer[0];
        }

        public static ushort[] FromWord(int value)
        {
            // Keeps only the low 16 bits, e.g. 70000 (0x11170) becomes 4464 (0x1170).
            value &= 0xFFFF;
            return new ushort[] { (ushort)value };
        }

        public static Int32 ToInt32(ushort[] buffer, bool bigEndian = true)
        {
            // With bigEndian the first register is the high word: {0x0001, 0x0002} reverses to
            // {0x0002, 0x0001}, which a little-endian host decodes as 0x00010002.
            return BitConverter.ToInt32(GetBytes(buffer, bigEndian), 0);
        }

        public static ushort[] FromInt32(Int32 value, bool bigEndian = true)
        {
            var result = new ushort[2];
            result[0] = (ushort)((value & 0xFFFF0000) >> 16);
            result[1] = (ushort)(value & 0xFFFF);

            // Swapped only when bigEndian is false, mirroring ToInt32.
            return Endian(result, !bigEndian);
        }


        public static float ToFloat(ushort[] buffer, bool bigEndian = true)
        {
            return BitConverter.ToSingle(GetBytes(buffer, bigEndian), 0);
        }

        public static ushort[] FromFloat(float value, bool bigEndian = true)
        {
            var overlay = new Overlay();
            overlay.floatValue = value;
            // The float's IEEE 754 bits, read as an int through Overlay, are split like any Int32.
            return FromInt32(overlay.int32Value, bigEndian);
        }


        public static string ToString(ushort[] buffer, bool bigEndian = true)
        {
            var result = "";

            for (int i = 2 * buffer.Length, s = 0; i > 0; s++, i -= 2)
            {
                ushort hi, lo;

                hi = (ushort)((buffer[s] & 0xFF00) >> 8);
                lo = (ushort)(buffer[s] & 0x00FF);

                if (!bigEndian)
                {
                    var temp = hi;
                    hi = lo;
                    lo = temp;
                }

                // A zero byte ends the string, e.g. {0x4142, 0x4300} gives "ABC".
                if (hi == 0) break;
                result += ((char)hi).ToString();

                if (lo == 0) break;
                result += ((char)lo).ToString();
            }

            return result;
        }

        //Zero padded up to @maxLength characters (assumes an ascii string)
        //Data is considered to be non-padded (not padded to @maxLength)
        public static ushort[] FromString(string data, ushort maxLength, bool bigEndian = true)
        {
            // Rounds up to whole registers, e.g. maxLength 5 gives 3; unused bytes stay zero, so
            // "ABC" with maxLength 4 gives {0x4142, 0x4300}.
            var length = (1 + maxLength) / 2;
            var result = new ushort[length];

            if (data is null)
                data = "";
            else if (data.Length > maxLength)
                data = data.Substring(0, maxLength);

            var p = 0;
            for (var i = 0; i < length; i++)
            {
                var hi = (ushort)(p >= data.Length ? 0 : data[p++]);
                var lo = (ushort)(p >= data.Length ? 0 : data[p++]);

                if (bigEndian)
                    result[i] = (ushort)((hi << 8) | lo);
                else
                    result[i] = (ushort)((lo << 8) | hi);
            }

            return result;
        }
    }

    //Since we can't do fancy reinterpret casts in C#, let's go to the C way...
    [StructLayout(LayoutKind.Explicit)]
    class Overlay
    {
        /// <summary>
        /// Both fields share offset 0, so writing floatValue and reading int32Value gives the same
        /// four bytes as an int.
        /// </summary>
        [FieldOffset(0)]
        public float floatValue;

        [FieldOffset(0)]
        public Int32 int32Value;
    }
}
