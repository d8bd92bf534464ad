/*
 * Computes a 16-bit CRC of a byte array with the Crc16Simple calculator.
 */
using System;
using Crc;
namespace Dorrevia.NovoCon.Bootloader
{
    static class CRC
    {
        public static Int16 CRC16(byte[]Data)
        {
            Crc16Simple c = new Crc16Simple();
            return c.Calculate(Data);
        }
    }
}
