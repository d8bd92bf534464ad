using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Text of up to MaxLength characters, two to a register; a zero byte ends it.
    /// </summary>
    public class StringInput : ModbusProperty
    {
        public StringInput(IDevice device, ushort address, string name, string description, string descriptionOfUsage, ushort maxLen, bool _volatile)
            : base(typeof(string), device, address, name, description, descriptionOfUsage, _volatile)
        {
            MaxLength = maxLen;
        }

        public ushort MaxLength { get; }

        protected override ushort RegisterCount => (ushort)((MaxLength + 1) / 2);

        protected override object Decode(ushort[] registers)
        {
            return DataConvert.ToString(registers, Device.BigEndian);
        }
    }
}
