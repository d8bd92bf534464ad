using System;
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
    /// Version stored as two bytes, with the major before the minor.
    /// </summary>
    public class NovoconFirmwareVersion : INovoconFirmwareVersion
    {
        public byte Major { get; private set; }

        public byte Minor { get; private set; }

        public NovoconFirmwareVersion(byte VersionMajor, byte VersionMinor)
        {
            Major = VersionMajor;
            Minor = VersionMinor;
        }

        /// <summary>
        /// The high byte is the major and the low byte the minor on any platform, e.g. 0x0115 gives
        /// 1.21.
        /// </summary>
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
            // The invariant culture keeps the dot parsing regardless of the system locale.
            return Convert.ToDouble(this.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns MAJOR.MINOR
        /// </summary>
        public override string ToString()
        {
            // Minor is padded to two digits, so minor 2 prints as "1.02". A minor above 99 prints
            // three digits, so 1.120 reads back as 1.12, the same as minor 12.
            return Major.ToString() + "." + Minor.ToString("D2");
        }
    }
}
