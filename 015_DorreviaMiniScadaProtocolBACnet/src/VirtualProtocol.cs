/*
 * Simulates a BACnet MS/TP network in memory instead of talking to a bus. It fabricates device
 * announcements, device-object properties, object lists and present values, and adds awaited
 * delays so callers see bus-like timing. The gate ID given to the constructor selects one of four
 * fixed sets of version strings, object lists, unit tables and value tables, and any unmatched ID
 * falls to the last set. Discovery through Enumerate or SearchDevices calls RandomOnIam for each
 * address, which appends devices to _receivedDevices, and then fills each device's DeviceObject
 * through ReadDeviceProperties. ReadAllPropertiesForDevice builds the object list, attaches
 * present values and units, and hands the result to BACnetDeviceHelper with ReadPropertyForDevice
 * and WritePropertyForDevice as callbacks for later single-property access. One seeded Random
 * instance drives every random delay and ranged value, and VirtualValue holds either a fixed value
 * or a minimum and maximum for each simulated object.
 */
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Force.DeepCloner;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.BACnet;
using System.IO.BACnet.Serialize;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.XPath;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    /// <summary>
    /// Virtual
    /// </summary>
    public class VirtualProtocol : IBACnetProtocol, IProtocol, IDisposable, INotifyPropertyChanged, IProtocolHelper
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
            // Getter only; the text is the fixed constant and does not change with Active,
            // LastOperationStatus or the gate ID.
            get
            {
                // Returns the same constant string for every gate ID; the per-gate version details
                // are held separately in _version.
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
            // Read side of the status flag that ReadPropertyForDevice, WritePropertyForDevice and
            // ReadDeviceProperties update after each simulated operation.
            get
            {
                // Returns the backing field directly; it stays false until the first simulated
                // operation sets it.
                return _lastOperationStatus;
            }
            // The setter is protected, so only this class or a derived class can change the
            // status; outside code observes changes through PropertyChanged.
            protected set
            {
                // Comparing first means repeated successes raise no notification: setting true
                // when the flag is already true leaves subscribers untouched, while a switch from
                // true to false or back raises exactly one PropertyChanged.
                if (_lastOperationStatus != value)
                {
                    // The field is updated before notifying, so handlers that read
                    // LastOperationStatus during the event already see the new value.
                    _lastOperationStatus = value;
                    // CallerMemberName supplies LastOperationStatus as the property name here,
                    // because the call is made from this property's setter.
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
            // Scanning starts from address 0 unless a caller later sets MinAddress; RandomOnIam
            // rejects any probed address below this value.
            MinAddress = 0;
            // maxMaster is a byte, so MaxAddress starts at 255 at most; Enumerate and
            // SearchDevices use it as the upper end of their address scans, and RandomOnIam
            // rejects any address above it.
            MaxAddress = maxMaster;
            // The property definitions are handed to BACnetDeviceHelper whenever raw values and
            // properties are joined, in ReadAllPropertiesForDevice and ReadPropertyForDevice.
            AllProperties = propertyDefinitions;
            // Must be assigned before InitializeUnits and InitializeValues run below, because both
            // pick their tables by comparing _gateId; the field initializer value is replaced here
            // for every instance.
            _gateId = gateId;

            // The tuple items are used elsewhere in this class as follows: Item1 is the firmware
            // revision, Item2 the application software version, Item3 the model name, Item4 the
            // prefix of the device object name, and Item5 the description. Each of the three
            // Globals ports gets its own set, and every other gate ID falls to the final else
            // branch.
            if (_gateId == Globals.VirtualPortS)
                _version = new Tuple<string, string, string, string, string>("FW 2.10", "SW 4.10", "Energy", "NovoCon-S-#", "Dorrevia NovoCon S actuator with BACnet MS/TP");
            else if (_gateId == Globals.VirtualPortM)
                _version = new Tuple<string, string, string, string, string>("FW 2.10", "SW 1.0", "Medium", "NovoCon-M-#", "Dorrevia NovoCon M actuator with BACnet MS/TP");
            else if (_gateId == Globals.VirtualPortL)
                _version = new Tuple<string, string, string, string, string>("FW 2.10", "SW 0.2", "Large", "NovoCon-L-#", "Dorrevia NovoCon L actuator with BACnet MS/TP");
            else
                _version = new Tuple<string, string, string, string, string>("FW 2.00", "SW 3.90", "CO6", "NovoCon-S-CO6-#", "Dorrevia NovoCon S actuator with BACnet MS/TP");

            // The unit table comes first and the value table second. Each branch of both methods
            // uses the same _gateId tests as the version selection above, so one instance always
            // pairs one version tuple with the matching units and values.
            InitializeUnits();
            // After this call _values is never null, because every branch of InitializeValues,
            // including the final else, assigns a dictionary; RandomValue depends on that.
            InitializeValues();
        }
        /// <summary>
        /// Open communicatio
        /// </summary>
        public void Open()
        {
            // Active is set before the simulated startup delay. No other method in this class
            // checks Active, so reads and scans also work on an instance that was never opened or
            // has been closed.
            Active = true;
            // Running the delay through Task.Run and then blocking with GetAwaiter().GetResult()
            // makes Open synchronous: it returns only after InitializeVirtuals finishes. Because
            // the awaited work runs on the thread pool, its continuation does not need the
            // caller's synchronization context.
            Task.Run(() => InitializeVirtuals()).GetAwaiter().GetResult();
        }
        /// <summary>
        /// Close communication
        /// </summary>
        public void Close()
        {
            // Closing only clears the flag; the discovered device list, the received counter and
            // the tables stay as they are, so a later Open continues with the same state and the
            // same random sequence.
            Active = false;
            // Blocks the caller for the close delay in DeinitializeVirtuals; GetResult rethrows
            // any exception from the task directly rather than wrapped in an AggregateException.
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
            // Because the method contains yield return, none of this body runs until the caller
            // starts iterating; the list is replaced at that point, which discards devices from
            // any earlier scan.
            _receivedDevices = new List<IBACnetDevice>();
            // The scan starts one below MinAddress so the lower boundary is probed too: MinAddress
            // 5 gives a start of 4, which RandomOnIam then rejects. At MinAddress 0 the start
            // stays 0, since subtracting would wrap the ushort.
            ushort _min = (MinAddress > 0) ? (ushort)(MinAddress - 1) : MinAddress;
            // The loop end below is exclusive, so adding one makes MaxAddress itself part of the
            // scan: MaxAddress 127 gives 128 and addresses up to 127 are probed. At 254 or above
            // nothing is added, so the loop stops at MaxAddress minus one.
            ushort _max = (MaxAddress < 254) ? (ushort)(MaxAddress + 1) : MaxAddress;

            // Runs the whole scan on the thread pool and blocks until it ends, so discovery
            // completes before the first device is yielded; the cancellation token is not
            // consulted during this phase.
            Task.Run(async () =>
            {
                // Addresses are probed one after another, never in parallel, so _receivedDevices
                // grows in address order and each probe costs at least the random pre-delay in
                // RandomOnIam. With MinAddress 0 and MaxAddress 127, i runs from 0 to 127; 0 is
                // turned into 254 by RandomOnIam and skipped, which leaves 127 devices.
                for (ushort i = _min; i < _max; i++)
                {
                    // Adds the device to _receivedDevices when its address lies inside
                    // MinAddress..MaxAddress, and also reports it through _sendDevice if
                    // SearchDevices has stored one earlier.
                    await RandomOnIam(i);

                    // Reports the received field, which counts every accepted device since
                    // construction. It is not a percentage and not limited to this scan, so a
                    // second Enumerate on the same instance continues from the previous total.
                    if (progress != null) progress.Report(received);
                }
            }).GetAwaiter().GetResult();

            // The null test cannot fail after the assignment at the top; the Count test skips the
            // read phase when every address was rejected, so the sequence yields nothing.
            if (_receivedDevices != null && _receivedDevices.Count > 0)
            {
                // The foreach takes the current list once, so devices are yielded in the order
                // they were accepted, which is ascending address order.
                foreach (IBACnetDevice device in _receivedDevices)
                {
                    // Cancellation is checked once per device, before its properties are read, so
                    // a request stops the sequence before the next device is handed out; devices
                    // already yielded keep their DeviceObject.
                    if (cancel.IsCancellationRequested)
                    {
                        // Logs at Information level and raises no exception for the cancelled
                        // enumeration.
                        Logger.ToLog("Cancel request received.", System.Diagnostics.TraceEventType.Information);
                        // Breaking ends the iterator normally; the caller's foreach finishes
                        // without seeing the remaining devices.
                        break;
                    }

                    // Each device's properties are produced synchronously inside MoveNext, so the
                    // caller waits out the random read delay of ReadDeviceProperties for every
                    // device it pulls.
                    Task.Run(async () =>
                    {
                        // The returned list holds the fifteen device-object properties built in
                        // ReadDeviceProperties; it replaces any DeviceObject already present on
                        // the device.
                        device.DeviceObject = await ReadDeviceProperties(device.Address, device.DeviceId);
                    }).GetAwaiter().GetResult();

                    // The device is handed out only after DeviceObject is set, so consumers of
                    // this path never see a device without its device-object properties.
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
            // All work sits inside one try, so any failure in the three stages or in the helper
            // calls ends in the catch, which logs and returns null instead of throwing.
            try
            {
                // Stage one produces the object list of the simulated device, chosen by _gateId
                // and starting with the device object itself. The adr argument does not influence
                // the result; only deviceId is placed into the device entry.
                IList<BacnetValue> sourceProp = Task.Run(() => ReadDeviceObjectsRandom(adr, deviceId)).GetAwaiter().GetResult();
                // Stage two lets BACnetDeviceHelper combine the raw object list with AllProperties
                // and the two reader delegates. Whatever list it returns is what the next stage
                // walks.
                IList<BacnetValue> sourceFlat = BACnetDeviceHelper.JoinValues(sourceProp, AllProperties, versionReader, modelReader);
                // Stage three yields one BacnetValueExt per non-device object, each carrying a
                // PRESENT_VALUE and, where the unit table has the object, a UNITS entry. Fixed
                // values are included here because this path passes false as the initialized flag.
                IList<BacnetValueExt> resultPropertiesExt = Task.Run(() => ReadDeviceObjectsPropertiesRandom(adr, sourceFlat)).GetAwaiter().GetResult();
                // Flattens each object's property set into single entries and collects all of them
                // into one list, keeping object order, for JoinProperties to turn into property
                // objects.
                List<BacnetValueExtFlattened> resultAllExt = resultPropertiesExt.SelectMany(aItem => aItem.Flatten()).ToList();

                // Adds the post-operation pause of DeinitializeVirtuals before the final join; the
                // result does not depend on it.
                Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

                // Passes ReadPropertyForDevice and WritePropertyForDevice as delegates, so each
                // returned property can later call back into this instance to refresh or write
                // itself against the same value and unit tables.
                return BACnetDeviceHelper.JoinProperties(resultAllExt, adr, deviceId, AllProperties, ReadPropertyForDevice, WritePropertyForDevice, versionReader, modelReader);
            }
            catch (Exception ex)
            {
                // Logs at Error level with the exception object attached as well as its message.
                Logger.ToLog(ex, "Exception in ReadAllPropertiesForDevice! Message: " + ex.Message, System.Diagnostics.TraceEventType.Error);
                // Null, not an empty list, signals failure, so callers must test for it before
                // iterating.
                return null;
            }
        }
        /// <summary>
        /// Read properties
        /// </summary>
        /// <param name="property"></param>
        public void ReadPropertyForDevice(BACnetProperty property)
        {
            // Exceptions from value generation, the helper calls or SetValue are caught below,
            // which switches LastOperationStatus to false instead of letting them propagate.
            try
            {
                // A null property returns at once and leaves LastOperationStatus unchanged, so the
                // flag still reflects the previous operation.
                if (property == null) return;

                // For PRESENT_VALUE this yields a new random reading or, while the property is not
                // yet valid, the stored fixed value; for UNITS it yields the table unit or
                // enumerated 0; any other identifier yields null.
                List<BacnetValue> resultRandom = RandomValue(property);
                // Stops early when a valid property gets nothing new. That is the case for fixed
                // values after the first successful read and for any identifier other than
                // PRESENT_VALUE or UNITS, so such properties keep their current value and
                // LastOperationStatus is not touched. Ranged values never return null here, so
                // they change on every read.
                if (property.IsValid == true && resultRandom == null) return;

                BacnetObjectId objectId = new BacnetObjectId(property.ObjectType, property.ObjectInstance);
                // Wraps the generated values in a single BacnetPropertyValue with priority 0 and
                // array index 0, keyed by the property identifier, which is the input shape that
                // BACnetDeviceHelper.Flatten takes below.
                List<BacnetPropertyValue> source = new List<BacnetPropertyValue>() { new BacnetPropertyValue() { priority = 0, property = new BacnetPropertyReference((uint)property.PropertyIdentifier, 0), value = resultRandom } };

                // Adds the simulated post-operation pause before the value is applied.
                Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

                // Set before SetValue runs. If the join or SetValue throws, the catch resets the
                // flag to false, so subscribers may see true followed by false for one failed
                // read.
                LastOperationStatus = true;
                // Flatten turns the single wrapped value into flat entries for this object type
                // and instance, and JoinProperties builds a property object from them using
                // AllProperties. Only its Value is copied into the caller's property, so the
                // caller keeps its own identity and delegates. If the join result is not a
                // BACnetProperty, the cast throws InvalidCastException, which the catch handles.
                property.SetValue(((BACnetProperty)BACnetDeviceHelper.JoinProperties(BACnetDeviceHelper.Flatten(source[0], property.ObjectInstance, property.ObjectType), property.BAddress, property.DeviceId, AllProperties)).Value);
            }
            catch (Exception ex)
            {
                // Marks the failure first, so the status is already false when the log call runs.
                LastOperationStatus = false;
                // Logs at Error level; the caller gets no exception and has to consult
                // LastOperationStatus or the unchanged property value.
                Logger.ToLog(ex, "Exception in ReadPropertyForDevice! Message: " + ex.Message, System.Diagnostics.TraceEventType.Error);
            }
        }
        /// <summary>
        /// Write properties
        /// </summary>
        /// <param name="property"></param>
        public bool WritePropertyForDevice(BACnetProperty property)
        {
            // A null property is reported as failure without touching LastOperationStatus.
            if (property == null) return false;

            // The write is simulated by applying the property's pending BValue to itself; nothing
            // is stored in _values or _units. A later read of a ranged value replaces it with a
            // new random number, while a fixed value that is already valid keeps the written value
            // because ReadPropertyForDevice returns early.
            property.SetValue(property.BValue.Value);
            // Bus turnaround pause after the write.
            Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

            // Every non-null write is reported as a success, matching the true return value.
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
            // The device object ID is built from deviceId alone; the address argument is not
            // consulted, so any address returns the same data for a given ID.
            BacnetObjectId objectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId);
            // Entries are appended in a fixed order, fifteen in all, each with array index
            // BACNET_ARRAY_ALL and a single value.
            IList<BacnetPropertyValue> result = new List<BacnetPropertyValue>();
            // OBJECT_IDENTIFIER carries the BacnetObjectId itself rather than an enumerated or
            // string value.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(objectId) } });
            // OBJECT_TYPE repeats the device type of the identifier as an ENUMERATED value.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_TYPE, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)objectId.type) } });
            // OBJECT_NAME is the fourth tuple item followed by deviceId padded to eight digits;
            // device 10050 gets the suffix 00010050, so names differ for every address.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_NAME, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item4 + deviceId.ToString("00000000"))) } });
            // VENDOR_NAME is a constant string, identical for every gate ID.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_VENDOR_NAME, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)("Dorrevia A/S")) } });
            // VENDOR_IDENTIFIER 190 is the same number RandomOnIam passes as vendorId to each
            // discovered device, so the announcement and the device object agree.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_VENDOR_IDENTIFIER, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)190) } });
            // MODEL_NAME comes from the third tuple item chosen in the constructor.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_MODEL_NAME, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item3)) } });
            // FIRMWARE_REVISION uses the first tuple item, the same string ReadVersions returns.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_FIRMWARE_REVISION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item1)) } });
            // APPLICATION_SOFTWARE_VERSION uses the second tuple item, which ReadVersions also
            // returns.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item2)) } });
            // PROTOCOL_VERSION is the constant unsigned 1.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_PROTOCOL_VERSION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)1) } });
            // SYSTEM_STATUS is the enumerated value 0 for every device.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_SYSTEM_STATUS, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)0) } });
            // SEGMENTATION_SUPPORTED is the enumerated value 0 for every device.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)0) } });
            // APDU_TIMEOUT is the constant unsigned 10000.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_APDU_TIMEOUT, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)10000) } });
            // NUMBER_OF_APDU_RETRIES is the constant unsigned 5.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_NUMBER_OF_APDU_RETRIES, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)5) } });
            // LOCATION is a fixed text, the same for every device and gate.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_LOCATION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)"Some office...") } });
            // DESCRIPTION is the fifth tuple item.
            result.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_DESCRIPTION, ASN1.BACNET_ARRAY_ALL), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, (string)(_version.Item5)) } });

            // Marked successful before the delay; the method has no failure path.
            LastOperationStatus = true;

            // Simulated read time of 100 to 299 ms, since Random.Next excludes its upper bound;
            // this is where Enumerate and SearchDevices spend most of their time per device.
            await Task.Delay(rnd.Next(100, 300));

            // The list is newly built on each call, so one device's list is never shared with
            // another.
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
            // Only the post-operation pause runs; adr and oldserial are ignored, and no device in
            // _receivedDevices is updated.
            Task.Run(() => DeinitializeVirtuals()).GetAwaiter().GetResult();

            // Echoes the requested serial, so callers see the change as successful.
            return newserial;
        }
        /// <summary>
        /// Property changed notifier
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The event is null when nobody has subscribed; the check avoids a
            // NullReferenceException in that case.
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
            // Addresses outside 1..254 are folded to 254, so a probe of 0 and a probe of 255 both
            // become 254. With MinAddress 0 and MaxAddress 254 the probe of 0 therefore adds a
            // device at 254; with a lower MaxAddress, 254 lies above it and the probe is skipped.
            ushort _address = (address > 0 && address < 255) ? (ushort)address : (ushort)254;
            // Builds a one-byte MS/TP address on network 0 from the folded value.
            BacnetAddress adr = new BacnetAddress(BacnetAddressTypes.MSTP, 0, new byte[] { (byte)(_address) });
            // The device ID is derived from the address as 10000 plus ten times the address:
            // address 5 gives 10050 and address 254 gives 12540, so distinct addresses always give
            // distinct IDs.
            uint deviceId = 10_000 + (uint)_address * 10;
            // Every simulated device reports this vendor number; ReadDeviceProperties returns the
            // same value.
            ushort vendorId = 190;

            // Pre-announcement wait of 20 to 49 ms. Rejected addresses take it too, so skipped
            // probes still cost time.
            await Task.Delay(rnd.Next(20, 50));

            // Range check of the folded address against the current MinAddress and MaxAddress; the
            // extra boundary addresses probed by Enumerate land here and are skipped.
            if (adr.adr[0] < MinAddress || adr.adr[0] > MaxAddress)
            {
                // Skipped probes are logged at Information level with the computed device ID and
                // the address.
                Logger.ToLog(String.Format("Skipping device {0} - {1}!", deviceId, adr.adr[0]), System.Diagnostics.TraceEventType.Information);
                // Rejected addresses return before any counter or list changes and skip the second
                // delay.
                return;
            }

            // Records when the most recent device was accepted.
            lastReceived = DateTime.Now;
            // Counts accepted devices for the lifetime of the instance; Enumerate reports this
            // value as its progress.
            received++;
            // Each accepted device is logged with its ID and address at Information level.
            Logger.ToLog(String.Format("Adding device {0} - {1}!", deviceId, adr.adr[0]), System.Diagnostics.TraceEventType.Information);

            // Creates the device from the address, the derived ID, the constant 206,
            // SEGMENTATION_BOTH and vendor 190, and passes this instance as its protocol object.
            BACnetDevice newDevice = new BACnetDevice(adr, deviceId, 206, BacnetSegmentations.SEGMENTATION_BOTH, vendorId, this);
            // Appended in probe order, which is ascending address order for both scan methods.
            _receivedDevices.Add(newDevice);

            // Only SearchDevices sets this field. During an Enumerate that was never preceded by
            // SearchDevices it stays null and no report is made.
            if (_sendDevice != null)
                _sendDevice.Report(newDevice);

            // Post-announcement wait of 20 to 99 ms, taken only for accepted addresses.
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
            // A null property yields null; ReadPropertyForDevice has already returned on null
            // before calling this.
            if (property == null) return null;

            // Dispatch by property identifier: only PRESENT_VALUE and UNITS are simulated per
            // object. IsValid is passed on as the initialized flag, so fixed values are produced
            // only for properties that are not yet valid.
            if (property.PropertyIdentifier == BacnetPropertyIds.PROP_PRESENT_VALUE)
                return RandomValue(new BacnetObjectId(property.ObjectType, property.ObjectInstance), property.IsValid);
            else if (property.PropertyIdentifier == BacnetPropertyIds.PROP_UNITS)
            {
                // Objects with no entry in the unit table, such as binary or multi-state values,
                // get the enumerated value 0 rather than null, so a UNITS read always produces a
                // value. The lookup relies on BacnetObjectId comparing equal by type and instance,
                // since the key is built anew for each call.
                if (_units.ContainsKey(new BacnetObjectId(property.ObjectType, property.ObjectInstance)))
                    return new List<BacnetValue>() { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, _units[new BacnetObjectId(property.ObjectType, property.ObjectInstance)]) };
                else
                    return new List<BacnetValue>() { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) };
            }

            // Every other property identifier has no simulated value.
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
            // Objects absent from the value table, such as the notification class and averaging
            // objects listed by ReadDeviceObjectsRandom, yield null.
            if (_values.ContainsKey(obj) == false)
                return null;
            else if (_values[obj].IsRandom() == true)
            {
                // A uniform value in [Minimum, Maximum): NextDouble lies in [0, 1), is scaled by
                // the span and shifted by the minimum. For a range of -3 to 3 and NextDouble 0.25
                // this gives 0.25 * 6 - 3 = -1.5. IsRandom guarantees both bounds are set, so
                // reading .Value does not throw here.
                double doubleRandom = (rnd.NextDouble() * (_values[obj].Maximum.Value - _values[obj].Minimum.Value)) + _values[obj].Minimum.Value;

                // The branch is chosen by the stored application tag; in the tables built by
                // InitializeValues every ranged entry is tagged REAL, so the float branch is the
                // one these tables reach.
                if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
                {
                    // Convert.ToUInt16 rounds to the nearest integer with halves going to the even
                    // neighbour rather than truncating, so 2.5 becomes 2 and 3.5 becomes 4.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt16(doubleRandom)) };
                }
                else if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
                {
                    // Unsigned values use the same rounding; a result below -0.5 would make
                    // Convert.ToUInt32 throw OverflowException.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt32(doubleRandom)) };
                }
                else
                {
                    // Any other tag is sent as a float, narrowed from the double result.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToSingle(doubleRandom)) };
                }
            }
            else
            {
                // For a fixed value the initialized flag decides: once the caller already holds a
                // valid value, null tells it there is nothing new to apply.
                // ReadDeviceObjectsPropertiesRandom passes false, so it always gets the value.
                if (initialized == true)
                    return null;

                // Fixed entries are converted to the CLR type that matches their tag, in the same
                // way as ranged values.
                if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
                {
                    // Binary values are stored as 0.0 and come out as the ushort 0.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt16(_values[obj].Value)) };
                }
                else if (_values[obj].Type == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
                {
                    // Multi-state values such as 13 become the uint 13; the stored float holds
                    // these small integers exactly.
                    return new List<BacnetValue>() { new BacnetValue(_values[obj].Type, Convert.ToUInt32(_values[obj].Value)) };
                }
                else
                {
                    // REAL entries are returned as the stored float unchanged, for example 28.454.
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
            // No random draw is made here: the table unit is wrapped as a single ENUMERATED value,
            // the same encoding RandomValue uses for UNITS reads.
            return new List<BacnetValue>() { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, unitid) };
        }
        #endregion
        #region IBACnetProtocol Members

        /// <summary>
        /// Returns only the two version strings of the device, firmware revision first and
        /// application software version second, from the tuple chosen in the constructor; adr and
        /// deviceId are not consulted.
        /// </summary>
        public async Task<IList<BacnetPropertyValue>> ReadVersions(BacnetAddress adr, uint deviceId)
        {
            // A new list per call that holds exactly two entries.
            var version = new List<BacnetPropertyValue>();
            // Firmware revision from the first tuple item, with uint.MaxValue as the array index.
            version.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_FIRMWARE_REVISION, uint.MaxValue), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, _version.Item1) } });
            // Application software version from the second tuple item, with the same array index.
            version.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION, uint.MaxValue), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, _version.Item2) } });
            // Fixed 50 ms delay that does not draw from the random generator, so calls to this
            // method do not shift the random sequence used elsewhere.
            await Task.Delay(50);
            return version;
        }

        /// <summary>
        /// Asynchronous discovery that reports devices through IProgress instead of returning them.
        /// Unlike Enumerate it scans from 0 to MaxAddress inclusive regardless of MinAddress, and
        /// relies on RandomOnIam to reject addresses below MinAddress.
        /// </summary>
        public async Task SearchDevices(CancellationToken token, IProgress<IDevice> newDevice, IProgress<double> progress,
            IProgress<string> busyContentProgress)
        {
            // Starts a fresh device list, which drops devices from any earlier scan.
            _receivedDevices = new List<IBACnetDevice>();
            // Stored in a field so RandomOnIam can report each device as soon as it is accepted;
            // the field stays set after this method returns, and later Enumerate scans report
            // through it as well.
            _sendDevice = newDevice;

            // The lower bound is fixed at 0; MinAddress is enforced only by the range check in
            // RandomOnIam.
            ushort _min = 0;
            // The upper bound is inclusive in the loop below.
            ushort _max = MaxAddress;

            // busyContentProgress is optional; every report on it uses the null-conditional call.
            busyContentProgress?.Report("Start searching BACnet Virtual devices...");
            // An int loop variable lets the inclusive bound reach 255 without wrapping. With
            // MaxAddress 127 the loop probes 0 to 127, and 0 folds to 254 and is rejected.
            for (int i = _min; i <= _max; i++)
            {
                // Probes are awaited one at a time, so total scan time is the sum of the
                // per-address delays; cancellation is not checked during this phase.
                await RandomOnIam((ushort)i);
                // The status text shows the running count after each probe, including probes that
                // were skipped.
                busyContentProgress?.Report($"Searching virtual devices.... Found {_receivedDevices.Count} devices.");
            }
            // Final discovery count, reported before any device object is read.
            busyContentProgress?.Report($"Searching devices finished. Found {_receivedDevices.Count} devices.");
            // Discovery counts as the first tenth of the overall progress. progress is used
            // without a null check, so callers must pass one.
            progress.Report(0.1);

            // When nothing was found the read phase is skipped and only the finishing message
            // follows, so progress stays at 0.1.
            if (_receivedDevices != null && _receivedDevices.Count > 0)
            {
                // Announces the second phase, in which each found device gets its device-object
                // properties.
                busyContentProgress?.Report("Start reading BACnet Devices informations...");
                // Becomes one-based through the increment at the top of each iteration, and feeds
                // both the status text and the progress fraction.
                var deviceIndex = 0;
                // Iterates the field list; RandomOnIam adds nothing to it during this phase
                // because discovery has already finished.
                foreach (var device in _receivedDevices)
                {
                    // Incremented before the cancel check, so the index already counts the device
                    // that is about to be skipped.
                    deviceIndex++;

                    // Checked before each device read. A cancelled search leaves the remaining
                    // devices without DeviceObject and without a second report, and the method
                    // still finishes normally.
                    if (token.IsCancellationRequested)
                    {
                        // Information level and no exception: the search ends through the break
                        // and the finishing message.
                        Logger.ToLog("Cancel request received.", TraceEventType.Information);
                        break;
                    }

                    // Status text such as 3/10 for the third of ten devices, with the serial and
                    // address of that device.
                    busyContentProgress?.Report(
                        $"Reading BACnet Device Object for device with serial {device.DeviceId} and address {device.Address}... {deviceIndex}/{_receivedDevices.Count}");

                    // Awaited read of the fifteen device-object properties for this device.
                    device.DeviceObject = await ReadDeviceProperties(device.Address, device.DeviceId);
                    // Second report of the same device, now with DeviceObject filled; the first
                    // came from RandomOnIam during discovery, so receivers see each device twice.
                    // _sendDevice is used without a null check, so newDevice must not be null when
                    // devices are found.
                    _sendDevice.Report(device);
                    // The remaining nine tenths are spread over the devices: with four devices the
                    // reported values are 0.325, 0.55, 0.775 and 1.0.
                    progress.Report(0.1 + 0.9 * ((double)deviceIndex / _receivedDevices.Count));
                }
            }

            // Sent on normal completion and after cancellation alike.
            busyContentProgress?.Report("Searching BACnet Devices finished!");
        }

        /// <summary>
        /// Simulated bus turnaround after each operation and on close, 10 to 29 ms.
        /// </summary>
        private async Task DeinitializeVirtuals()
        {
            // Called after reads, writes and serial changes as well as by Close; each call
            // consumes one number from the shared generator.
            await Task.Delay(rnd.Next(10, 30));
        }

        /// <summary>
        /// Accepts any reinitialize request: address, state and password are ignored, the answer is
        /// always true, and no delay or state change takes place.
        /// </summary>
        public bool ReinitializeRequest(BacnetAddress adr, BacnetReinitializedStates state, string password)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Simulated start of the bus on open, 30 to 59 ms.
        /// </summary>
        private async Task InitializeVirtuals()
        {
            // Only Open calls this; like every other random delay it consumes one number from the
            // shared generator.
            await Task.Delay(rnd.Next(30, 60));
        }

        #region Privates

        /// <summary>
        /// Builds the object list of a simulated device. It always begins with the device object
        /// for deviceId, followed by analog inputs and outputs, analog, binary and multi-state
        /// values, one notification class and one averaging object. The four lists differ by gate
        /// ID in which instances they contain, and every entry is an OBJECT_ID value.
        /// </summary>
        private async Task<IList<BacnetValue>> ReadDeviceObjectsRandom(BacnetAddress adr, uint deviceId)
        {
            var deviceObjectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId);

            // Assigned in exactly one branch of the chain below; the final else covers every
            // unmatched gate ID, so values is always set before use.
            IList<BacnetValue> values;

            // Same gate tests, in the same order, as the constructor, InitializeUnits and
            // InitializeValues. An object listed here but missing from _values gets a null present
            // value in ReadDeviceObjectsPropertiesRandom, and one missing from _units simply gets
            // no UNITS entry.
            if (this._gateId == Globals.VirtualPortS)
                values = new List<BacnetValue> { 
                    new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 30))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 31))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 32))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 33))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 34))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 35))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 36))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 37))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 38))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 39))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 40))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 41))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 50))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 51))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 52))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 53))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS, 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_AVERAGING, 0))
                };
            else if (this._gateId == Globals.VirtualPortM)
                values = new List<BacnetValue> { 
                    new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 30))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 31))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 32))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 33))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 34))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 35))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 36))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 37))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 38))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 39))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 40))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 41))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 28))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS, 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_AVERAGING, 0))
                }; 
            else if (this._gateId == Globals.VirtualPortL)
                values = new List<BacnetValue> { 
                    new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 30))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 31))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 32))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 33))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 34))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 35))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 36))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 37))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 38))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 39))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 40))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 41))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 42))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 47))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 48))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 49))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 28))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS, 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_AVERAGING, 0))
                };
            else
                values = new List<BacnetValue> {
                    new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 13))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 22))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 23))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 24))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 25))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 26))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 27))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 30))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 31))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, (uint) 32))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 12))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 14))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 15))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 16))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 17))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 18))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 20))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, (uint) 21))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 1))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 2))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 3))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 4))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 5))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 6))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 7))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 8))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 9))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 10))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 11))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, (uint) 19))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS, 0))
                    , new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(BacnetObjectTypes.OBJECT_AVERAGING, 0))
                };

            // Fixed 10 ms delay that does not draw from the random generator.
            await Task.Delay(10);

            // Returns the freshly built list; the device entry uses the caller's deviceId, and the
            // other entries are the same for every device of a gate.
            return values;
        }

        #endregion
        /// <summary>
        /// Produces per-object property sets for the object list in list order. It skips the device
        /// object, whose properties come from ReadDeviceProperties instead, and adr plays no part
        /// in the generation.
        /// </summary>
        private async Task<IList<BacnetValueExt>> ReadDeviceObjectsPropertiesRandom(BacnetAddress adr,
                    IList<BacnetValue> values)
        {
            // The result has one entry per non-device object, so its count is the input count
            // minus the number of device entries.
            IList<BacnetValueExt> valuesExt = new List<BacnetValueExt>();
                    
            // Index loop over the input list; each element is read as a BacnetObjectId through As,
            // so the entries must carry object IDs as produced by ReadDeviceObjectsRandom.
            for (var i = 0; i < values.Count; i++)
            {
                // A new property list per object, so objects never share their property entries.
                IList<BacnetPropertyValue> props = new List<BacnetPropertyValue>();

                // Device entries are skipped entirely and add no BacnetValueExt.
                if (values[i].As<BacnetObjectId>().Type != BacnetObjectTypes.OBJECT_DEVICE)
                {
                    // PRESENT_VALUE is always added with priority 0 and array index 0. Passing
                    // false as initialized makes RandomValue return fixed values as well as random
                    // ones, while objects missing from _values get a null value list.
                    props.Add(new BacnetPropertyValue
                    {
                        priority = 0,
                        property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_PRESENT_VALUE, 0),
                        value = RandomValue(values[i].As<BacnetObjectId>(), false)
                    });

                    // UNITS is added only for objects in the unit table, so binary and multi-state
                    // values, the notification class and the averaging object carry a single
                    // property.
                    if(_units.ContainsKey(values[i].As<BacnetObjectId>()))
                        props.Add(new BacnetPropertyValue
                        {
                            priority = 0,
                            property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_UNITS, 0),
                            value = RandomUnit(_units[values[i].As<BacnetObjectId>()])
                        });

                    // Pairs the original list entry with its properties; the order of valuesExt
                    // follows the object list.
                    valuesExt.Add(new BacnetValueExt(values[i], props));
                }
            }

            // Fixed 10 ms delay, independent of the random generator.
            await Task.Delay(10);

            return valuesExt;
        }
        /// <summary>
        /// Fills _units with one unit per analog object of the current gate; binary and multi-state
        /// objects have no entry. Called once from the constructor after _gateId is set. A
        /// duplicated key in any initializer would make Dictionary.Add throw ArgumentException and
        /// abort construction.
        /// </summary>
        private void InitializeUnits() {
            // Branch order and conditions mirror the version selection in the constructor, so each
            // instance gets the unit table that belongs to its object list.
            if (_gateId == Globals.VirtualPortS) {
                // The largest unit table covers analog inputs 0 to 2, analog output 0 and analog
                // values 0 to 27, 30 to 41 and 50 to 53, matching the analog objects in the object
                // list for this gate.
                _units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), BacnetUnitsId.UNITS_KILOWATT_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), BacnetUnitsId.UNITS_KILOWATT_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 50), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 51), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 52), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 53), BacnetUnitsId.UNITS_NO_UNITS }
                };
            }
            else if (_gateId == Globals.VirtualPortM) {
                // Same layout with analog input 3 added and analog values 0 to 27 and 30 to 41;
                // analog values 0, 14, 30 and 31 use percent here, where the first table uses
                // other units.
                _units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 3), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), BacnetUnitsId.UNITS_KILOWATT_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), BacnetUnitsId.UNITS_KILOWATT_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), BacnetUnitsId.UNITS_NO_UNITS }
                };
            }
            else if (_gateId == Globals.VirtualPortL) {
                // Adds analog values 42 and 47 to 49 to the range 0 to 27 and 30 to 41, matching
                // the extra analog objects this gate lists.
                _units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 3), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), BacnetUnitsId.UNITS_KILOWATT_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), BacnetUnitsId.UNITS_KILOWATT_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), BacnetUnitsId.UNITS_KILOWATTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 42), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 47), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 48), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 49), BacnetUnitsId.UNITS_NO_UNITS }
                };
            }
            else {
                // Fallback table for unmatched gate IDs: the analog values stop at 32, the last
                // analog value in the fallback object list.
                _units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
                    , { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
                };
            }
        }
        /// <summary>
        /// Fills _values with a VirtualValue for each simulated object of the current gate: two
        /// float arguments make a ranged random value and a single argument a fixed one. Called
        /// once from the constructor after InitializeUnits; as with the unit tables, a duplicated
        /// key would throw ArgumentException during construction.
        /// </summary>
        void InitializeValues()
        {
            // Same gate tests, in the same order, as the constructor and InitializeUnits.
            if (_gateId == Globals.VirtualPortS)
            {
                // Analog inputs and the analog output are ranged, for example 0 to 10 or 0 to 50,
                // as are analog values 6, 8 and 32. All other analog values are fixed REAL
                // numbers, binary values are ENUMERATED 0, and multi-state values are fixed
                // unsigned states.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 225.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.258f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 53.81f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 50), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 51), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.3f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 52), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 6.7f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 53), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,13) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }
            else if (_gateId == Globals.VirtualPortM)
            {
                // Adds ranged analog input 3. Here only analog value 32 is ranged while analog
                // values 6 and 8 are fixed, and the table ends with multi-state value 28.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 13.6f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 100.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.29f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 36.55f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.258f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 53.81f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,13) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 28), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }
            else if (_gateId == Globals.VirtualPortL)
            {
                // Ranges match the first table for analog inputs 0 to 2, the output and analog
                // values 6, 8 and 32; analog values 0 and 1 start from 11000, and fixed analog
                // values 42 and 47 to 49 and multi-state value 28 are added.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 11000.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 11000.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 225.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.258f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 53.81f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 42), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 47), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 7) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 48), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.35f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 49), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 28), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }  
            else
            {
                // Fallback table: every analog input, the output and analog values 1, 2, 6, 8 and
                // 32 range from -3 to 3, and the binary and multi-state keys match the shorter
                // fallback object list.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,4) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 4) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 9) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }
            
        }
    }

    /// <summary>
    /// Holds one simulated object value: the application tag used when encoding it, plus either a
    /// fixed Value or a Minimum and Maximum from which RandomValue draws a fresh number on each
    /// read.
    /// </summary>
    class VirtualValue
    {
        /// <summary>
        /// Ranged constructor: setting both bounds makes IsRandom true.
        /// </summary>
        public VirtualValue(BacnetApplicationTags type, float minimum, float maximum)
        {
            Type = type;
            Minimum = minimum;
            Maximum = maximum;
            // The fixed value is set to 0 and goes unused while both bounds are present, because
            // RandomValue checks IsRandom first.
            Value = 0;
        }

        /// <summary>
        /// Fixed float constructor: the bounds are null, so IsRandom is false and RandomValue
        /// returns Value.
        /// </summary>
        public VirtualValue(BacnetApplicationTags type, float value)
        {
            Type = type;
            Minimum = null;
            Maximum = null;
            Value = value;
        }

        /// <summary>
        /// Small integer literals such as 0 or 13 bind to this overload: a constant int converts to
        /// ushort, uint and float, and ushort is the better conversion. The number still ends up in
        /// the float Value.
        /// </summary>
        public VirtualValue(BacnetApplicationTags type, ushort value)
        {
            Type = type;
            Minimum = null;
            Maximum = null;
            Value = value;
        }

        /// <summary>
        /// Stores the value in the float Value as well; a float holds every integer exactly only up
        /// to 16777216, and all values in the tables are far below that.
        /// </summary>
        public VirtualValue(BacnetApplicationTags type, uint value)
        {
            Type = type;
            Minimum = null;
            Maximum = null;
            Value = value;
        }

        /// <summary>
        /// Tag chosen at construction; RandomValue uses it to choose between ushort, uint and float
        /// encoding.
        /// </summary>
        public BacnetApplicationTags Type { get; set; }
        /// <summary>
        /// Null for fixed values; set together with Maximum by the ranged constructor.
        /// </summary>
        public float? Minimum { get; set; }
        public float? Maximum { get; set; }
        /// <summary>
        /// Stored as float for every tag; the integer encodings are produced by conversion when the
        /// value is read.
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Decides between random and fixed handling in RandomValue.
        /// </summary>
        public bool IsRandom()
        {
            // Both bounds must be present; a value with only one bound set through the public
            // setters counts as fixed.
            return Maximum != null && Minimum != null;
        }
    }
}
