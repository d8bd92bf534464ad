using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Dorrevia.NovoCon.Bootloader.Firmware;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// A NovoCon found on a Modbus link. It is created from its version and serial registers and
    /// initialized later with the protocol and the property definitions for its model and version.
    /// </summary>
    public class ModbusDevice : IDevice
    {
        /// <summary>
        /// Registers read for the model name, 20 characters.
        /// </summary>
        private const ushort ModelNameLength = 10;

        /// <summary>
        /// Registers read for the serial number, as in the search.
        /// </summary>
        private const ushort SerialLength = 25;

        private readonly ushort[] _serial;
        private IProtocolHelper _protocolHelper = null;
        private List<BinaryInput> _alarms = null;

        /// <summary>
        /// version is the first register of the version pair, major in the high byte; serial the
        /// serial number registers.
        /// </summary>
        public ModbusDevice(ushort address, ushort version, ushort[] serial)
        {
            Address = address;
            Version = new NovoconFirmwareVersion(version).ToString();
            _serial = serial;
        }

        /// <summary>
        /// Reads the version and serial number at address and initializes the device; throws when
        /// nothing answers there.
        /// </summary>
        public ModbusDevice(IModbusProtocol modbus, ushort address, IProtocolHelper protocolHelper)
            : this(address,
                  modbus.ReadInputRegisters((byte)address, (ushort)ModbusRegisterAddress.Version, 2)[0],
                  modbus.ReadInputRegisters((byte)address, (ushort)ModbusRegisterAddress.SerialNumber, SerialLength))
        {
            InitializeDevice(modbus, protocolHelper);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ushort Address { get; }

        public int Id => Address;

        /// <summary>
        /// The link the device is read and written through; null until initialized.
        /// </summary>
        public IModbusProtocol Modbus { get; private set; }

        /// <summary>
        /// Word and byte order of values longer than one register, as the device reports it.
        /// </summary>
        public bool BigEndian { get; private set; } = true;

        public bool IsInitialized => Modbus != null && Properties != null;

        public string Name
        {
            get { return GetProperty<string>(NovoConProperty.DeviceName); }
            set { SetProperty(NovoConProperty.DeviceName, value); }
        }

        public string Location
        {
            get { return GetProperty<string>(NovoConProperty.LocationDescription); }
            set { SetProperty(NovoConProperty.LocationDescription, value); }
        }

        public string Serial => _serial == null ? "" : DataConvert.ToString(_serial, BigEndian).ExctractSerial();

        public string Version { get; private set; }

        public string Model { get; private set; } = "N/A";

        public bool HasAlarm => _alarms?.Any(a => a.IsValid && (bool)a.Value) ?? false;

        public List<IProperty> Properties { get; set; }

        public bool IsRefreshing { get; set; }

        /// <summary>
        /// Set once the first refresh has read every property; later ones read the volatile ones.
        /// </summary>
        public bool AllPropertiesRead { get; set; }

        public bool IsModbus => true;

        /// <summary>
        /// Reads the byte order and the model, builds the properties that the definitions give for
        /// this model and version, and reads the name and the alarms.
        /// </summary>
        public void InitializeDevice(IModbusProtocol modbus, IProtocolHelper protocolHelper)
        {
            Modbus = modbus;
            _protocolHelper = protocolHelper;
            BigEndian = modbus.ReadHoldingRegisters((byte)Address, (ushort)ModbusRegisterAddress.EndianType)[0] == 1;
            Model = DataConvert.ToString(modbus.ReadInputRegisters((byte)Address, (ushort)ModbusRegisterAddress.ModelName, ModelNameLength), BigEndian);
            FillProperties(Version, Model);
            RefreshProperty(NovoConProperty.DeviceName, true);
            RefreshAlarms();
        }

        public void Refresh()
        {
            if (IsRefreshing || !IsInitialized)
                return;
            IsRefreshing = true;
            IEnumerable<IProperty> propertiesToRead = AllPropertiesRead ? Properties.Where(p => p.Volatile) : Properties;
            AllPropertiesRead = true;
            foreach (IRead property in propertiesToRead.OfType<IRead>())
            {
                property.Read();
                // A device that stopped answering would make every further read wait a timeout.
                if (!property.IsValid)
                    break;
            }
            OnPropertyChanged(nameof(HasAlarm));
            IsRefreshing = false;
        }

        /// <summary>
        /// True when every alarm point was read; HasAlarm is raised only when it changed.
        /// </summary>
        public bool RefreshAlarms()
        {
            if (_alarms == null || _alarms.Count == 0)
                return false;
            bool hadAlarm = HasAlarm;
            _alarms.ForEach(a => a.Read());
            if (hadAlarm != HasAlarm)
                OnPropertyChanged(nameof(HasAlarm));
            return _alarms.All(a => a.IsValid);
        }

        public void RefreshFirmwareVersion()
        {
            if (!IsInitialized)
                return;
            try
            {
                Version = new NovoconFirmwareVersion(Modbus.ReadInputRegisters((byte)Address, (ushort)ModbusRegisterAddress.Version, 2)[0]).ToString();
                OnPropertyChanged(nameof(Version));
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, $"Exception in RefreshFirmwareVersion! Message: {ex.Message}", TraceEventType.Error);
            }
        }

        public bool Compare(IDevice other)
        {
            return other != null && other.Id == Id && other.Serial == Serial;
        }

        public void RefreshProperty(string name)
        {
            (Properties?.FirstOrDefault(p => p.Name == name) as IRead)?.Read();
        }

        public void RefreshProperty(NovoConProperty property, bool noEvent = false)
        {
            ModbusProperty prop = GetPropertyFromNc(property);
            if (prop == null)
                return;
            prop.Read();
            if (!noEvent)
                OnPropertyChanged(property.ToString());
        }

        public void RefreshAllProperties()
        {
            if (!IsInitialized)
                return;
            foreach (IRead property in Properties.OfType<IRead>())
                property.Read();
            AllPropertiesRead = true;
            OnPropertyChanged(nameof(HasAlarm));
        }

        /// <summary>
        /// With read set, the value is read from the device first. Units come back through their
        /// well-known description; an unknown property, a missing value or a failure gives
        /// default(T).
        /// </summary>
        public T GetProperty<T>(NovoConProperty property, bool read = false)
        {
            try
            {
                ModbusProperty prop = GetPropertyFromNc(property);
                if (prop == null)
                    return default(T);
                if (read)
                    prop.Read();
                object value = prop.Value;
                if (value == null)
                    return default(T);
                if (typeof(T) == typeof(NovoConUnit))
                {
                    string units = prop.GetKnownDescription(Convert.ToInt32(value));
                    return units != null && NovoConConstants.NovoConUnitStringKeys.ContainsKey(units) ? (T)(object)NovoConConstants.NovoConUnitStringKeys[units] : default(T);
                }
                if (typeof(T).IsEnum)
                    return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                return default(T);
            }
        }

        /// <summary>
        /// Writes the value to the device. A unit is written as its well-known id, an enumeration
        /// as its number; false when the property is unknown, read-only or the write failed.
        /// </summary>
        public bool SetProperty<T>(NovoConProperty property, T value)
        {
            try
            {
                ModbusProperty prop = GetPropertyFromNc(property);
                if (!(prop is IWrite))
                    return false;
                object converted = (value is NovoConUnit)
                    ? prop.GetKnownValueId(NovoConConstants.NovoConUnitStringValues[(NovoConUnit)(object)value])
                    : Convert.ChangeType(value, prop.ValueType, CultureInfo.InvariantCulture);
                return ((IWrite)prop).Write(converted);
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                return false;
            }
        }

        public string GetAddressDescription(NovoConProperty property)
        {
            return GetPropertyFromNc(property)?.AddressToString() ?? "not exists";
        }

        /// <summary>
        /// Alarm name and state of every alarm point read; null until the device is initialized.
        /// </summary>
        public Dictionary<string, bool> GetAlarms()
        {
            if (_alarms == null)
                return null;
            return _alarms.Where(a => a.IsValid).ToDictionary(a => a.Name, a => (bool)a.Value);
        }

        /// <summary>
        /// Writes 1 to the reset register.
        /// </summary>
        public bool WarmReset(IProtocol protocol)
        {
            return Reset(protocol, 1);
        }

        /// <summary>
        /// Writes 2 to the reset register.
        /// </summary>
        public bool ColdReset(IProtocol protocol)
        {
            return Reset(protocol, 2);
        }

        /// <summary>
        /// Command priorities are a BACnet feature; a Modbus device has none to release.
        /// </summary>
        public bool Relinqish()
        {
            return false;
        }

        public void Dispose()
        {
            // The device holds nothing of its own; the link belongs to the protocol.
        }

        private bool Reset(IProtocol protocol, ushort value)
        {
            try
            {
                ((IModbusProtocol)protocol).WriteSingleRegister((byte)Address, (ushort)ModbusRegisterAddress.Reset, value);
                return true;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                return false;
            }
        }

        private ModbusProperty GetPropertyFromNc(NovoConProperty property)
        {
            ModbusRegisterAddress address;
            if (Properties == null || !NovoConConstants.PropertyAddress.TryGetValue(property, out address))
                return null;
            return Properties.FirstOrDefault(p => p.Address == (int)address) as ModbusProperty;
        }

        /// <summary>
        /// Builds one property per definition of this model and version, then joins the
        /// dependencies and the well-known values that the definitions give.
        /// </summary>
        private void FillProperties(string version, string model)
        {
            var definitions = _protocolHelper.AllProperties.Properties
                .Where(d => model.AreModelsRelated(d.Model ?? "") && version.IsVersionBetween(d.MinVersion, d.MaxVersion))
                .Select(d => new { Definition = d, Property = CreateProperty(d) })
                .Where(x => x.Property != null)
                .ToList();
            var properties = definitions.Select(x => x.Property).ToList();
            foreach (var item in definitions)
            {
                foreach (PropertyReference slave in item.Definition.Affects ?? new PropertyReference[0])
                {
                    IProperty dependent = properties.FirstOrDefault(p => p.Address == slave.Address);
                    if (dependent != null)
                        item.Property.AddDependency(dependent);
                    else
                        Logger.ToLog($"Error in configuration - dependent property {slave.Address:X4} of {item.Definition.Address:X4} not found.", this, TraceEventType.Error);
                }
                foreach (ValueBase known in item.Definition.Values ?? new ValueBase[0])
                    item.Property.AddWellKnownValue(known);
            }
            _alarms = definitions.Where(x => x.Definition.Selector == "AlarmInput").Select(x => (BinaryInput)x.Property).ToList();
            Properties = properties;
        }

        private IProperty CreateProperty(PropertyDefinition definition)
        {
            bool isVolatile = definition.RefreshAlways == 1;
            switch (definition.Selector)
            {
                case "AnalogInput":
                    return new AnalogInput(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile);
                case "AnalogHolding":
                    return new AnalogHolding(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile);
                case "IntegerInput":
                    return new IntegerInput(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile);
                case "IntegerHolding":
                    return new IntegerHolding(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile);
                case "LongInput":
                    return new IntegerInput(2, this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile);
                case "LongHolding":
                    return new IntegerHolding(2, this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile);
                case "StringInput":
                    return new StringInput(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, definition.MaxLength, isVolatile);
                case "StringHolding":
                    return new StringHolding(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, definition.MaxLength, isVolatile);
                case "BinaryInput":
                case "AlarmInput":
                    return new BinaryInput(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile) { Mask = ParseMask(definition.Mask) };
                case "BinaryHolding":
                    return new BinaryHolding(this, definition.Address, definition.Name, definition.Description, definition.DescriptionOfUsage, isVolatile) { Mask = ParseMask(definition.Mask) };
                default:
                    Logger.ToLog($"Error in configuration - selector {definition.Selector} of property {definition.Address:X4} unknown.", this, TraceEventType.Error);
                    return null;
            }
        }

        /// <summary>
        /// Decimal or 0x-prefixed hexadecimal; no mask takes the whole register.
        /// </summary>
        private static ushort ParseMask(string mask)
        {
            return string.IsNullOrWhiteSpace(mask) ? (ushort)0xFFFF : (ushort)(int)new Int32Converter().ConvertFromString(mask);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
