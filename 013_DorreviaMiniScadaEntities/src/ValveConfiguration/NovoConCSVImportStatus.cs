/*
 * Plain record of one CSV import result for a device register: the device's address, name and
 * serial, the register and its value, a status with a message, and the time of import.
 */
using System;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Entities.ValveConfiguration
{
    public class NovoConCSVImportStatus : INovoConCSVImportStatus
    {

        public int Address { get; set; }
        public string DeviceName { get; set; }
        public DateTime ImportTimestamp { get; set; }
        public string Message { get; set; }
        public string RegisterAddress { get; set; }
        public string RegisterName { get; set; }
        public string Serial { get; set; }
        public CSVImportStatus Status { get; set; }
        public object Value { get; set; }
    }
}
