using System;
using System.Threading.Tasks;
using Modbus;
using System.Runtime.CompilerServices;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Writable integer point that encodes values into one or two holding registers depending on
    /// the length it was built with.
    /// </summary>
    public class IntegerHolding : IntegerInput, IWrite
    {
        public IntegerHolding(IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(device, address, name, description, descriptionOfUsage, _volatile)
        {
        }

        public IntegerHolding(ushort length, IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
            : base(length, device, address, name, description, descriptionOfUsage, _volatile)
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
        /// The write flag picks the overload that pushes the new value to the device; without it
        /// the change is applied locally only. Dependent points are re-read after every call, even
        /// when the value did not change.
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
                // A length of 1 encodes one 16-bit word; any other length encodes a 32-bit integer
                // split into two registers in the device's byte order. Value must be a boxed int,
                // or the cast throws.
                ushort[] buffer = (length == 1) ? DataConvert.FromWord((int)Value) : DataConvert.FromInt32((int)Value, Device.BigEndian);
                Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);
            }
            catch (global::Modbus.SlaveException ex)
            {
                // A device rejection is recorded as its exception code and reported as false;
                // other exceptions are not caught here and reach the caller.
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;
            }

            return true;
        }

        public bool Write(object value)
        {
            try
            {
                // The argument must be a boxed int; a long or short throws InvalidCastException
                // before anything is sent.
                ushort[] buffer = (length == 1) ? DataConvert.FromWord((int)value) : DataConvert.FromInt32((int)value, Device.BigEndian);
                Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);
                // The local value only changes after the device has accepted the write, so a
                // rejected write leaves the old value in place.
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
                ushort[] buffer = (length == 1) ? DataConvert.FromWord((int)value) : DataConvert.FromInt32((int)value, Device.BigEndian);
                if (buffer.Length == 1)
                    await Device.Modbus.WriteSingleRegisterAsync((byte)Device.Address, (ushort)Address, buffer[0]);
                else
                    await Task.Run(() => Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer));
                SetValue(value);
            }
            catch (global::Modbus.SlaveException ex)
            {
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;
            }
            catch (Exception ex)
            {
                // Zero marks a failure that did not come from the device (for example a transport
                // error), which is only logged.
                SlaveErrorCode = 0;
                Logger.ToLog($"Device Address: {Device.Address} --> {ex}");
                return false;

            }

            return true;
        }

        public bool WriteSingle(object value)
        {
            try
            {
                ushort[] buffer = (length == 1) ? DataConvert.FromWord((int)value) : DataConvert.FromInt32((int)value, Device.BigEndian);
                if (buffer.Length == 1)
                    Device.Modbus.WriteSingleRegister((byte)Device.Address, (ushort)Address, buffer[0]);
                else
                    Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);
                SetValue(value);
                // Dependent points are refreshed here because SetValue alone does not trigger
                // their read.
                foreach (IProperty property in dependentProperties)
                {
                    (property as IRead)?.Read();
                }
            }
            catch (global::Modbus.SlaveException ex)
            {
                SlaveErrorCode = (int)ex.SlaveExceptionCode;
                return false;
            }
            catch (Exception ex)
            {
                SlaveErrorCode = 0;
                Logger.ToLog($"Device Address: {Device.Address} --> {ex}");
                return false;

            }

            return true;
        }

    }
}
