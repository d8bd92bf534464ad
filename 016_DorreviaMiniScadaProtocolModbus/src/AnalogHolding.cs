using Dorrevia.MiniScada.Interface;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Writable decimal point stored on the device as a 32-bit float across two registers.
    /// </summary>
    public class AnalogHolding : AnalogInput, IWrite
    {
        public AnalogHolding(IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(device, address, name, description, descriptionOfUsage, _volatile)
        {
        }

        public override bool IsWritable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Same rule as the other holding points: only a write-flagged change goes to the device,
        /// and dependents are refreshed every time.
        /// </summary>
        protected override bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null, bool write = false)
        {
            bool retVal = false;
            if (write)
            {
                retVal = SetField(ref field, value, Write, Read, propertyName);
            }
            else
            {
                retVal = SetField(ref field, value, Read, propertyName);
            }

            foreach (IProperty property in dependentProperties)
            {
                (property as IRead)?.Read();
            }

            return retVal;
        }

        public bool Write()
        {
            try
            {
                // Value must hold a boxed float; a boxed double fails the cast.
                ushort[] buffer = DataConvert.FromFloat((float)Value, Device.BigEndian);
                Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);

            }
            catch (global::Modbus.SlaveException ex)
            {
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;

            }

            return true;
        }

        public bool Write(object value)
        {
            try
            {
                // Requires a boxed float argument; the register pair follows the device's byte
                // order.
                ushort[] buffer = DataConvert.FromFloat((float)value, Device.BigEndian);
                Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);
                // Updated only after the device accepted both registers.
                SetValue(value);
            }
            catch (global::Modbus.SlaveException ex)
            {
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;

            }

            return true;
        }

        public async Task<bool> WriteSingleAsync(object value)
        {
            try
            {
                // Convert.ToSingle accepts any convertible number or numeric string, unlike the
                // direct casts in the other methods.
                ushort[] buffer = DataConvert.FromFloat(Convert.ToSingle(value), Device.BigEndian);
                await Task.Run(() => Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer));
                // Only a device rejection is caught here; any other exception propagates to the
                // awaiting caller.
                SetValue(value);
            }
            catch (global::Modbus.SlaveException ex)
            {
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;
            }

            return true;
        }

        public bool WriteSingle(object value)
        {
            try
            {
                // Requires a boxed double: unboxing straight to float would throw, so it is
                // unboxed as double and then narrowed.
                ushort[] buffer = DataConvert.FromFloat((float)(double)value, Device.BigEndian);
                Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);
                SetValue(value);
            }
            catch (global::Modbus.SlaveException ex)
            {
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;
            }

            return true;
        }

    }
}
