using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// One register-backed value of a Modbus device. Read-only points read input registers; the
    /// writable (holding) points override IsWritable and so read holding registers.
    /// </summary>
    public abstract class ModbusProperty : IRead
    {
        private object _value;
        private readonly List<ValueBase> _knownValues = new List<ValueBase>();

        /// <summary>
        /// Points re-read after this one has been set.
        /// </summary>
        protected List<IProperty> dependentProperties = new List<IProperty>();

        protected ModbusProperty(Type valueType, IDevice device, ushort address, string name, string description, string descriptionOfUsage, bool _volatile)
        {
            ValueType = valueType;
            Device = (ModbusDevice)device;
            Address = address;
            Name = name;
            Description = description;
            DescriptionOfUsage = descriptionOfUsage;
            Volatile = _volatile;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ModbusDevice Device { get; }

        public int Address { get; }

        public string Name { get; }

        public string Description { get; }

        public string DescriptionOfUsage { get; }

        /// <summary>
        /// Volatile points are read on every refresh, the others once.
        /// </summary>
        public bool Volatile { get; }

        /// <summary>
        /// False until a read or a set succeeds, and again after a failed read.
        /// </summary>
        public bool IsValid { get; private set; }

        public virtual bool IsWritable => false;

        /// <summary>
        /// Exception code of the last write the device refused; 0 for a failure on the way.
        /// </summary>
        public int SlaveErrorCode { get; protected set; }

        /// <summary>
        /// Setting the value writes it to the device when the point is writable.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { SetField(ref _value, ToValueType(value), nameof(Value), true); }
        }

        /// <summary>
        /// The type Value holds: float, int, string or bool.
        /// </summary>
        public Type ValueType { get; }

        protected abstract ushort RegisterCount { get; }

        /// <summary>
        /// Turns the registers read into the value, in the device's byte order.
        /// </summary>
        protected abstract object Decode(ushort[] registers);

        /// <summary>
        /// A failed read is logged and leaves the point invalid; it does not throw.
        /// </summary>
        public void Read()
        {
            try
            {
                Store(Decode(Device.Modbus.ReadRegisters(IsWritable, (byte)Device.Address, (ushort)Address, RegisterCount)));
            }
            catch (Exception e)
            {
                Logger.ToLog(e, $"Reading {Name} at {Address:X4} failed. Message: {e.Message}", TraceEventType.Warning);
                IsValid = false;
            }
        }

        /// <summary>
        /// Sets the value held, without writing it to the device.
        /// </summary>
        public void SetValue(object val)
        {
            Store(ToValueType(val));
        }

        public void FromString(string val)
        {
            Value = Convert.ChangeType(val, ValueType, CultureInfo.CurrentCulture);
        }

        public string AddressToString()
        {
            return $"0x{Address:X4}";
        }

        public void AddDependency(IProperty property)
        {
            dependentProperties.Add(property);
        }

        public void AddWellKnownValue(IValue value)
        {
            if (value is ValueBase)
                _knownValues.Add((ValueBase)value);
        }

        /// <summary>
        /// -1 when no known value has this description.
        /// </summary>
        public int GetKnownValueId(string description)
        {
            return _knownValues.OfType<IntegerValue>().FirstOrDefault(v => v.Description == description)?.Value ?? -1;
        }

        public string GetKnownDescription(int valueId)
        {
            return _knownValues.OfType<IntegerValue>().FirstOrDefault(v => v.Value == valueId)?.Description;
        }

        /// <summary>
        /// A known value shows as "(id) description", any other as the value itself.
        /// </summary>
        public override string ToString()
        {
            var known = _knownValues.OfType<IntegerValue>().FirstOrDefault(v => Equals(v.Value, _value));
            if (known != null)
                return $"({known.Value}) {known.Description}";
            return _value == null ? "" : _value.ToFormatedString("#0.00");
        }

        /// <summary>
        /// The write flag asks for the value to go to the device; a read-only point keeps it
        /// locally.
        /// </summary>
        protected virtual bool SetField<TField>(ref TField field, TField value, [CallerMemberName] string propertyName = null, bool write = false)
        {
            return SetField(ref field, value, Read, propertyName);
        }

        /// <summary>
        /// Stores the value without writing it.
        /// </summary>
        protected bool SetField<TField>(ref TField field, TField value, Action read, string propertyName)
        {
            return SetField(ref field, value, null, read, propertyName);
        }

        /// <summary>
        /// Stores the value and writes it; when the write fails, read brings back what the device
        /// holds. Nothing happens when a valid value is set again.
        /// </summary>
        protected bool SetField<TField>(ref TField field, TField value, Func<bool> write, Action read, string propertyName)
        {
            if (IsValid && EqualityComparer<TField>.Default.Equals(field, value))
                return false;
            field = value;
            IsValid = true;
            bool result = true;
            if (write != null)
            {
                try
                {
                    result = write();
                }
                catch (Exception e)
                {
                    Logger.ToLog(e, $"Writing {Name} at {Address:X4} failed. Message: {e.Message}", TraceEventType.Warning);
                    result = false;
                }
                if (!result)
                    read();
            }
            OnPropertyChanged(propertyName);
            return result;
        }

        private void Store(object value)
        {
            _value = value;
            IsValid = true;
            OnPropertyChanged(nameof(Value));
        }

        private object ToValueType(object value)
        {
            return Convert.ChangeType(value, ValueType, CultureInfo.InvariantCulture);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
