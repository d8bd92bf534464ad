/*
 * Builds one request frame that carries a block of data for a numbered file and record, ending in
 * a CRC. The constructor sets the fields, then serialises them through GetBytes while CRC is still
 * zero. It drops those two placeholder bytes and computes CRC over the rest, so later GetBytes
 * calls return the finished frame.
 */
using System;
using System.Collections.Generic;
using Dorrevia.NovoCon.Bootloader.Firmware;
using System.Linq;

namespace Dorrevia.NovoCon.Bootloader
{
    public class FileRecordPacket
    {
        public byte Address = 0;
        private byte FunctionCode = 0x15;
        private byte RequestDataLength;
        private byte ReferenceType = 0x06;
        public UInt16 FileNumber;
        public UInt16 RecordNumber;
        public UInt16 RecordLength;
        public byte[] RecordData;
        public Int16 CRC;


        public FileRecordPacket(List<byte> Data, int FileNumber, int RecordNumber, int Address )
        {
            this.Address = Convert.ToByte(Address);
            // Adds nine bytes to the data length; Convert.ToByte throws OverflowException once
            // Data holds more than 246 bytes.
            this.RequestDataLength = Convert.ToByte(Data.Count + 9);
            this.FileNumber = Convert.ToUInt16(FileNumber);
            this.RecordNumber = Convert.ToUInt16(RecordNumber);
            // Counted in 16-bit words, so 200 data bytes give 100; an odd trailing byte is not
            // counted.
            this.RecordLength = Convert.ToUInt16(Data.Count / 2);
            this.RecordData = Data.ToArray();

            List<byte> FileRecordPacket = GetBytes().ToList().GetRange(0,GetBytes().Length-2);

            this.CRC = Bootloader.CRC.CRC16(FileRecordPacket.ToArray());
        }

        public byte[] GetBytes()
        {
            List<byte> _Request = new List<byte>();
            _Request.Add(Address);
            _Request.Add(FunctionCode);
            _Request.Add(RequestDataLength);
            _Request.Add(ReferenceType);
            _Request.AddRange(BitConverter.GetBytes(FileNumber));
            _Request.AddRange(BitConverter.GetBytes(RecordNumber));
            _Request.AddRange(BitConverter.GetBytes(RecordLength));
            _Request.AddRange(RecordData);
            _Request.AddRange(BitConverter.GetBytes(CRC));
            return _Request.ToArray();
        }
    }
}
