using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Integer point of one register (a 16-bit word) or two (a 32-bit integer in the device's byte
    /// order).
    /// </summary>
    public class IntegerInput : ModbusProperty
    {
        /// <summary>
        /// Number of registers, 1 or 2.
        /// </summary>
        protected ushort length = 1;

        public IntegerInput(IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(typeof(int), device, address, name, description, descriptionOfUsage, _volatile)
        {
        }

        public IntegerInput(ushort length, IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(typeof(int), device, address, name, description, descriptionOfUsage, _volatile)
        {
            this.length = length;
        }

        protected override ushort RegisterCount => length;

        protected override object Decode(ushort[] registers)
        {
            return (length == 1) ? DataConvert.ToWord(registers) : DataConvert.ToInt32(registers, Device.BigEndian);
        }
    }
}
