using Dorrevia.MiniScada.Interface;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Writable text point encoded into registers up to MaxLength in the device's byte order.
    /// </summary>
    public class StringHolding : StringInput, IWrite
    {
        public StringHolding(IDevice device, ushort address, string name, string description, string descriptionOfUsage, ushort maxLen, bool _volatile)
            : base(device, address, name, description, descriptionOfUsage, maxLen, _volatile)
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
        /// The write flag sends the value to the device before it is stored; dependents are re-read
        /// whether or not the value changed.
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
                // Value must be a string; the encoder receives MaxLength, so the register count
                // follows it rather than the text length.
                ushort[] buffer = DataConvert.FromString((string)Value, MaxLength, Device.BigEndian);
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
                ushort[] buffer = DataConvert.FromString((string)value, MaxLength, Device.BigEndian);
                Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer);
                // The stored text is the argument as given, not the form encoded into registers.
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
                ushort[] buffer = DataConvert.FromString((string)value, MaxLength, Device.BigEndian);
                await Task.Run(() => Device.Modbus.WriteMultipleRegisters((byte)Device.Address, (ushort)Address, buffer));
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
                ushort[] buffer = DataConvert.FromString((string)value, MaxLength, Device.BigEndian);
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
