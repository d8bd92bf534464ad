using System;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Writable on/off point; these write methods report success without sending anything to the
    /// device.
    /// </summary>
    public class BinaryHolding : BinaryInput, IWrite
    {
        public BinaryHolding(IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile) :
            base(device, address, name, description, descriptionOfUsage, _volatile)
        {
        }

        public override bool IsWritable
        {
            get
            {
                return true;
            }
        }

        public bool Write()
        {

            return true;
        }

        public bool Write(object value)
        {

            return true;
        }

        public async Task<bool> WriteSingleAsync(object value)
        {
            await Task.Delay(1);
            return true;
        }

        public bool WriteSingle(object value)
        {

            return true;
        }

    }

}
