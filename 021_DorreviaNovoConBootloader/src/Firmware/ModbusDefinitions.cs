using System.Collections.Generic;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.NovoCon.Bootloader.Firmware
{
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
}
