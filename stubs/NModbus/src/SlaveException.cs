// Stand-in for NModbus4, written from the calls in Dorrevia.MiniScada.Protocol.Modbus (part 016);
// not the published library. Only the members that part uses.
using System;

namespace Modbus
{
    /// <summary>
    /// A Modbus exception response from a slave: the request reached the device and was refused.
    /// </summary>
    public class SlaveException : Exception
    {
        public SlaveException(byte functionCode, byte slaveExceptionCode)
            : base(string.Format("Slave exception, function code {0}, exception code {1}.", functionCode, slaveExceptionCode))
        {
            SlaveExceptionCode = slaveExceptionCode;
        }

        /// <summary>
        /// 1 illegal function, 2 illegal data address, 3 illegal data value, 4 slave device failure,
        /// and so on, as sent by the slave.
        /// </summary>
        public byte SlaveExceptionCode { get; }
    }
}
