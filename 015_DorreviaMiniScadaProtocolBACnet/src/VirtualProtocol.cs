using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.BACnet;
using System.IO.BACnet.Serialize;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    /// <summary>
    /// Virtual
    /// </summary>
    public partial class VirtualProtocol : IBACnetProtocol, IProtocolHelper
    {
        /// <summary>
        /// Simple random generator
        /// </summary>
        readonly Random rnd = new Random(7919);
        /// <summary>
        /// Description
        /// </summary>
        private const string _description = "BACnet virtual protocol driver";
        /// <summary>
        /// Version
        /// </summary>
        private Tuple<string, string, string, string, string> _version;
        /// <summary>
        /// Randomize time in miliseconds
        /// </summary>
        private int _randomizeTime = 0;
        /// <summary>
        /// Gate ID
        /// </summary>
        private int _gateId = 98;
        /// <summary>
        /// Device list
        /// </summary>
        private List<IBACnetDevice> _receivedDevices;
        /// <summary>
        /// Environment
        /// </summary>
        private Dictionary<int, Dictionary<int, ushort>> _environment;
        /// <summary>
        /// Device progress reporter
        /// </summary>
        private IProgress<IDevice> _sendDevice = null;
        /// <summary>
        /// List of value units
        /// </summary>
        private Dictionary<BacnetObjectId, BacnetUnitsId> _units = null;
        /// <summary>
        /// List of values
        /// </summary>
        private Dictionary<BacnetObjectId, VirtualValue> _values = null;
        /// <summary>
        /// Number of received devices
        /// </summary>
        private int received = 0;
        /// <summary>
        /// Time of the last received device
        /// </summary>
        private DateTime lastReceived = DateTime.Now;
        /// <summary>
        /// Here we implement updating local COV's
        /// </summary>
        public event COVEventEventHandler COVEvent;
        /// <summary>
        /// Notify property changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Gets whether the protocol is active or not
        /// </summary>
        public bool Active { get; private set; } = false;
        /// <summary>
        /// Full table with properties
        /// </summary>
        public PropertyDefinitions<PropertyDefinitionExt> AllProperties { get; } = null;
        /// <summary>
        /// Gets the protocol description, i.e. provides detailed information about Active State
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
        }
        /// <summary>
        /// Gets whether the last operation succeeded or not
        /// </summary>
        private bool _lastOperationStatus = false;
        /// <summary>
        /// Gets whether the last operation succeeded or not
        /// </summary>
        public bool LastOperationStatus
        {
            get
            {
                return _lastOperationStatus;
            }
            protected set
            {
                if (_lastOperationStatus != value)
                {
                    _lastOperationStatus = value;
                    // Raised only on an actual change. CallerMemberName supplies
                    // "LastOperationStatus".
                    NotifyPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Min address for scan
        /// </summary>
        public ushort MinAddress { get; set; }
        /// <summary>
        /// Max address for scan
        /// </summary>
        public ushort MaxAddress { get; set; }
        /// <summary>
        /// Handler for device refresh
        /// </summary>
        public EventHandler<DeviceRefreshEventArgs> OnDeviceRefresh { get; set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="maxMaster"></param>
        /// <param name="alarmRefresSleepMs"></param>
        /// <param name="propertyDefinitions"></param>
        public VirtualProtocol(int gateId, byte maxMaster, int randomizeTime, uint alarmRefresSleepMs, PropertyDefinitions<PropertyDefinitionExt> propertyDefinitions)
        {
            _environment = new Dictionary<int, Dictionary<int, ushort>>();
            _randomizeTime = randomizeTime;
            MinAddress = 0;
            // MaxAddress starts at maxMaster, so by default the scan covers 0 up to maxMaster.
            MaxAddress = maxMaster;
            AllProperties = propertyDefinitions;
            _gateId = gateId;

            // The gate ID picks the identity reported by ReadDeviceProperties: Item1 is the
            // firmware revision, Item2 the software version, Item3 the model name, Item4 the
            // object name prefix and Item5 the description. Gates other than 99, 100 and 101 get
            // the CO6 identity.
            if (_gateId == 99)
                _version = new Tuple<string, string, string, string, string>("FW 2.10", "SW 4.10", "Energy", "NovoCon-S-#", "Dorrevia NovoCon S actuator with BACnet MS/TP");
            else if (_gateId == 100)
                _version = new Tuple<string, string, string, string, string>("FW 2.10", "SW 1.0", "Medium", "NovoCon-M-#", "Dorrevia NovoCon M actuator with BACnet MS/TP");
            else if (_gateId == 101)
                _version = new Tuple<string, string, string, string, string>("FW 2.10", "SW 0.2", "Large", "NovoCon-L-#", "Dorrevia NovoCon L actuator with BACnet MS/TP");
            else
                _version = new Tuple<string, string, string, string, string>("FW 2.00", "SW 3.90", "CO6", "NovoCon-S-CO6-#", "Dorrevia NovoCon S actuator with BACnet MS/TP");

            // RandomValue dereferences _units and _values without a null check, so both must be
            // set here before any read reaches it.
            InitializeUnits();
            InitializeValues();
        }
        /// <summary>
        /// Open communicatio
        /// </summary>
        public void Open()
        {
            Active = true;
            // Active is set before InitializeVirtuals runs, and the caller is blocked until it
            // completes.
            Task.Run(() => InitializeVirtuals()).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Close communication
        /// </summary>
        public void Close()
        {
            // Active is cleared before DeinitializeVirtuals runs, and the caller is blocked until
            // it completes.
            Active = false;
            Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Enumerate the network and report found devices
        /// </summary>
        /// <param name="cancel">CancellationToken</param>
        /// <param name="progress">IProgress</param>
        /// <returns></returns>
        public IEnumerable<IDevice> Enumerate(CancellationToken cancel, IProgress<int> progress)
        {
            // Enumerate is an iterator, so nothing here runs until the caller starts iterating.
            // The whole scan then runs on the first MoveNext, and iterating the result again scans
            // again and replaces this list.
            _receivedDevices = new List<IBACnetDevice>();
            // The scan starts one below MinAddress, and RandomOnIam logs and skips that address as
            // out of range. Example: MinAddress 5 and MaxAddress 10 try 4 to 10, and 4 is skipped.
            ushort _min = (MinAddress > 0) ? (ushort)(MinAddress - 1) : MinAddress;
            // The loop bound is exclusive, so adding one makes MaxAddress itself scanned. At 254
            // or above the bound stays as is, and the last address tried is MaxAddress - 1.
            ushort _max = (MaxAddress < 254) ? (ushort)(MaxAddress + 1) : MaxAddress;

            // Blocking on Task.Run keeps the awaits off the caller's synchronization context, so
            // GetResult does not deadlock a UI thread that would otherwise have to run the
            // continuations.
            Task.Run(async () =>
            {
                // This loop does not look at the cancellation token. Cancellation only takes
                // effect between devices in the read loop below.
                for (ushort i = _min; i < _max; i++)
                {
                    await RandomOnIam(i);

                    if (progress != null) progress.Report(received);
                }
            }).GetAwaiter().GetResult();

            if (_receivedDevices != null && _receivedDevices.Count > 0)
            {
                foreach (IBACnetDevice device in _receivedDevices)
                {
                    // Devices already yielded stay with the caller. The rest are dropped without
                    // their properties being read.
                    if (cancel.IsCancellationRequested)
                    {
                        Logger.ToLog("Cancel request received.", System.Diagnostics.TraceEventType.Information);
                        break;
                    }

                    Task.Run(async () =>
                    {
                        // DeviceObject is filled before the device is yielded, so consumers see it
                        // populated.
                        device.DeviceObject = await ReadDeviceProperties(device.Address, device.DeviceId);
                    }).GetAwaiter().GetResult();

                    yield return device;
                }
            }
        }
        /// <summary>
        /// Set communication timeout
        /// </summary>
        /// <param name="readTimeout"></param>
        public void SetReadTimeout(int readTimeout)
        {
        }
        /// <summary>
        /// Reset communication timeout
        /// </summary>
        public void ResetReadTimeout()
        {
        }
        /// <summary>
        /// Start device refreshing
        /// </summary>
        public void StartRefreshingDevices()
        {
        }
        /// <summary>
        /// Stop device refreshing
        /// </summary>
        public void StopRefreshingDevices()
        {
        }
        /// <summary>
        /// Subscribe COV event
        /// </summary>
        /// <param name="adr">Device address</param>
        /// <param name="objectId">Object ID</param>
        /// <param name="lifetime">Subscription lifetime</param>
        public void SubscribeCOV(BacnetAddress adr, BacnetObjectId objectId, uint lifetime = 36000)
        {
        }
        /// <summary>
        /// Unsubscribe COV event
        /// </summary>
        /// <param name="adr">Device address</param>
        /// <param name="objectId">Object ID</param>
        public void UnSubscribeCOV(BacnetAddress adr, BacnetObjectId objectId)
        {
        }
        /// <summary>
        /// Disposing
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Read all properties
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="deviceId"></param>
        /// <param name="versionReader"></param>
        /// <param name="modelReader"></param>
        /// <returns></returns>
        public List<IProperty> ReadAllPropertiesForDevice(BacnetAddress adr, uint deviceId, Func<string> versionReader, Func<string> modelReader)
        {
            try
            {
                IList<BacnetValue> sourceProp = Task.Run(() => ReadObjectList(adr, deviceId)).GetAwaiter().GetResult();
                List<List<BacnetPropertyValue>> sourceFlat = BACnetDeviceHelper.JoinValues(sourceProp, AllProperties, versionReader, modelReader);
                IList<BacnetValueExt> resultPropertiesExt = Task.Run(() => ReadPropertiesForFlatValues(sourceFlat)).GetAwaiter().GetResult();
                List<BacnetValueExtFlattened> resultAllExt = resultPropertiesExt.SelectMany(aItem => aItem.Flatten()).ToList();

                Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

                return BACnetDeviceHelper.JoinProperties(resultAllExt, adr, deviceId, AllProperties, ReadPropertyForDevice, WritePropertyForDevice, versionReader, modelReader);
            }
            catch (Exception ex)
            {
                // Any failure in the read chain ends up here. Callers get null instead of an
                // exception and must check for it.
                Logger.ToLog(ex, "Exception in ReadAllPropertiesForDevice! Message: " + ex.Message, System.Diagnostics.TraceEventType.Error);
                return null;
            }
        }
        /// <summary>
        /// Read properties
        /// </summary>
        /// <param name="property"></param>
        public void ReadPropertyForDevice(BACnetProperty property)
        {
            try
            {
                if (property == null) return;

                List<BacnetValue> resultRandom = RandomValue(property);
                // Null here means either a property with no simulated value or a fixed value
                // already delivered. A valid property then keeps its current value, and
                // LastOperationStatus is left unchanged.
                if (property.IsValid == true && resultRandom == null) return;

                BacnetObjectId objectId = new BacnetObjectId(property.ObjectType, property.ObjectInstance);
                List<BacnetPropertyValue> source = new List<BacnetPropertyValue>() { new BacnetPropertyValue() { priority = 0, property = new BacnetPropertyReference((uint)property.PropertyIdentifier, 0), value = resultRandom } };

                Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

                LastOperationStatus = true;
                // The status is set before the value. If joining or SetValue throws, the catch
                // sets it back to false.
                property.SetValue(((BACnetProperty)BACnetDeviceHelper.JoinProperties(BACnetDeviceHelper.Flatten(source[0], property.ObjectInstance, property.ObjectType), property.BAddress, property.DeviceId, AllProperties)).Value);
            }
            catch (Exception ex)
            {
                LastOperationStatus = false;
                Logger.ToLog(ex, "Exception in ReadPropertyForDevice! Message: " + ex.Message, System.Diagnostics.TraceEventType.Error);
            }
        }
        /// <summary>
        /// Write properties
        /// </summary>
        /// <param name="property"></param>
        public bool WritePropertyForDevice(BACnetProperty property)
        {
            if (property == null) return false;

            // The written value is only echoed into the property and _values is not changed. A
            // random point therefore gets a fresh random value on its next read.
            property.SetValue(property.BValue.Value);
            Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

            LastOperationStatus = true;

            return true;
        }
        /// <summary>
        /// Read device properties
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public async Task<IList<BacnetPropertyValue>> ReadDeviceProperties(BacnetAddress adr, uint deviceId)
        {
            BacnetObjectId objectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId);
            IList<BacnetPropertyValue> result = new List<BacnetPropertyValue>();
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(objectId) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_TYPE, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)objectId.type) } });
            // The object name is the prefix plus the device ID padded to eight digits. Device
            // 10050 with prefix "NovoCon-S-#" gives "NovoCon-S-#00010050".
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_NAME, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item4 + deviceId.ToString("00000000"))) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_VENDOR_NAME, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)("Dorrevia A/S")) } });
            // Vendor identifier 190 matches the vendorId given to each device in RandomOnIam, so
            // keep the two equal.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_VENDOR_IDENTIFIER, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)190) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_MODEL_NAME, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item3)) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_FIRMWARE_REVISION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item1)) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item2)) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_PROTOCOL_VERSION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)1) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_SYSTEM_STATUS, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)0) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)0) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_APDU_TIMEOUT, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)10000) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_NUMBER_OF_APDU_RETRIES, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)5) } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_LOCATION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)"Some office...") } });
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_DESCRIPTION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item5)) } });

            LastOperationStatus = true;

            // Simulated latency of 100 to 299 ms, because the upper bound of Random.Next is
            // exclusive. It comes after LastOperationStatus is set, so the status changes before
            // the delay.
            await Task.Delay(rnd.Next(100, 300));

            return result;
        }
        /// <summary>
        /// Change serial
        /// </summary>
        /// <param name="adr"></param>
        /// <param name="oldserial"></param>
        /// <param name="newserial"></param>
        /// <returns></returns>
        public uint ChangeSerial(BacnetAddress adr, uint oldserial, uint newserial)
        {
            // Any oldserial is accepted, and newserial is returned as the resulting serial.
            Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

            return newserial;
        }
        /// <summary>
        /// Property changed notifier
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #region Random on Iam
        /// <summary>
        /// Random onIam packet
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private async Task RandomOnIam(ushort address)
        {
            // Address 0 and anything from 255 up are reported as 254. The range check below drops
            // 254 unless MaxAddress is at least 254. Device IDs follow the address: address 5
            // gives 10050, address 254 gives 12540.
            ushort _address = (address > 0 && address < 255) ? (ushort)address : (ushort)254;
            BacnetAddress adr = new BacnetAddress(BacnetAddressTypes.MSTP, 0, new byte[] { (byte)(_address) });
            uint deviceId = 10_000 + (uint)_address * 10;
            ushort vendorId = 190;

            // Simulated reply delay of 20 to 49 ms. It comes before the range check, so skipped
            // addresses still cost time.
            await Task.Delay(rnd.Next(20, 50));

            // Both ends of the range are inclusive. A skipped address is not counted in received
            // and produces no device.
            if (adr.adr[0] < MinAddress || adr.adr[0] > MaxAddress)
            {
                Logger.ToLog(String.Format("Skipping device {0} - {1}!", deviceId, adr.adr[0]), System.Diagnostics.TraceEventType.Information);
                return;
            }

            lastReceived = DateTime.Now;
            // Enumerate does not reset this counter, so the progress it reports keeps growing
            // across scans on the same instance.
            received++;
            Logger.ToLog(String.Format("Adding device {0} - {1}!", deviceId, adr.adr[0]), System.Diagnostics.TraceEventType.Information);

            BACnetDevice newDevice = new BACnetDevice(adr, deviceId, 206, BacnetSegmentations.SEGMENTATION_BOTH, vendorId, this);
            _receivedDevices.Add(newDevice);

            if (_sendDevice != null)
                _sendDevice.Report(newDevice);

            // A further 20 to 99 ms after a device is added.
            await Task.Delay(rnd.Next(20, 100));
        }
        #endregion
        #region Random BACnetPropertyValue
        /// <summary>
        /// Random value
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        private List<BacnetValue> RandomValue(BACnetProperty property)
        {
            if (property == null) return null;

            if (property.PropertyIdentifier == BacnetPropertyIds.PROP_PRESENT_VALUE)
                return RandomValue(new BacnetObjectId(property.ObjectType, property.ObjectInstance), property.IsValid);
            else if (property.PropertyIdentifier == BacnetPropertyIds.PROP_UNITS)
            {
                // Objects without a configured unit report enumerated unit 0 instead of failing.
                if (_units.ContainsKey(new BacnetObjectId(property.ObjectType, property.ObjectInstance)))
                    return new List<BacnetValue>() { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, _units[new BacnetObjectId(property.ObjectType, property.ObjectInstance)]) };
                else
                    return new List<BacnetValue>() { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) };
            }

            // Only present value and units are simulated. Every other property yields null.
            return null;
        }

        /// <summary>
        /// Random value for given value
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="initialized"></param>
        /// <returns></returns>
        private List<BacnetValue> RandomValue(BacnetObjectId obj, bool initialized)
        {
            // Objects missing from _values yield null, so they get no simulated present value.
            if (_values.ContainsKey(obj) == false)
                return null;
            else if (_values[obj].IsRandom() == true)
            {
                // Uniform in [Minimum, Maximum). Example: Minimum 0, Maximum 100 and NextDouble
                // 0.25 give 25.
                double doubleRandom = (rnd.NextDouble() * (_values[obj].Maximum.Value - _values[obj].Minimum.Value)) + _values[obj].Minimum.Value;

                if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
                {
                    // Convert rounds to the nearest integer with halves to even, so 2.5 gives 2
                    // and 3.5 gives 4. The result can therefore equal Maximum. A result below zero
                    // or above the type's range throws OverflowException, which
                    // ReadPropertyForDevice logs as a failed read.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt16(doubleRandom)) };
                }
                else if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
                {
                    // Same rounding and overflow rules as the enumerated case, with the UInt32
                    // range.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt32(doubleRandom)) };
                }
                else
                {
                    // Any other tag is sent as a single-precision REAL.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToSingle(doubleRandom)) };
                }
            }
            else
            {
                // A fixed value is delivered only while the property is not yet valid. Once it is
                // valid this returns null, and ReadPropertyForDevice leaves the stored value
                // alone.
                if (initialized == true)
                    return null;

                if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
                {
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt16(_values[obj].Value)) };
                }
                else if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
                {
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt32(_values[obj].Value)) };
                }
                else
                {
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, (_values[obj].Value)) };
                }
            }
        }
        /// <summary>
        /// Return random units for value
        /// </summary>
        /// <param name="unitid"></param>
        /// <returns></returns>
        private List<BacnetValue> RandomUnit(BacnetUnitsId unitid)
        {
            // The given unit is wrapped as an enumerated value, with nothing randomised.
            return new List<BacnetValue>() { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, unitid) };
        }
        #endregion
    }
}
