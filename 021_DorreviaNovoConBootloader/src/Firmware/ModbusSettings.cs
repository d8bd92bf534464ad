using System;
using System.Collections.Generic;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.NovoCon.Bootloader.Firmware
{
    public class FirmwareDefinitions
    {
        public FirmwareDefinitions() { }

        /// <summary>
        /// Maximum firmware size
        /// </summary>
        public static int MaximumSize = 384992;
    }

    /// <summary>
    /// Modbus figures of the firmware upload: the register that steers the update, how the firmware
    /// is cut into file records, and the texts of the Modbus exception codes.
    /// </summary>
    public static class ModbusDefinitions
    {
        /// <summary>
        /// Firmware update register: 1 and 2 prepare the flash, 3 means ready for data.
        /// </summary>
        public static ushort UpdateParameter = (ushort)ModbusRegisterAddress.FWUpdate;

        /// <summary>
        /// Bytes of firmware in one Modbus file; record numbers within a file stay below 10000.
        /// </summary>
        public static int FileSize = 10000;

        /// <summary>
        /// Bytes of firmware in one file record, so that a whole write-file-record frame fits in 256
        /// bytes.
        /// </summary>
        public static int DataSize = 242;

        /// <summary>
        /// Modbus exception code and its text.
        /// </summary>
        public static Dictionary<int, string> Exception = new Dictionary<int, string>
        {
            { 1, "Illegal function" },
            { 2, "Illegal data address" },
            { 3, "Illegal data value" },
            { 4, "Slave device failure" },
            { 5, "Acknowledge" },
            { 6, "Slave device busy" },
            { 8, "Memory parity error" },
            { 10, "Gateway path unavailable" },
            { 11, "Gateway target device failed to respond" }
        };
    }

    public class NovoconFirmwareVersion : INovoconFirmwareVersion
    {
        public byte Major { get; private set; }

        public byte Minor { get; private set; }

        public NovoconFirmwareVersion(byte VersionMajor, byte VersionMinor)
        {
            Major = VersionMajor;
            Minor = VersionMinor;
        }

        public NovoconFirmwareVersion(UInt16 NumVersion)
        {
            var temp = BitConverter.GetBytes(NumVersion);
            if (BitConverter.IsLittleEndian) Array.Reverse(temp);
            Major = temp[0];
            Minor = temp[1];
        }

        /// <summary>
        /// Returns the Major.Minor bytes in that order as an array of bytes
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] Data = new byte[2];
            Data[0] = Major;
            Data[1] = Minor;
            return Data;
        }

        /// <summary>
        /// Returns firmware version in double format
        /// 1.21 -> 1.21, but 1.2 -> 1.20
        /// </summary>
        public double GetVersion()
        {
            return Convert.ToDouble(this.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns MAJOR.MINOR
        /// </summary>
        public override string ToString()
        {
            return Major.ToString() + "." + Minor.ToString("D2");
        }
    }
}
