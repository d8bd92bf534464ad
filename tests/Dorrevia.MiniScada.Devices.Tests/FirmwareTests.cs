using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dorrevia.NovoCon.Bootloader;
using Dorrevia.NovoCon.Bootloader.Firmware;
using Xunit;

namespace Dorrevia.MiniScada.Devices.Tests
{
    public class FirmwareTests
    {
        private static readonly byte[] FirmwareData = { 1, 0, 0, 0, 2, 0, 0, 0 };

        private static string WriteDfs(byte[] data)
        {
            string header = "Date Created: 2017.05.09 07:44:05\r\nFirmware Version: 4.10\r\nFirmware Size: 8\r\n"
                + "CRC: 1200\r\nEncrypted: False\r\nForbidden HW: 1.2 \r\n\r\n";
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dfs");
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes(header).Concat(data).ToArray());
            return path;
        }

        [Fact]
        public void FirmwareFile_IsRead_AndAMissingOneIsRefused()
        {
            NovoconFirmware firmware = NovoConFirmwareFile.ReadFile(WriteDfs(FirmwareData));

            Assert.NotNull(firmware);
            Assert.Equal("4.10", firmware.Version.ToString());
            Assert.Equal(FirmwareData, firmware.Data);
            Assert.Equal(8, firmware.FirmwareSize);
            Assert.Equal("1.02", firmware.ForbiddenHWVersions.Single().ToString());

            Assert.Null(NovoConFirmwareFile.ReadFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dfs")));

            // A header whose version cannot be read is refused, not half read.
            string noVersion = WriteDfs(FirmwareData);
            File.WriteAllText(noVersion, File.ReadAllText(noVersion).Replace("4.10", ""));
            Assert.Null(NovoConFirmwareFile.ReadFile(noVersion));
        }

        [Fact]
        public void FileRecordPacket_CarriesTheModbusCrcOfItsFrame()
        {
            var packet = new FileRecordPacket(new List<byte> { 0x01, 0x02 }, 1, 0, 5);

            // Address 5, function 0x15, length, reference type, file 1, record 0, one register,
            // the data, then CRC-16/Modbus low byte first.
            Assert.Equal(new byte[] { 0x05, 0x15, 0x0B, 0x06, 0x01, 0x00, 0x00, 0x00, 0x01, 0x00, 0x01, 0x02, 0x37, 0x26 }, packet.GetBytes());
        }

        [Fact]
        public void FirmwareIsCutIntoFilesAndRecords()
        {
            var data = Enumerable.Repeat((byte)0xAA, ModbusDefinitions.FileSize + 301).ToList();

            List<FileRecordPacket> packets = NovoconFimwareDataUtilities.PrepareFirmwarePackets(data, 7);

            // An odd length is padded to whole registers; each file restarts its record numbers.
            List<FileRecordPacket> secondFile = packets.Where(p => p.FileNumber == 2).ToList();
            Assert.Equal(new[] { 0, 242 }, secondFile.Select(p => (int)p.RecordNumber));
            Assert.Equal(new[] { 121, 30 }, secondFile.Select(p => (int)p.RecordLength));
            Assert.Equal(ModbusDefinitions.FileSize + 302, packets.Sum(p => p.RecordData.Length));
        }

        [Fact]
        public void Crypto_EncryptsWithTheKeySetLast_AndDecryptsTheWholePacket()
        {
            byte[] iv = new byte[16], key = Enumerable.Repeat((byte)7, 16).ToArray();
            byte[] packet = Enumerable.Range(0, 128).Select(i => (byte)(i + 1)).ToArray();

            var crypto = new Crypto(iv, new byte[16]);
            crypto.SetParameters(iv, key);
            Assert.Equal(new Crypto(iv, key).Encrypt_Aes(packet), crypto.Encrypt_Aes(packet));

            Assert.Equal(packet, crypto.Decrypt_Aes(crypto.Encrypt_Aes(packet)));
        }
    }
}
