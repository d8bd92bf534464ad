// Stand-in for the BACnet stack (System.IO.BACnet), written from the callers in
// Dorrevia.MiniScada.Protocol.BACnet. Not the original library: an MS/TP transport over a serial
// port that frames and checks messages as the standard does (ASHRAE 135, clause 9: preamble,
// frame type, addresses, length, header CRC, data, data CRC). It does not take part in token
// passing: it sends when asked and hands on every data frame addressed to it or broadcast.
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace System.IO.BACnet
{
    /// <summary>
    /// A received message: the whole frame in msg, its length, the length of the frame header
    /// before the NPDU, and the sender.
    /// </summary>
    public delegate void MessageRecievedHandler(IBacnetTransport sender, byte[] msg, int msg_len, int header_len, BacnetAddress adr);

    public interface IBacnetTransport : IDisposable
    {
        event MessageRecievedHandler MessageRecieved;

        /// <summary>
        /// Largest APDU the transport carries.
        /// </summary>
        int MaxBufferLength { get; }

        void Start();

        /// <summary>
        /// Sends an NPDU to the address, or to every node when the address is null.
        /// </summary>
        void Send(byte[] npdu, int length, BacnetAddress address, bool expectingReply);
    }

    public class BacnetMstpProtocolTransport : IBacnetTransport
    {
        private const int HeaderLength = 8;
        private const byte FrameDataExpectingReply = 5;
        private const byte FrameDataNotExpectingReply = 6;
        private const byte FrameReplyPostponed = 7;
        private const byte Broadcast = 0xFF;

        private readonly string _portName;
        private readonly int _baudRate;
        private readonly object _writeLock = new object();
        private SerialPort _port;
        private Thread _reader;
        private volatile bool _running;

        /// <summary>
        /// maxMaster and maxInfoFrames steer token passing, which the stand-in does not take part in.
        /// </summary>
        public BacnetMstpProtocolTransport(string portName, int baudRate, byte sourceAddress, byte maxMaster, byte maxInfoFrames)
        {
            _portName = portName;
            _baudRate = baudRate;
            SourceAddress = sourceAddress;
        }

        public event MessageRecievedHandler MessageRecieved;

        private byte SourceAddress { get; }
        public int MaxBufferLength => 480;

        /// <summary>
        /// Opens the port (8 data bits, no parity, one stop bit, as MS/TP has it) and starts
        /// reading; a port that cannot be opened throws here.
        /// </summary>
        public void Start()
        {
            _port = new SerialPort(_portName, _baudRate, Parity.None, 8, StopBits.One) { ReadTimeout = 100, WriteTimeout = 1000 };
            _port.Open();
            _running = true;
            _reader = new Thread(ReadLoop) { IsBackground = true, Name = "MS/TP " + _portName };
            _reader.Start();
        }

        public void Send(byte[] npdu, int length, BacnetAddress address, bool expectingReply)
        {
            var destination = address == null || address.adr.Length == 0 ? Broadcast : address.adr[0];
            var frame = new List<byte> { 0x55, 0xFF, expectingReply ? FrameDataExpectingReply : FrameDataNotExpectingReply, destination, SourceAddress, (byte)(length >> 8), (byte)length };
            frame.Add((byte)~HeaderCrc(frame, 2, 5));
            var dataCrc = (ushort)~DataCrc(npdu, 0, length);
            for (var i = 0; i < length; i++)
                frame.Add(npdu[i]);
            frame.Add((byte)dataCrc);
            frame.Add((byte)(dataCrc >> 8));
            lock (_writeLock)
            {
                if (_port == null || !_port.IsOpen)
                    throw new InvalidOperationException("The port " + _portName + " is not open");
                _port.Write(frame.ToArray(), 0, frame.Count);
            }
        }

        public void Dispose()
        {
            _running = false;
            _reader?.Join(1000);
            _reader = null;
            lock (_writeLock)
            {
                _port?.Close();
                _port = null;
            }
        }

        private void ReadLoop()
        {
            var frame = new List<byte>();
            var chunk = new byte[512];
            while (_running)
            {
                int count;
                try
                {
                    count = _port.Read(chunk, 0, chunk.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    // The port was closed or lost.
                    break;
                }
                for (var i = 0; i < count; i++)
                    frame.Add(chunk[i]);
                while (TakeFrame(frame))
                {
                }
            }
        }

        /// <summary>
        /// Takes the first complete frame from the received bytes, dropping noise before a
        /// preamble and frames whose CRC is wrong. Returns false while more bytes are needed.
        /// </summary>
        private bool TakeFrame(List<byte> bytes)
        {
            var start = 0;
            while (start + 1 < bytes.Count && !(bytes[start] == 0x55 && bytes[start + 1] == 0xFF))
                start++;
            bytes.RemoveRange(0, start);
            if (bytes.Count < HeaderLength)
                return false;
            if ((byte)~HeaderCrc(bytes, 2, 5) != bytes[7])
            {
                bytes.RemoveRange(0, 2);
                return true;
            }
            var length = (bytes[5] << 8) | bytes[6];
            var total = HeaderLength + (length > 0 ? length + 2 : 0);
            if (bytes.Count < total)
                return false;
            var frame = bytes.GetRange(0, total).ToArray();
            bytes.RemoveRange(0, total);

            var type = frame[2];
            var destination = frame[3];
            if (length == 0 || (type != FrameDataExpectingReply && type != FrameDataNotExpectingReply && type != FrameReplyPostponed))
                return true;
            if (destination != SourceAddress && destination != Broadcast)
                return true;
            var dataCrc = (ushort)~DataCrc(frame, HeaderLength, length);
            if (frame[HeaderLength + length] != (byte)dataCrc || frame[HeaderLength + length + 1] != (byte)(dataCrc >> 8))
                return true;
            MessageRecieved?.Invoke(this, frame, HeaderLength + length, HeaderLength, new BacnetAddress(BacnetAddressTypes.MSTP, 0, new[] { frame[4] }));
            return true;
        }

        /// <summary>
        /// Header CRC of the standard (polynomial X^8 + X^7 + 1), over frame type to length.
        /// </summary>
        private static byte HeaderCrc(IList<byte> bytes, int offset, int count)
        {
            byte crc = 0xFF;
            for (var i = offset; i < offset + count; i++)
            {
                var value = (ushort)(crc ^ bytes[i]);
                value = (ushort)(value ^ (value << 1) ^ (value << 2) ^ (value << 3) ^ (value << 4) ^ (value << 5) ^ (value << 6) ^ (value << 7));
                crc = (byte)((value & 0xFE) ^ ((value >> 8) & 1));
            }
            return crc;
        }

        /// <summary>
        /// Data CRC of the standard (CRC-CCITT, X^16 + X^12 + X^5 + 1, least significant bit
        /// first).
        /// </summary>
        private static ushort DataCrc(IList<byte> bytes, int offset, int count)
        {
            ushort crc = 0xFFFF;
            for (var i = offset; i < offset + count; i++)
            {
                var low = (ushort)((crc & 0xFF) ^ bytes[i]);
                crc = (ushort)((crc >> 8) ^ (low << 8) ^ (low << 3) ^ (low << 12) ^ (low >> 4) ^ (low & 0x0F) ^ ((low & 0x0F) << 7));
            }
            return crc;
        }
    }
}
