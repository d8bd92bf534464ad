// Stand-in for the Crc library's Crc16Simple, written from its caller in Dorrevia.NovoCon.Bootloader
// (CRC.cs, which checksums Modbus RTU file-record frames); not the published library.
using System;

namespace Crc
{
    /// <summary>
    /// CRC-16 as Modbus RTU uses it: reflected polynomial 0xA001, start value 0xFFFF. The low byte
    /// of the result goes on the wire first, as BitConverter writes it on a little-endian machine.
    /// </summary>
    public class Crc16Simple
    {
        public Int16 Calculate(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return unchecked((Int16)crc);
        }
    }
}
