/*
 * Wraps one BACnet object property of a device as a typed value that can be shown, parsed, read
 * and written. Reads and writes are done by callbacks passed in at construction, and each callback
 * receives the property itself, so it works on the stored BacnetValue. Values from the device go
 * in through SetValue and are not written back. Values assigned through Value go through SetField,
 * which stores, writes, reads again if the write fails, raises PropertyChanged and then asks each
 * dependent property to read. The value type is worked out once from the object type, property
 * identifier and application tag in the definition, and it steers every later conversion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.BACnet;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public class BACnetProperty : IProperty, IValue, INotifyPropertyChanged, IRead, IWrite
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only adr and propertyDefinition are checked, and each throws ArgumentNullException when
        /// null; the name, value and callbacks may be null. The property starts invalid and
        /// uninitialized. Volatile is true only when RefreshAlways equals 1.
        /// </summary>
        public BACnetProperty(BacnetAddress adr,
                               PropertyDefinitionExt propertyDefinition,
                               string name,
                               uint deviceId,
                               BacnetValue value,
                               Action<BACnetProperty> read,
                               Func<BACnetProperty, bool> write,
                               Func<string> versionReader)
        {
            if (adr != null)
            {
                BAddress = adr;
            }
            else
            {
                throw new ArgumentNullException("adr");
            }

            if (propertyDefinition != null)
            {
                PropertyDefinition = propertyDefinition;
            }
            else
            {
                throw new ArgumentNullException("propertyDefinition");
            }

            IsValid = false;
            _Initialized = false;
            Volatile = PropertyDefinition.RefreshAlways == 1;

            Name = name;
            DeviceId = deviceId;
            _value = value;
            // This must come after _value is set, because GetValueType falls back to the type of
            // the stored value when no rule in the definition matches.
            _valueType = GetValueType();
            _read = read;
            _write = write;
            _versionReader = versionReader;
        }

        /// <summary>
        /// A property of the device as its definition describes it, named after the definition
        /// and holding no value until it is read; reads and writes go through the device's
        /// protocol.
        /// </summary>
        public BACnetProperty(PropertyDefinitionExt propertyDefinition, BACnetDevice device)
            : this(device.Address, propertyDefinition, propertyDefinition.Name, device.DeviceId,
                  new BacnetValue((BacnetApplicationTags)propertyDefinition.BacnetApplicationTag, null),
                  device.ProtocolHelper.ReadPropertyForDevice, device.ProtocolHelper.WritePropertyForDevice, device.GetVersion)
        {
        }

        /// <summary>
        /// Is property value valid or not.
        /// Value may be invalid if connection is unavailable or not responding.
        /// </summary>
        public bool IsValid
        {
            get; private set;
        }

        /// <summary>
        /// Make it true when you would like to be sure on valid value of typed property.
        /// Only for holding properties
        /// </summary>
        public bool Volatile { get; }

        /// <summary>
        /// Ім'я для використання у PLC
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Опис властивості
        /// </summary>
        public string Description
        {
            get
            {
                return PropertyDefinition.Description;
            }
        }

        /// <summary>
        /// Опис для описання щодло використання властивості
        /// </summary>
        public string DescriptionOfUsage
        {
            get
            {
                return PropertyDefinition.DescriptionOfUsage;
            }
        }

        /// <summary>
        /// Адреса на обладнанні
        /// </summary>
        public int Address
        {
            get
            {
                return PropertyDefinition.Address;
            }
        }

        public uint ObjectInstance
        {
            get
            {
                return PropertyDefinition.BacnetObjectInstance;
            }
        }

        public string Selector
        {
            get
            {
                return PropertyDefinition.Selector;
            }
        }

        public BacnetObjectTypes ObjectType
        {
            get
            {
                return (BacnetObjectTypes)PropertyDefinition.BacnetObjectType;
            }
        }

        public BacnetPropertyIds PropertyIdentifier
        {
            get
            {
                return (BacnetPropertyIds)PropertyDefinition.BacnetPropertyIdentifier;
            }
        }

        public BacnetAddress BAddress { get; }

        public uint BScaler
        {
            get
            {
                return PropertyDefinition.BacnetMask;
            }
        }

        public PropertyDefinitionExt PropertyDefinition { get; }

        /// <summary>
        /// Property may be Writable or ReadOnly
        /// </summary>
        public bool IsWritable
        {
            get
            {
                // Only these five selector strings make a property writable; any other selector,
                // including null, gives false.
                if (PropertyDefinition.Selector == "IntegerHolding" ||
                  PropertyDefinition.Selector == "BinaryHolding" ||
                  PropertyDefinition.Selector == "AnalogHolding" ||
                  PropertyDefinition.Selector == "StringHolding" ||
                  PropertyDefinition.Selector == "LongHolding")
                {
                    return true;
                }

                return false;
            }
        }

        public BacnetValue BValue
        {
            get
            {
                return _value;
            }
        }

        public object Value
        {
            get
            {
                return BValue.Value;
            }

            set
            {
                // Assigning a value writes it to the device through SetField; SetValue is the path
                // that stores a value without writing it.
                SetField(value);
            }
        }

        public System.Type ValueType
        {
            get
            {
                return _valueType;
            }
        }

        /// <summary>
        /// Only used as a gate by the known-value lookups and to label integer values in ToString;
        /// the lookups themselves search PropertyDefinition.Values.
        /// </summary>
        private List<ValueBase> KnownValues = new List<Utilities.PropertiesXml.ValueBase>();
        private BacnetValue _value;
        private Type _valueType;
        private Action<BACnetProperty> _read;
        private Func<BACnetProperty, bool> _write;
        private Func<string> _versionReader;
        /// <summary>
        /// Zero means the version is not known yet, so GetVersion calls the version reader again.
        /// </summary>
        private int _version = 0;
        private bool _Initialized;
        /// <summary>
        /// Each entry that implements IRead is read again after every value change made through
        /// SetField; duplicates are kept and read once per entry.
        /// </summary>
        protected List<IProperty> dependentProperties = new List<IProperty>();

        public uint DeviceId { get; } = 0;

        public void AddDependency(IProperty property)
        {
            dependentProperties.Add(property);
        }

        public void AddWellKnownValue(IValue value)
        {
            // Values that are not ValueBase are dropped without any error.
            if (value is ValueBase)
                KnownValues.Add(value as ValueBase);
        }

        public void FromString(string val)
        {
            // An object identifier is parsed as a plain instance number and always becomes a
            // device object, so "1234" gives OBJECT_DEVICE with instance 1234. Other text is
            // converted to the value type and assigned through Value, which writes it to the
            // device.
            if (this.PropertyIdentifier == BacnetPropertyIds.PROP_OBJECT_IDENTIFIER)
            {
                uint instance = (uint)Convert.ChangeType(val, TypeCode.UInt32);
                this.Value = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, instance);
            }
            else
            {
                this.Value = Convert.ChangeType(val, _valueType);
            }
        }

        public void SetValue(object val)
        {
            try
            {
                if (_Initialized == false)
                    _Initialized = true;
                // A null value is stored as 0.0 converted to the value type, so it becomes 0 for a
                // uint type and 0 for a float type. If the conversion throws, the error is logged,
                // the stored value keeps its old content and the property is marked invalid.
                _value.Value = Convert.ChangeType(val ?? (object)0.0d, _valueType);
                this.IsValid = true;
                OnPropertyChanged();
            }
            catch (Exception e)
            {
                Logger.ToLog(e, "Exception in SetValue! Message: " + e.Message, TraceEventType.Error);
                this.IsValid = false;
            }
        }

        public void Read()
        {
            if (CanRead())
                _read?.Invoke(this);
        }

        protected void OnPropertyChanged([CallerMemberName] String propertyName = null)
        {
            Logger.ToLog($"Property change: {propertyName}", this, TraceEventType.Verbose);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            string strValue;

            if (Value == null)
                strValue = "";
            else
            {
                try
                {
                    // A known integer value takes priority, so a value of 2 with a known entry 2
                    // described as "Auto" is shown as "(2) Auto". Convert.ToInt32 throws on values
                    // it cannot convert, such as an object identifier or non-numeric text, and the
                    // catch below then returns an empty string.
                    var knownVal = KnownValues.Where(x => x is IntegerValue && (x as IntegerValue).Value == Convert.ToInt32(Value))
                      .FirstOrDefault() as IntegerValue;

                    if (knownVal != null)
                    {
                        strValue = $"({knownVal.Value}) {knownVal.Description}";
                    }
                    else if (PropertyIdentifier == BacnetPropertyIds.PROP_OBJECT_IDENTIFIER)
                    {
                        strValue = ((BacnetObjectId)Value).Instance.ToString();
                    }
                    else
                    {
                        strValue = Value.ToFormatedString("#0.00");
                    }
                }
                catch (Exception e)
                {
                    string message = e.Message + Name + Description;
                    strValue = "";
                }
            }

            return strValue;
        }

        public string AddressToString()
        {
            return BACnetDeviceHelper.CreateAddress(PropertyDefinition);
        }

        public bool Write()
        {
            return Write(Value);
        }

        public bool Write(object value)
        {
            // The write callback sends the stored value, so a new value is stored first.
            if (value != null && !ReferenceEquals(value, Value))
                _value.Value = ValueType != null ? Convert.ChangeType(value, ValueType) : value;
            // Blocks the calling thread until the write callback has finished and returns its
            // result. The value argument only decides what is stored above; the callback reads the
            // stored value from this property.
            bool res = Task.Run(async () => await WriteSingleAsync(value)).GetAwaiter().GetResult();
            return res;
        }

        public bool WriteNull()
        {
            // The stored value is cleared first so that the callback sends a null value.
            _value.Value = null;
            return Write();
        }

        public Task<bool> WriteSingleAsync(object value)
        {
            // Returns false without contacting the device when no write callback was given.
            return Task.Run(() => _write != null ? _write(this) : false);
        }

        public bool WriteSingle(object value)
        {
            // Unlike Write, this skips values equal to the current valid value and reads the
            // property back when the write fails.
            return SetField(value);
        }

        /// <summary>
        /// Check before read
        /// </summary>
        /// <returns></returns>
        public bool CanRead()
        {
            if (PropertyDefinition.Selector == "AlarmInput")
            {
                return !_Initialized || true;
            }
            else if (!_Initialized)
            {
                return _Initialized || true;
            }
            else
            {
                return _Initialized || GetVersion() >= 13 || true;
            }
        }

        private bool SetField(object value)
        {
            // A null value is never written, and a value equal to the current one is skipped only
            // while the property is valid, so an invalid property is always written again.
            if (value == null || IsValid && AreEqual(value, Value))
                return false;

            Logger.ToLog(String.Format("Device {0}, property {3}, old = {1}, new = {2}", Address, Value, value, Name));
            _value.Value = Convert.ChangeType(value, ValueType);
            bool res = true;

            // The property is marked valid before the write; if the write fails, Read is used to
            // replace the stored value with the one on the device.
            this.IsValid = true;
            if (!Write())
            {
                res = false;
                Read();
            }

            OnPropertyChanged();

            // Dependent properties are read after every attempted change, whether the write
            // succeeded or not.
            foreach (IProperty p in dependentProperties)
            {
                (p as IRead)?.Read();
            }

            return res;
        }

        private bool AreEqual(object value1, object value2)
        {
            // The type must match ValueType exactly, so a double 1.0 compared with a float
            // property counts as different and is written.
            if (value1.GetType() != ValueType)
                return false;
            return Equals(Convert.ChangeType(value1, value1.GetType()), BValue.Value);
        }

        private int GetVersion()
        {
            // Once a positive version is parsed it is cached, and the reader is not called again.
            if (_version > 0)
                return _version;
            if (_versionReader != null)
            {
                var ver = _versionReader();
                if (ver != "?ERR" && ver != "N/A")
                {
                    int val;
                    if (int.TryParse(ver, out val))
                    {
                        // Short versions are scaled by ten, so "12" becomes 120, while "130" stays
                        // 130. Text that does not parse, or one of the two error markers, leaves
                        // the version at 0.
                        _version = val < 100 ? (val * 10) : val;
                    }
                }
            }

            return _version;
        }

        /// <summary>
        /// Try to define value type for Write operation
        /// </summary>
        /// <returns></returns>
        private System.Type GetValueType()
        {
            // Analog* Hr codes for Backnet STATUS_FLAGS  !!!
            if ((PropertyDefinition.BacnetObjectType == (uint)BacnetObjectTypes.OBJECT_ANALOG_INPUT ||
              PropertyDefinition.BacnetObjectType == (uint)BacnetObjectTypes.OBJECT_ANALOG_OUTPUT ||
              PropertyDefinition.BacnetObjectType == (uint)BacnetObjectTypes.OBJECT_ANALOG_VALUE)
              && PropertyDefinition.BacnetPropertyIdentifier == (uint)BacnetPropertyIds.PROP_PRESENT_VALUE
              && PropertyDefinition.BacnetApplicationTag == (uint)BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL)
            {
                return typeof(float);
            }
            // Bynary* Hr codes for Bacnet BINARY  !!!
            else if (PropertyDefinition.BacnetObjectType == (uint)BacnetObjectTypes.OBJECT_BINARY_VALUE
               && PropertyDefinition.BacnetPropertyIdentifier == (uint)BacnetPropertyIds.PROP_PRESENT_VALUE
               && PropertyDefinition.BacnetApplicationTag == (uint)BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
            {
                return typeof(uint);
            }
            else if (PropertyDefinition.BacnetPropertyIdentifier == (uint)BacnetPropertyIds.PROP_UNITS
              && PropertyDefinition.BacnetApplicationTag == (uint)BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
            {
                return typeof(uint);
            }
            // Holding* BIG Hr codes  !!!
            else if (PropertyDefinition.BacnetObjectType == (uint)BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE
              && PropertyDefinition.BacnetPropertyIdentifier == (uint)BacnetPropertyIds.PROP_PRESENT_VALUE
              && PropertyDefinition.BacnetApplicationTag == (uint)BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
            {
                return typeof(uint);
            }
            else if (PropertyDefinition.BacnetApplicationTag == (uint)BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING)
            {
                return typeof(string);
            }
            else if (PropertyDefinition.BacnetPropertyIdentifier == (uint)BacnetPropertyIds.PROP_COV_INCREMENT)
            {
                return typeof(float);
            }
            else if (PropertyDefinition.BacnetApplicationTag == (uint)BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID)
            {
                return typeof(BacnetObjectId);
            }
            else
            {
                // Falls back to the type of the stored value; with the constructor that takes a
                // device the initial value is null, so the type is null when no rule matches.
                if (BValue.Value != null)
                {
                    return BValue.Value.GetType();
                }

                return null;
            }
        }

        /// <summary>
        /// Get value id for known value description
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public int GetKnownValueId(string description)
        {
            // Returns -1 when no known values were added, even if the definition lists values. A
            // description that matches no entry, or an entry that is not an IntegerValue, also
            // gives -1, and SingleOrDefault throws when more than one entry matches.
            if (KnownValues.Count > 0)
            {
                var val = PropertyDefinition.Values.SingleOrDefault(i => i.Description == description) as IntegerValue;
                return val != null ? val.Value : -1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Get description for known value
        /// </summary>
        /// <param name="valueId"></param>
        /// <returns></returns>
        public string GetKnownDescription(int valueId)
        {
            if (KnownValues.Count > 0)
            {
                // Cast throws if any entry in the definition is not an IntegerValue, and
                // SingleOrDefault throws if two entries share the same number; no match gives
                // null.
                var val = PropertyDefinition.Values.Cast<IntegerValue>().SingleOrDefault(i => i.Value == valueId);
                return val != null ? val.Description : null;
            }
            else
            {
                return null;
            }
        }
    }
}
