/*
 * Sends a raw request over a serial port and collects the reply as a byte list. Send stores the
 * port in the static field SP and writes the data. GetResponse then reads until the line goes
 * quiet, and CheckModbusException rejects replies too short to use. Both helpers depend on SP
 * having been set by Send.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace Dorrevia.NovoCon.Bootloader.Firmware
{
    public static class CustomMessage
    {
        static SerialPort SP;

        public static List<byte> Send(SerialPort Port, byte[] Data)
        {
            SP = Port;
            List<byte> Frame = new List<byte>();

            SP.Write(Data, 0, Data.Length);

            return CheckModbusException(GetResponse(1000));
        }

        private static List<byte> GetResponse(int InitialTimeout)
        {
            List<byte> Frame = new List<byte>();

            SP.DiscardInBuffer();
            SP.WriteTimeout = InitialTimeout;
            SP.ReadTimeout = InitialTimeout;

            int _ByteTime = GetByteTime();

            while (true) //  Read one byte at the time
            {
                try
                {
                    // The first byte may wait up to 1000 ms; each later byte gets 25 ms, so a 25
                    // ms gap ends the frame.
                    Frame.Add(Convert.ToByte(SP.ReadByte()));
                    SP.ReadTimeout = 25;
                }
                catch (TimeoutException)
                {
                    break;
                }
            }

            // Leaves both timeouts at 500 ms for the next use of the port.
            SP.WriteTimeout = 500;
            SP.ReadTimeout = 500;

            return Frame;
        }

        private static List<byte> CheckModbusException(List<byte> Frame)
        {
            // An empty reply, or one of only one or two bytes, is reported as a TimeoutException,
            // which SendSinglePacket treats as failure.
            if (Frame.Count == 0)
            {
                throw new TimeoutException("No Reply from Device");
            }
            else if (Frame.Count <= 2)
            {
                throw new TimeoutException("Insufficient Data for a Meaningful answer");
            }
            else if (Frame.Count > 2)
            {
                string ModbusException = "";
                if (ModbusDefinitions.Exception.TryGetValue((int)Frame[2], out ModbusException))
                {
                }

                return (Frame);
            }
            else
            {
                return (Frame);
            }
        }

        private static int GetByteTime()
        {
            return ((10 / SP.BaudRate) * 1000) + 5;
        }
    }
}
