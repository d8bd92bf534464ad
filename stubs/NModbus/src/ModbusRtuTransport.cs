// Stand-in for NModbus4, written from the calls in Dorrevia.MiniScada.Protocol.Modbus (part 016);
// not the published library. Only the members that part uses.
using System;
using System.IO;
using System.IO.Ports;

namespace Modbus.IO
{
    /// <summary>
    /// Modbus RTU framing over a serial port: slave address, function code, data and CRC-16. A
    /// request to a slave that does not answer ends in a TimeoutException after ReadTimeout, as on
    /// a real bus.
    /// </summary>
    public class ModbusRtuTransport
    {
        private readonly SerialPort _port;
        private readonly object _busLock = new object();

        public ModbusRtuTransport(SerialPort port)
        {
            _port = port ?? throw new ArgumentNullException(nameof(port));
            ReadTimeout = port.ReadTimeout;
        }

        /// <summary>
        /// Milliseconds to wait for each part of a response; kept apart from the port's own timeout,
        /// which is restored after each request.
        /// </summary>
        public int ReadTimeout { get; set; }

        /// <summary>
        /// Sends pdu (function code and data) to slave and returns the response pdu. Broadcasts
        /// (slave 0) get no response. A response with the exception bit set throws SlaveException.
        /// </summary>
        internal byte[] Exchange(byte slave, byte[] pdu, int responseDataLength)
        {
            var frame = new byte[pdu.Length + 3];
            frame[0] = slave;
            Buffer.BlockCopy(pdu, 0, frame, 1, pdu.Length);
            AppendCrc(frame);

            // One request at a time: the bus carries a single transaction.
            lock (_busLock)
            {
                _port.DiscardInBuffer();
                _port.Write(frame, 0, frame.Length);
                if (slave == 0)
                    return null;

                int portTimeout = _port.ReadTimeout;
                _port.ReadTimeout = ReadTimeout;
                try
                {
                    byte[] head = ReadBytes(2);
                    if (head[0] != slave)
                        throw new IOException(string.Format("Response from slave {0}, expected {1}.", head[0], slave));
                    byte[] rest;
                    if ((head[1] & 0x80) != 0)
                        rest = ReadBytes(1 + 2);
                    else if (responseDataLength < 0)
                    {
                        // Length-prefixed response: one byte count, then the data.
                        byte[] count = ReadBytes(1);
                        byte[] data = ReadBytes(count[0] + 2);
                        rest = new byte[data.Length + 1];
                        rest[0] = count[0];
                        Buffer.BlockCopy(data, 0, rest, 1, data.Length);
                    }
                    else
                        rest = ReadBytes(responseDataLength + 2);

                    var response = new byte[2 + rest.Length];
                    Buffer.BlockCopy(head, 0, response, 0, 2);
                    Buffer.BlockCopy(rest, 0, response, 2, rest.Length);
                    ushort crc = Crc16(response, response.Length - 2);
                    if (response[response.Length - 2] != (byte)(crc & 0xFF) || response[response.Length - 1] != (byte)(crc >> 8))
                        throw new IOException("Response CRC check failed.");

                    if ((head[1] & 0x80) != 0)
                        throw new global::Modbus.SlaveException((byte)(head[1] & 0x7F), response[2]);
                    if (head[1] != pdu[0])
                        throw new IOException(string.Format("Response function code {0}, expected {1}.", head[1], pdu[0]));

                    var result = new byte[response.Length - 3];
                    Buffer.BlockCopy(response, 1, result, 0, result.Length);
                    return result;
                }
                finally
                {
                    _port.ReadTimeout = portTimeout;
                }
            }
        }

        private byte[] ReadBytes(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            // SerialPort.Read throws TimeoutException when nothing arrives within ReadTimeout.
            while (read < count)
                read += _port.Read(buffer, read, count - read);
            return buffer;
        }

        private static void AppendCrc(byte[] frame)
        {
            ushort crc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)(crc & 0xFF);
            frame[frame.Length - 1] = (byte)(crc >> 8);
        }

        /// <summary>
        /// CRC-16 of the RTU frame: start 0xFFFF, reflected polynomial 0xA001, sent low byte first.
        /// </summary>
        internal static ushort Crc16(byte[] data, int length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }
    }
}
