using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// On/off point: true when any bit of Mask is set in its register. Alarms are such points, one
    /// bit of the alarm register each.
    /// </summary>
    public class BinaryInput : ModbusProperty
    {
        public BinaryInput(IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(typeof(bool), device, address, name, description, descriptionOfUsage, _volatile)
        {
        }

        /// <summary>
        /// The bits of the register that make the point; all of them unless the definition names
        /// some.
        /// </summary>
        public ushort Mask { get; set; } = 0xFFFF;

        protected override ushort RegisterCount => 1;

        protected override object Decode(ushort[] registers)
        {
            return (registers[0] & Mask) != 0;
        }
    }
}
