/*
 * Reads and writes .dfs firmware files, which hold labelled text header lines, a blank line, then
 * the raw firmware bytes. ReadFile parses the header through ReadHeader and ParseLines.
 * ReadFirmware then rereads the file as bytes and keeps what follows the first CR LF CR LF,
 * storing it in Data or EncryptedData according to the Encrypted flag. WriteDFS writes the same
 * layout plus two Intel HEX records carrying the CRC, which CalculateCRC computes as a padded word
 * sum. Hex2Bin turns Intel HEX text into bytes.
 */
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dorrevia.NovoCon.Bootloader.Firmware
{
    /// <summary>
    /// Holds one firmware image and its header values; ReadFile fills only one of Data and
    /// EncryptedData, chosen by isEncrypted.
    /// </summary>
    public class NovoconFirmware
    {
        /// <summary>
        /// The lists start empty so ParseLines can add forbidden versions directly and the unfilled
        /// data list is empty rather than null.
        /// </summary>
        public NovoconFirmware()
        {
            ForbiddenHWVersions = new List<INovoconFirmwareVersion>();
            Data = new List<byte>();
            EncryptedData = new List<byte>();

        }

        /// <summary>
        /// Creation date of this firmware file
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Firmware Version
        /// </summary>
        public INovoconFirmwareVersion Version { get; set; }

        /// <summary>
        /// CRC of the firmware File, CRC_Signed algorithm
        /// </summary>
        public int CRC { get; set; }

        /// <summary>
        /// Size of the firmware in bytes
        /// </summary>
        public int FirmwareSize { get; set; }

        /// <summary>
        /// List of firmware forbidden HW Versions
        /// </summary>
        public List<INovoconFirmwareVersion> ForbiddenHWVersions { get; set; }

        /// <summary>
        /// Firmware Data
        /// </summary>
        public List<byte> Data { get; set; }

        public List<byte> EncryptedData { get; set; }

        /// <summary>
        /// Indicates whether the firemware is encrypted
        /// </summary>
        public bool isEncrypted { get; set; }
    }

    /// <summary>
    /// Converts Intel HEX text to bytes by concatenating the data fields of its records; the first
    /// line is discarded.
    /// </summary>
    internal static class Hex2Bin
    {
        public static List<byte> ConvertToBinary(string FilePath)
        {
            List<byte> tempData = new List<byte>();
            string line;
            using (StreamReader sr = new StreamReader(FilePath))
            {
                line = sr.ReadLine();
                while ((line = sr.ReadLine()) != null)
                {
                    // The two characters after the colon give the record's data byte count in hex,
                    // and the data starts at index 9, so ":1000A00026D1..." yields 16 bytes from
                    // 32 characters. Address and record type are not read, so every record's data
                    // is appended in file order.
                    tempData.AddRange(StringToByteArray(line.Substring(9, Convert.ToInt32(line.Substring(1, 2), 16) * 2)).ToList());
                }
            }
            return tempData;
        }

        private static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                     .Where(x => x % 2 == 0)
                     .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                     .ToArray();
        }
    }

    /// <summary>
    /// Contains Novocon Firmware Bootloader Files utilities
    /// </summary>
    public class NovoConFirmwareFile
    {
        /// <summary>
        /// Logs and returns null when any step throws, such as a missing file or an unparsable
        /// header value. FirmwareSize is the byte count after the header; ParseLines skips the
        /// header's own Firmware Size line.
        /// </summary>
        public static NovoconFirmware ReadFile(string FilePath)
        {
            NovoconFirmware Firmware = new NovoconFirmware();

            try
            {
                Firmware = ReadHeader(FilePath);

                if (Firmware.isEncrypted)
                {
                    Firmware.EncryptedData = ReadFirmware(FilePath);

                    Firmware.FirmwareSize = Firmware.EncryptedData.Count;
                }
                else
                {
                    Firmware.Data = ReadFirmware(FilePath);

                    Firmware.FirmwareSize = Firmware.Data.Count;
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                Firmware = null;
            }

            return Firmware;
        }
        /// <summary>
        /// Finds the end of the custom firmware header
        /// Example 
        /// Date Created: 2017.05.09 07:44:05
        /// Firmware Version: 
        /// Firmware Size: 140488
        /// CRC: 1200 
        /// 
        /// :1000A00026D126D426D426D426D426D426D42699D3
        /// </summary>
        private static int SearchFirmwareStartingIndex(byte[] Data)
        {
            byte[] SearchPattern = new byte[4] { 0x0D, 0x0A, 0x0D, 0x0A }; // 13, 10, 13, 10

            // Gives the index just past the first CR LF CR LF, which is the first firmware byte;
            // if the pattern is absent, SearchBytes gives -1 and the result is 3.
            return (SearchBytes(Data, SearchPattern) + (SearchPattern.Count()));
        }
        /// <summary>
        /// Parse the .dfs firmware file
        /// </summary>
        /// <returns>Returns all info needed for the firmware upgrade to function</returns>
        private static NovoconFirmware ReadHeader(string FilePath)
        {
            NovoconFirmware ReturnFirmware = new NovoconFirmware();

            using (StreamReader ReadStream = new StreamReader(FilePath))
            {
                string ReadLine = "no_data";

                // Stops at the first empty line, which ends the header; the Intel HEX lines that
                // WriteDFS writes before it match no label and are skipped.
                while (!string.IsNullOrEmpty(ReadLine))
                {
                    try
                    {
                        ReadLine = ReadStream.ReadLine();

                        // At end of file the null line makes ParseLines throw at its first
                        // Contains call, which the filter below catches.
                        ParseLines(ReturnFirmware, ReadLine);
                    }
                    catch when (ReadLine == null)
                    {
                        // Only the end of the file ends the header here; a line that fails to
                        // parse fails the read.
                        return ReturnFirmware;
                    }
                }
            }

            return ReturnFirmware;
        }

        /// <summary>
        /// The firmware data follow the header and its blank line.
        /// </summary>
        private static List<byte> ReadFirmware(string FilePath)
        {
            // The file is read as raw bytes so the binary part is not decoded as text.
            byte[] fileData = File.ReadAllBytes(FilePath);

            return fileData.Skip(SearchFirmwareStartingIndex(fileData)).ToList();
        }
        /// <summary>
        /// Pasrses the Header of the firmware File
        /// </summary>
        private static void ParseLines(NovoconFirmware FW, string Line)
        {
            // Labels are tested in this order, and only the first match is parsed after its label
            // text is removed; lines with no label are ignored.
            if (Line.Contains(FirmwareText.CreationDate))
            {
                Line = Line.Replace(FirmwareText.CreationDate, "");
                FW.CreationDate = DateTime.Parse(Line, cultureSI);
            }
            else if (Line.Contains(FirmwareText.Version))
            {
                Line = Line.Replace(FirmwareText.Version, "");
                // An empty version becomes text that Convert.ToByte cannot parse, so ReadFile
                // returns null.
                if (string.IsNullOrEmpty(Line)) Line = "NO FIRMWARE VERSION!";
                string[] FW_Version = Line.Split('.');
                // Only the first two dot-separated parts are used, e.g. "2.15" gives major 2 and
                // minor 15; each must fit in a byte.
                NovoconFirmwareVersion Version = new NovoconFirmwareVersion(Convert.ToByte(FW_Version[0]), Convert.ToByte(FW_Version[1]));
                FW.Version = Version;
            }
            else if (Line.Contains(FirmwareText.CRC))
            {
                Line = Line.Replace(FirmwareText.CRC, "");
                FW.CRC = Convert.ToInt32(Line);
            }
            else if (Line.Contains(FirmwareText.isEncrypted))
            {
                Line = Line.Replace(FirmwareText.isEncrypted, "");
                FW.isEncrypted = Convert.ToBoolean(Line);
            }
            else if (Line.Contains(FirmwareText.ForbiddenHWVersions))
            {
                Line = Line.Replace(FirmwareText.ForbiddenHWVersions, "");

                // WriteDFS ends each version with a space, so "1.2 3.4 " splits into "1.2", "3.4"
                // and an empty token, which the length check drops.
                string[] VersionsStrings = Line.Split(' ');

                foreach (string versionString in VersionsStrings)
                {
                    string[] VersionMajorMinorString = versionString.Split('.');
                    if (VersionMajorMinorString.Length > 1)
                    {
                        NovoconFirmwareVersion FirmwareVersion = new NovoconFirmwareVersion(Convert.ToByte(VersionMajorMinorString[0]), Convert.ToByte(VersionMajorMinorString[1]));
                        FW.ForbiddenHWVersions.Add(FirmwareVersion);
                    }
                }
            }
            else
            {
                // skip line
            }
        }

        /// <summary>
        /// Convert .bin to .dfs file
        /// </summary>
        private static void WriteDFS(NovoconFirmware FW, string FilePath)
        {
            FilePath = FilePath.Replace(Path.GetExtension(FilePath), ".dfs");  // Change extension type
            // Sets the creation date on the caller's object as well as in the file.
            FW.CreationDate = DateTime.Now;

            using (StreamWriter FS = new StreamWriter(FilePath))
            {
                FS.WriteLine(FirmwareText.CreationDate + FW.CreationDate.ToString());
                FS.WriteLine(FirmwareText.Version + FW.Version.Major.ToString() + "." + FW.Version.Minor.ToString());
                FS.WriteLine(FirmwareText.FWSize + FW.FirmwareSize.ToString());
                FS.WriteLine(FirmwareText.CRC + FW.CRC.ToString());
                FS.WriteLine(FirmwareText.isEncrypted + FW.isEncrypted.ToString());
                FS.Write(FirmwareText.ForbiddenHWVersions);
                for (int i = 0; i < FW.ForbiddenHWVersions.Count; i++)
                {
                    FS.Write(FW.ForbiddenHWVersions[i].Major.ToString() + "." + FW.ForbiddenHWVersions[i].Minor.ToString() + " ");
                }
                FS.WriteLine("");

                // ParseLines skips these two records when the file is read back.
                string[] finalCRC = AddChecksumToHex(0x0805FFF0, FW.CRC);

                FS.WriteLine(finalCRC[0]);
                FS.WriteLine(finalCRC[1]);
                // With lines ending in CR LF, this empty line yields the CR LF CR LF that
                // ReadHeader and ReadFirmware use as the end of the header.
                FS.WriteLine("");
                FS.Close();
            }

            // The binary image is appended after the text part, once that part has been closed.
            using (FileStream file = new FileStream(FilePath, FileMode.Append, FileAccess.Write))
            {
                var w = new BinaryWriter(file);
                if (FW.isEncrypted)
                    w.Write(FW.EncryptedData.ToArray());
                else
                    w.Write(FW.Data.ToArray());

                w.Close();
            }
        }

        /// <summary>
        /// Builds an extended linear address record (type 04) holding the address's upper 16 bits,
        /// then a 4-byte data record at its lower 16 bits holding the byte-reversed CRC. For
        /// 0x0805FFF0 and CRC 1200 (0x000004B0) these are ":020000040805ED" and
        /// ":04FFF00000B004000059".
        /// </summary>
        private static string[] AddChecksumToHex(int i_bin_image_crc_address, int i_checksum)
        {
            Int32 i32Value;
            byte u8Checksum;
            Int32 i32Checksum = 0;
            string finalCRCString_1 = ":";
            string finalCRCString_2 = ":";

            // start of line
            finalCRCString_1 += "02";
            i32Checksum += 0x02;

            // address
            finalCRCString_1 += "0000";
            i32Checksum += 0x00;
            i32Checksum += 0x00;

            // record type (0x04 -> extended linear address)
            finalCRCString_1 += "04";
            i32Checksum += 0x04;

            // two most significant bytes
            i32Value = (i_bin_image_crc_address >> 16) & 0xFFFF;
            finalCRCString_1 += i32Value.ToString("X4");
            i32Checksum += (i32Value >> 8) & 0xFF;
            i32Checksum += i32Value & 0xFF;

            // checksum
            i32Checksum = ~i32Checksum;
            i32Checksum += 0x01;

            // Keeping the low byte of the negated sum makes all record bytes sum to zero modulo
            // 256: 02+00+00+04+08+05 = 0x13, so the checksum is 0xED.
            u8Checksum = (byte)i32Checksum;
            finalCRCString_1 += u8Checksum.ToString("X2");

            // start of line
            i32Checksum = 0;
            finalCRCString_2 += "04";
            i32Checksum += 0x04;

            // address
            i32Value = i_bin_image_crc_address & 0xFFFF;
            finalCRCString_2 += i32Value.ToString("X4");
            i32Checksum += (i32Value >> 8) & 0xFF;
            i32Checksum += i32Value & 0xFF;

            // record type (Data)
            i32Checksum += 0x00;
            finalCRCString_2 += "00";

            // Reverses all four bytes so the CRC is stored least significant byte first, e.g.
            // 0x000004B0 becomes B0040000.
            SwapBytes(ref i_checksum);

            // CRC
            finalCRCString_2 += i_checksum.ToString("X8");
            // For CRC 1200 the record bytes 04 FF F0 00 B0 04 00 00 sum to 0x2A7, giving checksum
            // 0x59.
            i32Checksum += (i_checksum >> 24) & 0xFF;
            i32Checksum += (i_checksum >> 16) & 0xFF;
            i32Checksum += (i_checksum >> 8) & 0xFF;
            i32Checksum += (i_checksum) & 0xFF;

            // checksum
            i32Checksum = ~i32Checksum;
            i32Checksum += 0x01;
            u8Checksum = (byte)i32Checksum;
            finalCRCString_2 += u8Checksum.ToString("X2");

            return new string[2] { finalCRCString_1, finalCRCString_2 };
        }
        private static void SwapBytes(ref Int32 pData)
        {
            Int32 dataByte0, dataByte1, dataByte2, dataByte3;

            dataByte0 = (pData >> 24) & 0xFF;
            dataByte1 = (pData >> 16) & 0xFF;
            dataByte2 = (pData >> 8) & 0xFF;
            dataByte3 = (pData) & 0xFF;

            Int32 OriginalOrder = 0;

            OriginalOrder |= dataByte0;
            OriginalOrder |= dataByte3 << 24;
            OriginalOrder |= dataByte1 << 8;
            OriginalOrder |= dataByte2 << 16;

            pData = (OriginalOrder);
        }

        /// <summary>
        /// Pads the list with 0xFF up to MaximumSize, sums it as 32-bit words starting from 0x8000,
        /// then removes the padding. MaximumSize must be at least Data.Count and a multiple of 4,
        /// or Repeat or BitConverter throws. Example: on a little-endian machine, 01 00 00 00 with
        /// MaximumSize 8 gives words 1 and -1, so the CRC is 0x8000.
        /// </summary>
        private static int CalculateCRC(List<byte> Data, int MaximumSize)
        {
            int CRC_SIGNED_INITIAL = 0x00008000;
            int CRC = CRC_SIGNED_INITIAL;
            int Length = Data.Count();

            Data.AddRange(Enumerable.Repeat<byte>(0xFF, MaximumSize - Data.Count).ToList());

            int i, Pages;

            Pages = Data.Count() / 4;

            int[] Ints = ConvertToInt32Array(Data.ToArray());

            foreach (int dataBytesInt32 in Ints)
            {
                // Overflow wraps in C#'s default unchecked context.
                CRC = CRC + dataBytesInt32;
            }
            Data.RemoveRange(Length, MaximumSize - Length);  // Remove 0xFF bytes 

            return CRC;
        }
        private static int[] ConvertToInt32Array(byte[] inputElements)
        {
            int[] Ints = new int[inputElements.Length / 4];
            for (int i = 0; i < inputElements.Length; i += 4)
            {
                Ints[i / 4] = BitConverter.ToInt32(inputElements, i);

            }
            return Ints;
        }
        /// <summary>
        /// Returns the bytes of a file whose extension is exactly ".bin", compared
        /// case-sensitively; any other extension or a read error gives an empty list.
        /// </summary>
        private static List<byte> ReadFirmwareFile(string FilePath)
        {
            // Check if extension is firmware
            string Extension = Path.GetExtension(FilePath);

            List<byte> Bytes = new List<byte>();

            try
            {
                if (Extension == ".bin") return File.ReadAllBytes(FilePath).ToList();   // Standard Firmware
            }
            catch
            {
                Bytes.Clear();
            }
            return Bytes;
        }
        /// <summary>
        /// Returns the first index where needle occurs in haystack, or -1, which is also the result
        /// when haystack is shorter than needle.
        /// </summary>
        private static int SearchBytes(byte[] haystack, byte[] needle)
        {
            var len = needle.Length;
            var limit = haystack.Length - len;
            for (var i = 0; i <= limit; i++)
            {
                var k = 0;
                for (; k < len; k++)
                {
                    if (needle[k] != haystack[i + k]) break;
                }
                if (k == len) return i;
            }
            return -1;
        }
        /// <summary>
        /// Culture used to parse the Date Created value.
        /// </summary>
        private static CultureInfo cultureSI = CultureInfo.CreateSpecificCulture("sl-SI");
        private static CultureInfo cultureUS = CultureInfo.CreateSpecificCulture("en-US");
        private static CultureInfo provider = CultureInfo.InvariantCulture;
    }

    /// <summary>
    /// Header labels used by both WriteDFS and ParseLines, so a change alters both the written and
    /// the accepted format; ParseLines matches neither FWSize nor isCompressed.
    /// </summary>
    internal static class FirmwareText
    {
        public static string CreationDate = "Date Created: ";
        public static string Version = "Firmware Version: ";
        public static string FWSize = "Firmware Size: ";
        public static string CRC = "CRC: ";
        public static string isCompressed = "Compressed: ";
        public static string isEncrypted = "Encrypted: ";
        public static string ForbiddenHWVersions = "Forbidden HW: ";
    }
}
