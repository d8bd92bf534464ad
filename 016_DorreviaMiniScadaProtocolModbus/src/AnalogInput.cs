using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Decimal measurement stored on the device as a 32-bit float across two registers.
    /// </summary>
    public class AnalogInput : ModbusProperty
    {
        public AnalogInput(IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(typeof(float), device, address, name, description, descriptionOfUsage, _volatile)
        {
        }

        protected override ushort RegisterCount => 2;

        protected override object Decode(ushort[] registers)
        {
            return DataConvert.ToFloat(registers, Device.BigEndian);
        }
    }
}
