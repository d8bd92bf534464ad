/*
 * Reduces a device string to its serial: the last space-separated token, with leading zeros
 * dropped when it parses as an int.
 */
using System.Linq;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    public static class ModbusDeviceHelper
    {
        public static string ExctractSerial(this string serial)
        {
            var ary = serial.Split(' ');
            if (ary != null && ary.Length > 0)
            {
                return ary.Last().RemoveZeros();
            }
            return serial;
        }

        private static string RemoveZeros(this string serial)
        {
            int i;
            // E.g. " 00123" becomes "123"; a non-numeric token is only trimmed.
            if(int.TryParse(serial.Trim(), out i))
                return i.ToString();
            return serial.Trim();
        }
    }
}
