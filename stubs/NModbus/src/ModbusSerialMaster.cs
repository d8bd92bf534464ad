// Stand-in for NModbus4, written from the calls in Dorrevia.MiniScada.Protocol.Modbus (part 016);
// not the published library. Only the members that part uses.
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using Modbus.IO;

namespace Modbus.Device
{
    /// <summary>
    /// Modbus RTU master over a serial port: reads input and holding registers (functions 4 and 3)
    /// and writes one or several holding registers (functions 6 and 16).
    /// </summary>
    public class ModbusSerialMaster : IDisposable
    {
        private ModbusSerialMaster(ModbusRtuTransport transport)
        {
            Transport = transport;
        }

        public ModbusRtuTransport Transport { get; }

        public static ModbusSerialMaster CreateRtu(SerialPort serialPort)
        {
            return new ModbusSerialMaster(new ModbusRtuTransport(serialPort));
        }

        public Task<ushort[]> ReadHoldingRegistersAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return Task.Run(() => ReadRegisters(0x03, slaveAddress, startAddress, numberOfPoints));
        }

        public Task<ushort[]> ReadInputRegistersAsync(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return Task.Run(() => ReadRegisters(0x04, slaveAddress, startAddress, numberOfPoints));
        }

        public Task WriteSingleRegisterAsync(byte slaveAddress, ushort registerAddress, ushort value)
        {
            var pdu = new byte[] { 0x06, Hi(registerAddress), Lo(registerAddress), Hi(value), Lo(value) };
            return Task.Run(() => Transport.Exchange(slaveAddress, pdu, 4));
        }

        public Task WriteMultipleRegistersAsync(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            var pdu = new byte[6 + 2 * data.Length];
            pdu[0] = 0x10;
            pdu[1] = Hi(startAddress);
            pdu[2] = Lo(startAddress);
            pdu[3] = Hi((ushort)data.Length);
            pdu[4] = Lo((ushort)data.Length);
            pdu[5] = (byte)(2 * data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                pdu[6 + 2 * i] = Hi(data[i]);
                pdu[7 + 2 * i] = Lo(data[i]);
            }
            return Task.Run(() => Transport.Exchange(slaveAddress, pdu, 4));
        }

        private ushort[] ReadRegisters(byte function, byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            var pdu = new byte[] { function, Hi(startAddress), Lo(startAddress), Hi(numberOfPoints), Lo(numberOfPoints) };
            // The response holds the byte count, then each register high byte first.
            byte[] response = Transport.Exchange(slaveAddress, pdu, -1);
            var result = new ushort[response[1] / 2];
            for (int i = 0; i < result.Length; i++)
                result[i] = (ushort)((response[2 + 2 * i] << 8) | response[3 + 2 * i]);
            return result;
        }

        private static byte Hi(ushort value) => (byte)(value >> 8);

        private static byte Lo(ushort value) => (byte)(value & 0xFF);

        /// <summary>
        /// The port belongs to the caller, who closes it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
