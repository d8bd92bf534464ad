/*
 * Turns a firmware image into a list of file-record request frames and sends single frames over a
 * serial port. PrepareFirmwarePackets pads the image to an even length. GetFiles cuts it into
 * FileSize-byte files plus a remainder, and GetRecords cuts each file into records of at most
 * DataSize bytes, each wrapped in a FileRecordPacket. SendSinglePacket reduces a send to true or
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Dorrevia.NovoCon.Bootloader.Firmware
{
    public static class NovoconFimwareDataUtilities
    {
        public static bool SendSinglePacket(SerialPort SP, byte[] Data)
        {
            try
            {
                CustomMessage.Send(SP, Data);
                return true;
            }
            catch (Exception ex)
            {
                // Out-of-range and timeout errors, including CustomMessage's short-reply errors,
                // count as failure.
                if (ex is ArgumentOutOfRangeException)
                {
                    return false;
                }
                if (ex is TimeoutException)
                {
                    return false;
                }
                else
                {
                    // Any other exception counts as success only when its message equals the text
                    // stored under code 5; if that entry is missing, the string stays null and the
                    // result is false.
                    string spec_exception;
                    ModbusDefinitions.Exception.TryGetValue(5, out spec_exception);

                    if (ex.Message == spec_exception)
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Prepares a raw Firmware byte stream into a FileRecord ready to be sent to the unit
        /// </summary>
        /// <param name="FirmwareData">Raw bytestream of the firmware</param>
        /// <param name="Address">Modbus address to be written to</param>
        public static List<FileRecordPacket> PrepareFirmwarePackets(List<byte> FirmwareData, int Address)
        {
            List<List<byte>> files = new List<List<byte>>();  // in each file there will be a list of records
            List<FileRecordPacket> AllRecords = new List<FileRecordPacket>();

            while (FirmwareData.Count % 2 != 0) FirmwareData.Add(0xFF);

            // The padding above changes the caller's list. GetFiles always adds a final remainder
            // file, which is empty when the length is an exact multiple of FileSize and then
            // yields no records.
            files = GetFiles(FirmwareData);

            for (int fileNumber = 0; fileNumber < files.Count; fileNumber++)
            {
                List<List<byte>> Records = new List<List<byte>>(GetRecords(files[fileNumber]));
                int _RecordNumber = 0;

                for (int recordNumber = 0; recordNumber < Records.Count; recordNumber++)
                {
                    // Files are numbered from 1, while record numbers start at 0 in each file and
                    // advance by the byte count of the previous record, so 200-byte records get
                    // numbers 0, 200, 400.
                    FileRecordPacket FileRecord = new FileRecordPacket(Records[recordNumber], fileNumber + 1, _RecordNumber, Address);
                    AllRecords.Add(FileRecord);
                    _RecordNumber += (Records[recordNumber].Count);
                }
            }

            return AllRecords;
        }

        /// <summary>
        /// Seperates The FW into files each ModbusDefinitions.FileSize bytes in length, followed by the remainder
        /// </summary>
        public static List<List<byte>> GetFiles(List<byte> FirmwareData)
        {
            int quantityOfFiles = FirmwareData.Count / ModbusDefinitions.FileSize;
            List<List<byte>> files = new List<List<byte>>();

            for (int i = 0; i < quantityOfFiles; i++)
            {
                files.Add(FirmwareData.GetRange(i * ModbusDefinitions.FileSize, ModbusDefinitions.FileSize));
            }

            files.Add(FirmwareData.GetRange(quantityOfFiles * ModbusDefinitions.FileSize, FirmwareData.Count - (quantityOfFiles * ModbusDefinitions.FileSize)));

            return files;
        }


        public static List<List<byte>> GetRecords(List<byte> File)
        {
            List<List<byte>> Records = new List<List<byte>>();  //  A list of Records

            // Consumes the list it is given: each chunk is copied with GetRange and then removed,
            // so the caller's file list ends empty.
            while (File.Count > 0)
            {
                if (File.Count >= ModbusDefinitions.DataSize)
                {
                    Records.Add(File.GetRange(0, ModbusDefinitions.DataSize));
                    File.RemoveRange(0, ModbusDefinitions.DataSize);
                }
                else
                {
                    Records.Add(File.GetRange(0, File.Count));
                    File.RemoveRange(0, File.Count);
                }
            }
            return Records;
        }
    }
}
