using System;

namespace Dorrevia.MiniScada.Exceptions
{
    /// <summary>
    /// The serial port of a Modbus driver could not be opened; the cause is in InnerException.
    /// </summary>
    public class ModbusPortException : Exception
    {
        public ModbusPortException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
