/*
 * Represents one BACnet device found on the bus. It caches the device object's property values to
 * answer Name, Location, Model and Version, and builds a list of BACnetProperty objects from the
 * protocol helper's definitions that match the device's model and version. Assigning DeviceObject
 * while the device is uninitialized fills that list and subscribes to change-of-value
 * notifications for analog value 27, whose value drives the alarm state. Refresh does different
 * work over successive calls: it fetches the device object, then reads every property once, then
 * reads only volatile ones. Typed GetProperty and SetProperty map an enum value to a property
 * address through the same definitions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.BACnet;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    /// <summary>
    /// Properties stays null until FillProperties runs, and FillProperties only runs when
    /// DeviceObject is assigned or a warm reset succeeds, and only for vendor id 190.
    /// </summary>
    public class BACnetDevice : IBACnetDevice
    {
        /// <summary>
        /// Holds the property values read from the device object. It is null until DeviceObject is
        /// assigned or the Name or Location setter creates an empty list, and the Name, Location,
        /// Model and Version getters all read from it.
        /// </summary>
        private IList<BacnetPropertyValue> _deviceObject = null;
        public int Id { get; } = 0;
        /// <summary>
        /// Supplies the property definitions, the reads, the COV subscription and the shared
        /// COVEvent this device listens to.
        /// </summary>
        private IProtocolHelper _protocolHelper = null;

        public BACnetDevice(BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId, IProtocolHelper protocolHelper)
        {
            this.Address = adr;
            this.DeviceId = deviceId;
            this.MaxAPDU = maxAPDU;
            this.Segmentation = segmentation;
            this.VendorId = vendorId;
            // Id is the first byte of the address's adr array, so devices whose addresses share
            // that byte get the same Id and match in Compare and in the COV filter.
            this.Id = adr.adr[0];
            _protocolHelper = protocolHelper;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region IBACnetDevice implementation
        /// <summary>
        /// Properties is set only by FillProperties, RefreshAllProperties or the public setter, so
        /// a device whose vendor id is not 190 stays uninitialized after DeviceObject is assigned.
        /// </summary>
        public bool IsInitialized => (this.Id > 0 && this.DeviceId > 0 && this.Properties != null);

        public string Name
        {
            get
            {
                // Returns an empty string without a device object; otherwise Single needs exactly
                // one object-name entry, and value[0] is cast to string.
                if (_deviceObject==null)
                    return "";
                return (string)_deviceObject.Where(
                            c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_OBJECT_NAME)
                        .Single().value[0].Value;
            }
            set
            {
                if (_deviceObject == null)
                    _deviceObject = new List<BacnetPropertyValue>();

                if (_deviceObject.Where(
                            c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_OBJECT_NAME).Any())
                {
                    BacnetPropertyValue properyValue = _deviceObject.Where(
                            c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_OBJECT_NAME).Single();
                    properyValue.value = new BacnetValue[] { new BacnetValue(value) };
                }
                else
                {
                    // A new entry uses array index uint.MaxValue and holds the single value given.
                    _deviceObject.Add(new BacnetPropertyValue()
                    {
                        property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_NAME, uint.MaxValue), value = new BacnetValue[] { new BacnetValue(value) }
                    });
                }
            }
        }

        public string Location
        {
            get
            {
                // Unlike Name, this returns "N/A" without a device object; a missing location
                // entry makes Single throw out of the getter.
                if (_deviceObject == null)
                    return "N/A";
                return (string)_deviceObject.Where(
                            c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_LOCATION)
                        .Single().value[0].Value;
            }
            set
            {
                if (_deviceObject == null)
                    _deviceObject = new List<BacnetPropertyValue>();

                if (_deviceObject.Where(
                            c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_LOCATION).Any())
                {
                    BacnetPropertyValue properyValue = _deviceObject.Where(
                            c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_LOCATION).Single();
                    properyValue.value = new BacnetValue[] { new BacnetValue(value) };
                }
                else
                {
                    _deviceObject.Add(new BacnetPropertyValue()
                    {
                        property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_LOCATION, uint.MaxValue), value = new BacnetValue[] { new BacnetValue(value) }
                    });
                }
            }
        }

        /// <summary>
        /// Serial is DeviceId in decimal text, so Compare and SetProperty's device id change both
        /// depend on it.
        /// </summary>
        public string Serial => this.DeviceId.ToString();

        public string Version
        {
            get
            {
                if (_deviceObject == null)
                    return "N/A";
                try
                {
                    // Before initialization the application software version from the device
                    // object is used. That is the value FillProperties receives when DeviceObject
                    // is assigned, while WarmReset gets the firmware value, e.g. "SW 1.23" becomes
                    // "1.23".
                    if (IsInitialized)
                    {
                        return this.GetProperty<string>(NovoConProperty.NC_FIRMWARE0).Replace("SW", "").Trim();
                    }
                    else
                        return (string)_deviceObject.Where(
                                c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION)
                            .Single().value[0].Value;
                }
                catch
                {
                    // Any failure, including a missing or duplicate entry, gives "?ERR" rather
                    // than an exception.
                    return "?ERR";
                }
            }
        }

        /// <summary>
        /// "N/A" covers both a null and an empty device object; a non-empty one without a
        /// model-name entry throws from Single.
        /// </summary>
        public string Model => (_deviceObject==null || _deviceObject.Count==0)? "N/A" :
                (string)_deviceObject.Where(
                        c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_MODEL_NAME)
                    .Single().value[0].Value;

        public bool HasAlarm
        {
            get
            {
                // HasAlarm is false until the helper reports the property list as initialized, and
                // only then is the alarm state consulted.
                if (!BACnetDeviceHelper.ArePropertiesInitialized(this.Properties))
                    return false;
                return BACnetDeviceHelper.AnyAlarms(this.Properties);
            }
        }

        public List<IProperty> Properties { get; set; }
        public BacnetAddress Address { get; private set; }
        public uint DeviceId { get; private set; }
        public uint MaxAPDU { get; private set; }
        public BacnetSegmentations Segmentation { get; private set; }
        public ushort VendorId { get; private set; }

        /// <summary>
        /// Guards Refresh against re-entry; every exit path of Refresh resets it.
        /// </summary>
        public bool IsRefreshing { get; set; }
        /// <summary>
        /// Set by the first Refresh on an initialized device and cleared by a successful WarmReset,
        /// so exactly one pass after each of those reads all properties.
        /// </summary>
        public bool AllPropertiesRead { get; set; }

        public IList<BacnetPropertyValue> DeviceObject
        {
            get
            {
                return this._deviceObject;
            }
            set
            {
                // Assigning only replaces the cache once the device is initialized. Before that,
                // FillProperties and SubscribeCOV run with Version and Model taken from the new
                // value, and SubscribeCOV runs even when FillProperties returns early because of
                // the vendor id.
                this._deviceObject = value;
                if (!IsInitialized)
                {
                    FillProperties(this.Version, this.Model);
                    SubscribeCOV(this.Version, this.Model);
                }
            }
        }
        public bool IsModbus
        {
            get { return false; }
        }

        /// <summary>
        /// The protocol the device reads and writes its properties through.
        /// </summary>
        internal IProtocolHelper ProtocolHelper => _protocolHelper;

        #endregion IBACnetDevice implementation


        #region IDevice implementation

        /// <summary>
        /// Trace for a fresh device: the first call fetches the device object, whose setter fills
        /// Properties, and returns without reading. The second call reads every property and sets
        /// AllPropertiesRead. Later calls read only properties marked Volatile. An uninitialized
        /// device that already has Properties, e.g. with DeviceId 0, reads all of them on every
        /// call.
        /// </summary>
        public void Refresh()
        {

            if (IsRefreshing)
                return;
            IsRefreshing = true;
            IEnumerable<IProperty> propertiesToRead = null;
            if (!IsInitialized)
            {
                if (this._protocolHelper != null)
                {
                    if (this.Properties != null)
                    {
                        propertiesToRead = Properties;
                    }
                    else
                    {
                        if (this.DeviceObject == null)
                        {
                            try
                            {
                                // The async read is run on the thread pool and blocked on. The
                                // exception is rethrown after IsRefreshing is reset, so a failed
                                // fetch does not block later calls.
                                this.DeviceObject = Task.Run(async () => await _protocolHelper.ReadDeviceProperties(this.Address, this.DeviceId)).GetAwaiter().GetResult();
                            }
                            catch
                            {
                                IsRefreshing = false;
                                throw;
                            }
                        }
                    }
                }
            }
            else
            {
                //reading of all properties is executed once with the first read
                if (AllPropertiesRead)
                {
                    propertiesToRead = this.Properties.Where(x => x.Volatile);
                }
                else
                {
                    propertiesToRead = this.Properties;
                    AllPropertiesRead = true;
                }
            }
            // Nothing was selected for reading, as on the call that fetched the device object, so
            // the flag is reset here.
            if (propertiesToRead==null)
            {
                IsRefreshing = false;
                return;
            }
            foreach (var prop in propertiesToRead)
            {
                BACnetProperty prop2 = prop as BACnetProperty;

                // Device object might be used to get "Object Identifier" of a device - now it is not needed
                if (prop2.ObjectInstance == 0 && prop2.ObjectType == BacnetObjectTypes.OBJECT_DEVICE)
                    continue;

                try
                {
                    IRead propx = prop as IRead;
                    if (propx != null)
                    {
                        ( prop as IRead).Read();
                    }
                }
                catch (Exception ex)
                {
                    // A failing read is logged and the pass goes on with the remaining properties.
                    Logger.ToLog(ex, string.Format("Exception in Refresh! Message: {0}", ex.Message),
                        TraceEventType.Error);
                    continue;
                }
            }
            // The HasAlarm notification is raised after every completed pass, whether or not any
            // alarm changed.
            OnPropertyChanged(this, new PropertyChangedEventArgs("HasAlarm"));
            IsRefreshing = false;
        }

        /// <summary>
        /// Reads the alarm inputs again and tells listeners; returns whether any alarm is on. A
        /// device whose properties are not read yet has no alarms to refresh.
        /// </summary>
        public bool RefreshAlarms()
        {
            if (!BACnetDeviceHelper.ArePropertiesInitialized(this.Properties))
                return false;
            // Only properties whose Selector is "AlarmInput" are read again. ToList is needed
            // because ForEach is a List method.
            this.Properties
                .Cast<BACnetProperty>()
                .Where(c => c.Selector == "AlarmInput")
                .ToList()
                .ForEach(c => c.Read());
            OnPropertyChanged(this, new PropertyChangedEventArgs("HasAlarm"));
            return HasAlarm;
        }

        /// <summary>
        /// The same device: same bus address and serial.
        /// </summary>
        public bool Compare(IDevice other)
        {
            return other != null && other.Id == this.Id && other.Serial == this.Serial;
        }

        public void RefreshAllProperties()
        {
            if (this._protocolHelper != null)
            {
                // Replaces the whole property list with the helper's result and passes getVersion
                // and getModel as callbacks rather than their current values. AllPropertiesRead is
                // left as it was.
                this.Properties = this._protocolHelper.ReadAllPropertiesForDevice(this.Address, this.DeviceId, this.getVersion, this.getModel);
                // ...and then update alarms (again)
                OnPropertyChanged(this, new PropertyChangedEventArgs("HasAlarm"));
            }
        }

        public void RefreshFirmwareVersion()
        {
            try
            {
                if (!IsInitialized)
                    return;
                // The properties at addresses 33034 and 33035 must each exist exactly once, or
                // Single throws and the exception is logged below.
                var local = Properties.Single(i => i.Address == 33034);
                var remote = Properties.Single(i => i.Address == 33035);
                var value = Task.Run(async () => await _protocolHelper.ReadVersions(this.Address, this.DeviceId)).GetAwaiter().GetResult();
                if (value != null)
                {
                    var firmRevision = value.Single(c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_FIRMWARE_REVISION);
                    // The firmware revision goes into the 33035 property and the application
                    // software version into the 33034 property, and listeners are then told
                    // Version changed.
                    remote.SetValue(firmRevision.value[0].Value as string);

                    var protRevision = value.Single(c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION);
                    local.SetValue(protRevision.value[0].Value as string);
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Version"));
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, string.Format("Exception in RefreshFirmwareVersion! Message: {0}", ex.Message),
                    TraceEventType.Error);
            }
        }

        public void RefreshProperty(string name)
        {
            try
            {
                if (!IsInitialized)
                    return;
                // Matches by Name. An unknown name reads nothing, a duplicate name throws and is
                // logged, and no change event is raised in either case.
                var prop = Properties.SingleOrDefault(i => i.Name == name);
                if (prop != null && prop is IRead)
                    (prop as IRead).Read();

            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, string.Format("Exception in RefreshProperty! Message: {0}", ex.Message),
                    TraceEventType.Error);
            }
        }

        public void RefreshProperty(Dorrevia.MiniScada.Interface.NovoConProperty property, bool noEvent = false)
        {
            try
            {
                if (!IsInitialized)
                    return;
                // Resolves the enum value to a property through its definition address. The change
                // event is named after the enum value's text and is suppressed when noEvent is
                // true.
                var prop = GetPropertyFromNc(property, this.Model);
                if (prop != null && prop is IRead)
                {
                    (prop as IRead).Read();
                        if (!noEvent)
                            this.OnPropertyChanged(this, new PropertyChangedEventArgs(property.ToString()));
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
            }
        }

        public string GetVersion()
        {
            // Removes "SW" and every dot, so "SW 1.23" gives "123"; "N/A" and "?ERR" pass through
            // unchanged.
            return this.Version.Replace("SW", "").Replace(".", "").Trim();
        }

        /// <summary>
        /// getVersion and getModel exist so they can be passed as delegates to
        /// ReadAllPropertiesForDevice.
        /// </summary>
        private string getVersion()
        {
            return Version;
        }

        private string getModel()
        {
            return Model;
        }

        // will return null only if not initialized
        public Dictionary<string, bool> GetAlarms()
        {
            if (!BACnetDeviceHelper.ArePropertiesInitialized(this.Properties))
                return null;

            // Only valid AlarmInput properties are included, keyed by Name, and ToDictionary
            // throws on duplicate names.
            var result = this.Properties
                .Cast<BACnetProperty>()
                .Where(c => c.IsValid && c.Selector == "AlarmInput")
                .ToDictionary(k => k.Name, v => BACnetDeviceHelper.GetAlarmValueBool(v));
            return result;
        }

        #endregion IDevice implementation

        #region protected and private events

        protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change is logged at verbose level before subscribers are invoked with the
            // sender passed through.
            Logger.ToLog(string.Format("Property change: {0} (device)", e.PropertyName), this,
                TraceEventType.Verbose);
            PropertyChanged?.Invoke(sender, e);
        }

        protected void OnCOVEvent(object sender, COVEventArgs e)
        {
            // The helper's COVEvent is shared by every device subscribed through it, so
            // notifications whose first address byte differs from this device's are ignored.
            if (e.Address.adr[0] != this.Address.adr[0])
                return;
            try
            {
                // Only the present value of analog value instance 27 is processed. It is converted
                // to int and handed to SetAlarms; any failure is logged.
                if (e.ObjectId.type == BacnetObjectTypes.OBJECT_ANALOG_VALUE && e.ObjectId.instance == 27
                    && e.Value.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_PRESENT_VALUE)
                {
                    System.Console.WriteLine("COV ALARM!!! ... PropId: '" + ((BacnetPropertyIds)e.Value.property.propertyIdentifier).ToString() + "' Value: '" + e.Value.value[0].ToString() + "'");
                    SetAlarms(Convert.ToInt32(e.Value.value[0].Value));
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, string.Format("Exception in OnCOVEvent! Message: {0}", ex.Message),
                    TraceEventType.Error);
            }

        }

        private void FillProperties(string version, string model)
        {
            // Only vendor id 190 passes, and otherwise Properties keeps its current value.
            if (!this.CanFillProperties(version, this.VendorId))
                return;
            // Properties is assigned before the try block, so a failure part way still leaves a
            // non-null list and IsInitialized can become true with only some properties set up.
            this.Properties = new List<IProperty>();
            try
            {
                // Order matters: properties are created first, then device-object values,
                // dependencies and well-known values are attached to them, and alarm inputs are
                // read last.
                this.Properties.AddRange(this.LoadData(version, model));
                var deviceObjectDefinitions = this._protocolHelper.AllProperties.Properties.Where(x =>
                    model.AreModelsRelated(x.Model) && version.IsVersionBetween(x.MinVersion, x.MaxVersion) &&
                    x.BacnetObjectType == (uint)BacnetObjectTypes.OBJECT_DEVICE);
                foreach (var known in deviceObjectDefinitions)
                {
                    IProperty prop = this.Properties.Where(c => ((IValue)c).Address == known.Address).FirstOrDefault();
                    // Definitions for the device object type take their starting value from the
                    // device object entry with the same property identifier, so these properties
                    // have a value before any bus read.
                    if (this.DeviceObject.Where(c => c.property.propertyIdentifier == known.BacnetPropertyIdentifier)
                        .Any())
                        (prop as IValue).SetValue(
                                this.DeviceObject.Where(
                                    c => c.property.propertyIdentifier == known.BacnetPropertyIdentifier).FirstOrDefault()
                                    .value[0].Value);
                }

                // Definitions with an Affects list are looked up by Name. Each affected address
                // found becomes a dependency of that property, and missing ones are logged and
                // skipped.
                var dependent =
                    this._protocolHelper.AllProperties.Properties.Where(
                        x => (model.AreModelsRelated(x.Model) && version.IsVersionBetween(x.MinVersion, x.MaxVersion) && x.Affects != null));
                foreach (var prop in dependent)
                {
                    IProperty property = this.Properties.Where(c => c.Name == prop.Name).FirstOrDefault();
                    if (property == null)
                    {
                        Logger.ToLog(
                            $"Error in configuration - property {prop.Address:X4} not found.",
                            TraceEventType.Error);
                        continue;
                    }
                    foreach (var slaveDef in prop.Affects)
                    {
                        IProperty slave = this.Properties.FirstOrDefault(x => x.Address == slaveDef.Address);
                        if (slave == null)
                        {
                            Logger.ToLog(
                                $"Error in configuration - dependent property {prop.Address:X4} of {slaveDef.Address:X4} not found.",
                                TraceEventType.Error);
                            continue;
                        }
                        property.AddDependency(slave);
                    }
                }

                // Definitions with a Values list attach those entries to the property with the
                // same address; GetProperty and SetProperty later translate units through them.
                var wellKnown =
                    this._protocolHelper.AllProperties.Properties.Where(
                        x => model.AreModelsRelated(x.Model) && version.IsVersionBetween(x.MinVersion, x.MaxVersion) && x.Values != null);
                foreach (var known in wellKnown)
                {
                    IProperty prop = this.Properties.Where(c => ((IValue)c).Address == known.Address).FirstOrDefault();
                    if (prop == null)
                    {
                        Logger.ToLog(
                            $"Error in configuration - property {known.Address:X4} not found.",
                            TraceEventType.Error);
                        continue;
                    }
                    foreach (var val in known.Values)
                    {
                        prop.AddWellKnownValue(val);
                    }
                }

                // Each property now initialized
                this.Properties
                    .Cast<BACnetProperty>()
                    .Where(c => !c.IsValid && c.Selector == "AlarmInput")
                    .ToList()
                    .ForEach(c => c.Read()); // Read from controller...
            }
            catch (Exception ex)
            {
                Logger.ToLog("Exception in FillProperties! Message: " + ex.Message, TraceEventType.Error);
            }
        }

        private void SubscribeCOV(string version, string model)
        {
            // Devices whose model and version the helper's extension reports as hybrid get no
            // subscription. For the rest, analog value 27 is subscribed with 36000 as the lifetime
            // argument, and the handler is added on each call.
            if (!model.IsModeTypeHybrid(version))
            {
                this._protocolHelper.SubscribeCOV(this.Address, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), 36000);
                this._protocolHelper.COVEvent += OnCOVEvent;
            }
        }

        private void UnSubscribeCOV(string version, string model)
        {
            if (!model.IsModeTypeHybrid(version))
            {
                // The handler is removed before the unsubscribe request, so no notification
                // reaches a half-torn-down device.
                this._protocolHelper.COVEvent -= OnCOVEvent;
                this._protocolHelper.UnSubscribeCOV(this.Address, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27));
            }
        }

        /// <summary>
        /// Example: a COV value of 4 while the helper already reports 4 changes nothing and raises
        /// no event, while 5 writes the new alarm word into the properties and raises HasAlarm.
        /// </summary>
        private void SetAlarms(int alarms)
        {
            if (!BACnetDeviceHelper.ArePropertiesInitialized(this.Properties))
                return;
            // if there are no changes, no "redraw" is needed
            if (BACnetDeviceHelper.GetAlarms(this.Properties) == alarms)
                return;
            BACnetDeviceHelper.SetAlarms(this.Properties, alarms);
            OnPropertyChanged(this, new PropertyChangedEventArgs("HasAlarm"));
        }
        #endregion protected and private events

        private IEnumerable<IProperty> LoadData(string version, string model)
        {
            // ToList takes the matching definitions before iteration; the iterator is consumed at
            // once by AddRange in FillProperties, and every property created gets this device as
            // its owner.
            var propDefinitions = this._protocolHelper.AllProperties.Properties.Where(x => model.AreModelsRelated(x.Model) && version.IsVersionBetween(x.MinVersion, x.MaxVersion)).ToList();
            foreach (var p in propDefinitions)
            {
                var bp = new BACnetProperty(p, this);
                yield return bp;
            }
        }

        public T GetProperty<T>(NovoConProperty property, bool read = false)
        {

            object result = default(T);
            try
            {
                // The device id is answered from DeviceId without any property lookup; a T other
                // than int fails the cast, which is logged, and default(T) is returned.
                if (property == NovoConProperty.NC_DEVICEID)
                    return (T)(object)Convert.ToInt32(this.DeviceId);

                if (!(this.GetPropertyFromNc(property, this.Model) is BACnetProperty bprop))
                    return (T)result;

                // Location and object name are returned from the cached value without a read, even
                // when read is true.
                if (bprop.PropertyIdentifier == BacnetPropertyIds.PROP_LOCATION || bprop.PropertyIdentifier == BacnetPropertyIds.PROP_OBJECT_NAME)
                {
                    result = (string)bprop.Value;
                    return (T)result;
                }
                if (read)
                    bprop.Read();
                if (bprop.Value != null)
                {
                    // The conversion is chosen by T. A unit goes through the property's known
                    // description and the unit string table, int and control signal types use
                    // Convert.ToInt32, and double, string and bool use their Convert or ToString
                    // methods. Any other T, or a null value, yields default(T), e.g. a stored 3
                    // read as bool gives true.
                    if (typeof(T) == typeof(NovoConUnit))
                    {
                        var units = bprop.GetKnownDescription(Convert.ToInt32(bprop.Value));
                        if (units != null && NovoConConstants.NovoConUnitStringKeys.ContainsKey(units))
                            result = NovoConConstants.NovoConUnitStringKeys[units];
                        else
                            result = default(T);
                    }
                    else if (typeof(T) == typeof(int) || typeof(T) == typeof(NovoConControlSignalType))
                        result = Convert.ToInt32(bprop.Value);
                    else if (typeof(T) == typeof(double))
                        result = Convert.ToDouble(bprop.Value);
                    else if (typeof(T) == typeof(string))
                        result = bprop.Value.ToString();
                    else if (typeof(T) == typeof(bool))
                        result = Convert.ToBoolean(bprop.Value);
                }
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
            }
            return (T)result;
        }

        public bool SetProperty<T>(NovoConProperty property, T value)
        {
            bool result = false;
            try
            {
                if (property == NovoConProperty.NC_DEVICEID)
                {
                    // A device id change counts as done only when the helper returns a nonzero id
                    // different from the current one. DeviceId, and with it Serial, is then
                    // updated.
                    uint newid = this._protocolHelper.ChangeSerial(this.Address, this.DeviceId, Convert.ToUInt32(value));
                    if (newid > 0 && newid != this.DeviceId)
                    {
                        this.DeviceId = newid;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (!(this.GetPropertyFromNc(property, this.Model) is BACnetProperty bprop))
                    return result;
                // A property without a ValueType is never written and false is returned.
                if (bprop.ValueType == null)
                    return result;
                // A unit is written as the property's known value id for the unit's string. A
                // control signal type is written as its int, null is passed through, and anything
                // else is converted to ValueType first, e.g. 21 becomes 21.0 for a double
                // property.
                if (value is NovoConUnit)
                    result = bprop.WriteSingle(bprop.GetKnownValueId(NovoConConstants.NovoConUnitStringValues[(NovoConUnit)((object)value)]));
                else if (typeof(T) == typeof(NovoConControlSignalType))
                    result = bprop.WriteSingle(Convert.ToInt32(value));
                else if (value == null)
                    result = bprop.WriteSingle(value);
                else
                    result = bprop.WriteSingle(Convert.ChangeType(value, bprop.ValueType));
            }
            catch (Exception e)
            {
                Logger.ToLog(e);
                result = false;
            }
            return result;
        }

        public string GetAddressDescription(NovoConProperty property)
        {
            var property_from_nc = GetPropertyFromNc(property, this.Model);
            if(property_from_nc == null)
            {
                // "not exists" is returned whenever the enum value cannot be resolved to a
                // property, including when Properties is null.
                return "not exists";
            }
            else
            {
                return property_from_nc.AddressToString();
            }
        }

        private bool CanFillProperties(string version, ushort vendorId)
        {
            return (vendorId == 190);
        }

        public bool WarmReset(IProtocol protocol)
        {
            var bprotocol = protocol as IBACnetProtocol;
            bool result = bprotocol.ReinitializeRequest(this.Address, BacnetReinitializedStates.REINIT_WARMSTART, "");
            // The result is that of the reinitialize request, and on failure nothing local
            // changes.
            if (result)
            {
                // On success the property list is rebuilt from scratch. Version now comes from the
                // firmware property instead of the device object, and AllPropertiesRead is cleared,
                // so the next Refresh reads all properties.
                FillProperties(this.Version, this.Model);
                AllPropertiesRead = false;
                SubscribeCOV(this.Version, this.Model);
            }
            return result;
        }

        public bool ColdReset(IProtocol protocol)
        {
            var bprotocol = protocol as IBACnetProtocol;
            // Unlike WarmReset, the local property list, the read flag and the COV subscription
            // are left as they are.
            return (bprotocol.ReinitializeRequest(this.Address, BacnetReinitializedStates.REINIT_COLDSTART, ""));
        }


        public bool Relinqish()
        {
            // Resolves the manual input control property and writes null to it through WriteNull,
            // returning that write's result.
            var bprop = this.GetPropertyFromNc(NovoConProperty.NC_OUTPUT_MANUAL_INP_CTRL, this.Model) as BACnetProperty;
            return bprop.WriteNull();
        }
        #region Protected and private methods

        public IProperty GetPropertyFromNc(NovoConProperty property, string model)
        {
            IProperty result = null;
            try
            {
                // The address lookup runs inside the predicate, once per property. A missing
                // definition gives -1, and duplicates or a null Properties raise an exception that
                // is logged and turned into null.
                result = this.Properties.SingleOrDefault(i => ((IValue)i).Address == this.GetPropertyAddress(property, model));
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex);
                result = null;
            }
            return result;
        }

        private int GetPropertyAddress(NovoConProperty property, string model)
        {
            // Takes the first definition whose model is related and whose NcName equals the enum
            // name after renaming. Unlike FillProperties, no version range is applied here.
            var definition = this._protocolHelper.AllProperties.Properties.Where(
                        prop => model.AreModelsRelated(prop.Model) && prop.NcName ==
                            this.RepairProperyName(property.ToString())).FirstOrDefault();
            return (definition == null) ? -1 : definition.Address;
        }

        private string RepairProperyName(string name)
        {
            // This enum name is stored under a different name in the definitions, so it is renamed
            // before the lookup.
            if (name == "AppCommandAndStatus")
                return "CO6CommandAndStatus";
            else
                return name;
        }
        #endregion Protected and private methods

        #region IDisposable Support
        /// <summary>
        /// Keeps cleanup to a single run however often Dispose is called.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        ~BACnetDevice()
        {
            // The finalizer passes false, so the COV unsubscribe and cache clearing happen only
            // through an explicit Dispose.
            this.Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribes using the current Version and Model, so the hybrid check
                    // repeats the subscription-time decision only if those values still resolve
                    // the same way.
                    this.UnSubscribeCOV(this.Version, this.Model);
                    if (this._deviceObject != null)
                    {
                        _deviceObject.Clear();
                    }
                }

                disposedValue = true;
            }
        }

        // Code added to correctly implement the disposable pattern.

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable Support
    }
}
