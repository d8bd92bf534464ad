/*
 * A BACnet driver on a serial port. It finds devices by broadcasting Who-Is and collecting I-Am
 * replies into a dictionary keyed by the first address byte, then reads each device's properties
 * and hands the device to a DeviceRefresher that keeps refreshing them. It also reads and writes
 * single properties, changes a device's object identifier instance, and runs firmware preparation,
 * transfer and update. Async base-class calls are wrapped in
 * Task.Run(...).GetAwaiter().GetResult() so the synchronous interface methods block until they
 * finish. OnIam adds devices only while ScanAndWait has _isSearching set, and updates
 * lastReceived, which ScanAndWait uses to stop waiting once replies go quiet.
 */
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Utilities.Logging;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Force.DeepCloner;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.BACnet;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public class Protocol : ProtocolBase, IBACnetProtocol, IProtocol, IDisposable, IFirmwareUpgrade, INotifyPropertyChanged, IProtocolHelper
    {
        private const string _description = "BACnet protocol driver";

        /// <summary>
        /// Keyed by adr.adr[0], so a second I-Am from the same address byte is ignored; it is null
        /// until the first search or I-Am, and each search replaces it with a new dictionary.
        /// </summary>
        private Dictionary<byte, IBACnetDevice> _receivedDevices;
        /// <summary>
        /// Set by SearchDevices; OnIam reports each newly added device through it, and
        /// SearchDevices reports the same device again after reading its device object.
        /// </summary>
        private IProgress<IDevice> _sendDevice;
        private bool _lastOperationStatus = false;
        /// <summary>
        /// True only inside ScanAndWait, from after its start delay until its finally block; OnIam
        /// adds devices only while it is true.
        /// </summary>
        private bool _isSearching = false;
        private readonly DeviceRefresher _refresh;

        public PropertyDefinitions<PropertyDefinitionExt> AllProperties { get; } = null;

        public Protocol(string portName, uint baudRate, uint dataBits, Parity parity, StopBits stopBits, uint timeout, uint alarmRefresSleepMs, byte sourceAddress, byte maxMaster, PropertyDefinitions<PropertyDefinitionExt> propertyDefinitions) : 
            base(portName, baudRate, dataBits, parity, stopBits, timeout, sourceAddress, maxMaster)
        {
            // The definitions pass through SwitchToValue2 and are then deep-cloned, so later
            // changes to AllProperties do not reach the caller's objects.
            AllProperties = new PropertyDefinitions<PropertyDefinitionExt> { Properties = BACnetDeviceHelper.SwitchToValue2(propertyDefinitions.Properties).Select(c => c.DeepClone()).ToList() };
            // Found devices have their alarms refreshed in turn, alarmRefresSleepMs apart.
            _refresh = new DeviceRefresher(alarmRefresSleepMs) { OnDeviceRefresh = DeviceRefreshed };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Interface IProtocol

        public bool Active => IsActive();

        public string Description => _description;

        /// <summary>
        /// PropertyChanged is raised only when the value actually changes; the read, write and
        /// read-all methods set it after each attempt.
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
                    NotifyPropertyChanged();
                }
            }
        }

        public EventHandler<DeviceRefreshEventArgs> OnDeviceRefresh { get; set; }

        /// <summary>
        /// Reopens the port with the default timeout, and only if it is already open.
        /// </summary>
        public void ResetReadTimeout()
        {
            if (IsActive())
            {
                Close();
                Open();
            }
        }
        /// <summary>
        /// Values of zero or less, or equal to the current _timeout, are ignored; otherwise the new
        /// timeout takes effect by reopening the port, which happens only when it is active.
        /// </summary>
        public void SetReadTimeout(int readTimeout)
        {
            if (readTimeout > 0 && _timeout != readTimeout)
            {
                if (IsActive())
                {
                    Close();
                    Open(readTimeout);
                }
            }
        }

        public void StartRefreshingDevices()
        {
            _refresh.StartRefresh();
        }

        public void StopRefreshingDevices()
        {
            _refresh.StopRefresh();
        }

        #endregion

        #region Interface IProtocolHelper

        /// <summary>
        /// Discovery first, then per-device property reading; a search already running is logged
        /// and skipped.
        /// </summary>
        public async Task SearchDevices(CancellationToken token, IProgress<IDevice> newDevice, IProgress<double> progress, IProgress<string> busyContentProgress)
        {
            // Stored before scanning so OnIam can report devices as their I-Am replies arrive.
            _sendDevice = newDevice;

            if (IsActive())
            {
                Close();
            }
            // The port is always reopened, closing it first if active, so each search starts on a
            // fresh connection.
            Open();

            if (!_isSearching)
            {
                // Dropping the old dictionary and clearing the refresher discards all results of
                // any previous search.
                _receivedDevices = new Dictionary<byte, IBACnetDevice>();
                _refresh.Clear();
                try
                {
                    // Up to three attempts: all iterations run, but a scan happens only while
                    // nothing has been found, so the first attempt that finds a device ends the
                    // scanning.
                    for (var i = 1; i <= 3; i++)
                    {
                        if (_receivedDevices.Count == 0)
                        {
                            token = await ScanAndWait(busyContentProgress, i, token);
                        }
                    }
                }
                catch (Exception e1)
                {
                    // Returning here skips property reading and the final progress reports.
                    Logger.ToLog($"Exception in ScanAndWait! Message: {e1.Message}");
                    return;
                }

                busyContentProgress?.Report($"Searching devices finished. Found {_receivedDevices.Count} devices.");
                // Discovery counts as the first 10% of progress; property reading fills the
                // remaining 90%.
                progress.Report(0.1);

                try
                {
                    if (!token.IsCancellationRequested)
                    {
                        if (_receivedDevices != null && _receivedDevices.Count > 0)
                        {
                            busyContentProgress?.Report($"Start reading BACnet Devices informations...");
                            // A list snapshot of the values is iterated rather than the dictionary
                            // itself.
                            var receivedTemp = _receivedDevices.Values.ToList();

                            var deviceIndex = 0;
                            foreach (var device in receivedTemp)
                            {
                                deviceIndex++;
                                if (token.IsCancellationRequested)
                                {
                                    Logger.ToLog("Cancel request received.", TraceEventType.Information);
                                    break;
                                }

                                busyContentProgress?.Report($"Reading BACnet Device Object for device with serial {device.DeviceId} and address {device.Address}... {deviceIndex}/{receivedTemp.Count}");

                                device.DeviceObject = await ReadDeviceProperties(device.Address, device.DeviceId);
                                // A device joins the refresher only after its DeviceObject has
                                // been read.
                                _refresh.AddDevice(device);
                                _sendDevice?.Report(device);

                                // For example, with 4 devices the value after the second is 0.1 +
                                // 0.9 * 2/4 = 0.55, and after the last it is 1.0.
                                progress.Report(0.1 + 0.9 * ((double)deviceIndex / receivedTemp.Count));
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    // An exception ends the loop; devices processed before it stay in the
                    // refresher.
                    Logger.ToLog($"Exception in ReadDeviceProperties! Message: {e1.Message}");
                    return;
                }

                busyContentProgress?.Report("Searching BACnet Devices finished!");

                Logger.ToLog($"SearchDevices finished! Devices: {_receivedDevices?.Count ?? 0}");
            }
            else
            {
                Logger.ToLog("Enumeration is already running!");
            }
        }



        /// <summary>
        /// As an iterator this body runs only when the result is enumerated. It scans (up to five
        /// blocking attempts) only when no search has filled _receivedDevices yet. Each device then
        /// has its device object read, is subscribed to alarms, and is yielded.
        /// </summary>
        public IEnumerable<IDevice> Enumerate(CancellationToken cancel, IProgress<int> progress)
        {
            if (_isSearching == false)
            {
                if (!cancel.IsCancellationRequested)
                {
                    if (_receivedDevices == null)
                    {
                        Task.Run(async () =>
                        {
                            _receivedDevices = new Dictionary<byte, IBACnetDevice>();

                            // A null progress makes ScanAndWait's ?.Report calls do nothing.
                            IProgress<string> busyContentProgress = null;
                            for (var i = 1; i <= 5; i++)
                            {
                                if (_receivedDevices.Count == 0)
                                {
                                    cancel = await ScanAndWait(busyContentProgress, i, cancel);
                                }
                            }
                        }).GetAwaiter().GetResult();
                    }

                    if (_receivedDevices != null && _receivedDevices.Count > 0)
                    {
                        var receivedTemp = _receivedDevices.Values.ToList();

                        foreach (IBACnetDevice device in receivedTemp)
                        {
                            if (cancel.IsCancellationRequested)
                            {
                                Logger.ToLog("Cancel request received.", TraceEventType.Information);
                                break;
                            }

                            Task.Run(async () =>
                            {
                                device.DeviceObject = await ReadDeviceProperties(device.Address, device.DeviceId);
                            }).GetAwaiter().GetResult();
                            // Subscribes at the device's address to Notification Class object
                            // instance 0.
                            SubscribeAlarm(device.Address, new BacnetObjectId(BacnetObjectTypes.OBJECT_NOTIFICATION_CLASS, 0));

                            // The consumer gets each device after its object is read; stopping the
                            // enumeration early leaves the remaining devices unread and
                            // unsubscribed.
                            yield return device;
                        }
                    }
                }
                // With yield, this line runs only if the consumer enumerates to the end.
                Logger.ToLog($"Enumeration finished! Devices: {_receivedDevices?.Count ?? 0}");
            }
            else
            {
                Logger.ToLog("Enumeration is already running!");
            }
        }

        /// <summary>
        /// One discovery attempt. It broadcasts Who-Is, then waits for replies to go quiet, and
        /// reopens the port if nothing answered. The token is returned unchanged.
        /// </summary>
        private async Task<CancellationToken> ScanAndWait(IProgress<string> busyContentProgress, int attempt, CancellationToken cancel)
        {
            try
            {
                busyContentProgress?.Report($"Start searching BACnet devices! Attempt {attempt} ...");

                // For example, _maxMaster of 127 gives a 1270 ms pause before broadcasting.
                await Task.Delay(_maxMaster*10);

                // Set after the pause, so I-Am replies arriving during it are not added.
                _isSearching = true;

                // Resetting here makes the quiet-period check count from the broadcast, not from
                // an older reply.
                lastReceived = DateTime.Now;
                // Three Who-Is broadcasts, each followed by a 2 s wait, so about 6 s with no stop
                // condition.
                await RepeatActionEvery(() => _bacnet_client.WhoIs(), null, TimeSpan.FromMilliseconds(2000), 3, cancel);
                // Then reports status every second for up to 20 s, stopping early once
                // EnumerationPause() ms have passed since the last I-Am; the check runs after each
                // 1 s wait.
                await RepeatActionEvery(() => { busyContentProgress?.Report($"Searching devices (attempt {attempt}).... Found {_receivedDevices.Count} devices."); },
                    () => (lastReceived.AddMilliseconds(EnumerationPause()) < DateTime.Now), TimeSpan.FromMilliseconds(1000), 20, cancel);

                // With no replies, the port is closed for 2 s and reopened before the next
                // attempt.
                if (_receivedDevices.Count == 0)
                {
                    Close();
                    await Task.Delay(2000);
                    Open();
                }

                Logger.ToLog($"Searching finished (attempt {attempt})! Found: {_receivedDevices.Count} devices", TraceEventType.Verbose);
            }
            catch (Exception e1)
            {
                // Replacing the dictionary discards this attempt's devices, so the caller sees
                // zero and may try again.
                _receivedDevices = new Dictionary<byte, IBACnetDevice>();
                Logger.ToLog(e1, $"Exception in Search (attempt {attempt})! Message: {e1.Message}", TraceEventType.Error);
            }
            finally
            {
                // Cleared on every path so OnIam stops adding devices and the search methods no
                // longer see a search running.
                _isSearching = false;
            }

            return cancel;
        }

        /// <summary>
        /// Blocks until FwPrepare finishes and writes the outcome to device.Status. Any exception
        /// counts as a failure and returns false, including the one raised when Device is not a
        /// BACnetDevice and _device is null.
        /// </summary>
        public bool Prepare(IBootloaderDevice device)
        {
            var _device = device.Device as BACnetDevice;
            return Task.Run(async () =>
            {
                device.Status = "Preparing Flash...";
                bool ok = false;
                try
                {
                    ok = await FwPrepare(_device.Address);
                    device.Status = ok ? $"Preparation Success!" : $"Preparation Failed!";
                }
                catch (Exception e1)
                {
                    device.Status = $"Preparation Failed!";
                    Logger.ToLog(e1, $"Preparation Failed! Message: {e1.Message}", TraceEventType.Error);
                    ok = false;
                }
                return ok;
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Blocks the caller until the single-device upgrade completes; UpgradeOne catches its own
        /// errors and reports them through device.Status.
        /// </summary>
        public void Upgrade(List<byte> firmwareData, IBootloaderDevice device, INotification<double> notification, double currentProgress, int devicesCount)
        {
            Task.Run(async () =>
            {
                await UpgradeOne(firmwareData, device, notification, currentProgress, devicesCount);
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Upgrades a snapshot of the list one device at a time, with a 2 s pause after each,
        /// passing zero for currentProgress and devicesCount.
        /// </summary>
        public void BroadcastUpgrade(List<byte> firmwareData, ObservableCollection<IBootloaderDevice> devices, INotification<double> notification, INotification<string> firmwareUpgradeBusyContentNotification)
        {
            Task.Run(async () =>
            {
                foreach (var _ in devices.ToList())
                {
                    _.Status = "Updating...";
                    await UpgradeOne(firmwareData, _, notification, 0, 0);
                    await Task.Delay(2000);
                }
            }).GetAwaiter().GetResult();
        }

        private async Task UpgradeOne(List<byte> firmwareData, IBootloaderDevice device, INotification<double> notification, double currentProgress, int devicesCount)
        {
            var _device = device.Device as BACnetDevice;
            var cnt = 1;
            // Progress is scaled over all devices: 1000 bytes and 4 devices give 4000, so 500 sent
            // bytes add 0.125 to currentProgress.
            var progressMaximum = firmwareData.Count * devicesCount;
            try
            {
                device.Status = "Updating...";
                // Data is sent in pieces limited by the device's MaxAPDU; the callback receives
                // the bytes sent so far and the total.
                await FwSend(_device.Address, firmwareData, (int)_device.MaxAPDU, (p, c) =>
                {
                    device.Status = $"Sent bytes {p}/{c}";
                    notification?.NotifyObservers(((double)p / progressMaximum) + currentProgress);
                    // cnt is one more than the callbacks seen so far, so the failure status names
                    // the block that was being sent.
                    cnt++;
                });
                // The update command runs only after all data has been sent; on success the device
                // re-reads its firmware version.
                if (await FwUpdate(_device.Address))
                {
                    device.Status = $"Firmware Upload Finished!";
                    device.Device.RefreshFirmwareVersion();
                }
                else
                {
                    device.Status = $"Firmware Upload Failed!";
                }
            }
            catch (Exception e1)
            {
                device.Status = $"Update Failed on block {cnt}";
                Logger.ToLog(e1, $"Preparation Failed! Message: {e1.Message}", TraceEventType.Error);
            }
        }

        /// <summary>
        /// The refresher is stopped and the port closed only when active, but the refresher is
        /// disposed in every case.
        /// </summary>
        public void Dispose()
        {
            if (IsActive())
            {
                StopRefreshingDevices();
                Close();
            }
            _refresh.Dispose();
        }

        #endregion

        #region Interface IBACnetProtocol

        /// <summary>
        /// Three stages: read the device's object list and join it with AllProperties and the
        /// version and model readers, read those objects' properties, then flatten and join the
        /// results into properties bound to the single read and write methods. Any exception is
        /// logged and gives null with LastOperationStatus false.
        /// </summary>
        public List<IProperty> ReadAllPropertiesForDevice(BacnetAddress adr, uint deviceId, Func<string> versionReader, Func<string> modelReader)
        {
            try
            {
                List<BacnetValue> values = Task.Run(async () => await ReadDeviceObjects(adr, deviceId)).GetAwaiter().GetResult().JoinValues(AllProperties, versionReader, modelReader).ToList();

                IList<BacnetValueExt> bacnetValues = Task.Run(async () => await ReadDeviceObjectsProperties(adr, values)).GetAwaiter().GetResult();
                List<BacnetValueExtFlattened> bacnetValues1 = bacnetValues.SelectMany(c => c.Flatten()).ToList();

                LastOperationStatus = true;

                return bacnetValues1.JoinProperties(adr, deviceId, AllProperties, ReadPropertyForDevice, WritePropertyForDevice, versionReader, modelReader);
            }
            catch (Exception e1)
            {
                Logger.ToLog(e1, $"Exception in ReadAllPropertiesForDevice! Message: {e1.Message}", TraceEventType.Error);
                LastOperationStatus = false;
                return null;
            }
        }

        public void ReadPropertyForDevice(BACnetProperty property)
        {
            try
            {
                // A null property returns without touching LastOperationStatus.
                if (property == null)
                    return;

                var objectId = new BacnetObjectId(property.ObjectType, property.ObjectInstance);

                var vals = new List<BacnetPropertyValue>();
                var ret = Task.Run(async () =>
                    await _wire.ReadProperty(property.BAddress, objectId,  property.PropertyIdentifier, vals)).GetAwaiter().GetResult();

                LastOperationStatus = ret;
                if (ret)
                {
                    // Only the first returned value is used; it is flattened and joined against
                    // AllProperties to obtain the typed value.
                    property.SetValue(((BACnetProperty)vals[0].Flatten(property.ObjectInstance, property.ObjectType).JoinProperties(property.BAddress, property.DeviceId, AllProperties)).Value);
                }
            }
            catch (Exception e1)
            {
                LastOperationStatus = false;
                Logger.ToLog(e1, $"Exception in ReadPropertyForDevice! Message: {e1.Message}", TraceEventType.Error);
            }
        }

        public bool WritePropertyForDevice(BACnetProperty property)
        {
            try
            {
                if (property == null)
                    return false;

                // Device objects are addressed by DeviceId as their instance, all others by
                // ObjectInstance.
                var objectId = property.ObjectType != BacnetObjectTypes.OBJECT_DEVICE ?
                    new BacnetObjectId(property.ObjectType, property.ObjectInstance) :
                    new BacnetObjectId(property.ObjectType, property.DeviceId);

                var vals = new List<BacnetPropertyValue>();
                // uint.MaxValue is the BACnet "all elements" array index, so the whole property is
                // written with the single BValue.
                var now = new BacnetPropertyValue { property = new BacnetPropertyReference((uint)property.PropertyIdentifier, uint.MaxValue), value = new List<BacnetValue> { property.BValue } };
                var ret = Task.Run(async () => await _wire.WriteProperty(property.BAddress, objectId, now)).GetAwaiter().GetResult();
                LastOperationStatus = ret;
                return ret;
            }
            catch (Exception e1)
            {
                LastOperationStatus = false;
                Logger.ToLog(e1, $"Exception in ReadPropertyForDevice! Message: {e1.Message}", TraceEventType.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns newserial only when the write succeeds and a re-read under newserial shows an
        /// identifier with that instance; otherwise it returns 0. An exception from ReadSerial
        /// reaches the caller through GetResult.
        /// </summary>
        public uint ChangeSerial(BacnetAddress adr, uint oldserial, uint newserial)
        {
            var changedserial = 0U;

            Task.Run(async () =>
            {


                var objectidentifier = await ReadSerial(adr, oldserial);

                Logger.ToLog($"Change serial from {objectidentifier.value.First().Value} to {newserial}.");
                var now = new BacnetPropertyValue { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, uint.MaxValue), value = new List<BacnetValue> { new BacnetValue(BacnetObjectTypes.OBJECT_DEVICE, newserial) } };
                // Writes PROP_OBJECT_IDENTIFIER on the object named by its current identifier,
                // giving it a Device identifier with the new instance.
                var retW = await _wire.WriteProperty(adr, (BacnetObjectId)objectidentifier.value.First().Value, now);

                if (retW)
                {
                    Logger.ToLog("Serial changed.");

                    // The re-read is addressed by newserial because the device object now answers
                    // under its new instance.
                    var objectidentifierAgain = await ReadSerial(adr, newserial);

                    if ((objectidentifierAgain?.value.First()?.Value is BacnetObjectId objectidentifierCasted) && (objectidentifierCasted.instance == newserial))
                    {
                        Logger.ToLog("Writing new serial verified. Printing all properties again.");
                        // The device properties are read again under the new serial before success
                        // is recorded.
                        var vals1 = await ReadDeviceProperties(adr, newserial);
                        changedserial = newserial;
                    }
                }
            }).GetAwaiter().GetResult();

            return changedserial;
        }

        /// <summary>
        /// Finds PROP_OBJECT_IDENTIFIER among the device properties read under oldserial, throwing
        /// when it is absent.
        /// </summary>
        private async Task<BacnetPropertyValue> ReadSerial(BacnetAddress adr, uint oldserial)
        {
            var props = (await ReadDeviceProperties(adr, oldserial)).ToList();

            if (props == null || props.Count == 0 || !props.Any(c => c.property.propertyIdentifier == (uint) BacnetPropertyIds.PROP_OBJECT_IDENTIFIER))
                throw new Exception("Wrong properties!");

            return props.First(c => c.property.propertyIdentifier == (uint)BacnetPropertyIds.PROP_OBJECT_IDENTIFIER);
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Node notify event
        /// </summary>
        /// <param name="propertyName"></param>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Bubbling events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceRefreshed(object sender, DeviceRefreshEventArgs e)
        {
            OnDeviceRefresh?.Invoke(sender, e);
        }

        /// <summary>
        /// Called for each I-Am reply. Replies from an address byte above _maxMaster are ignored.
        /// Other replies refresh lastReceived even outside a search, but a device is added only
        /// while searching and only for a new address byte.
        /// </summary>
        protected override void OnIam(BacnetClient sender, BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId)
        {
            Logger.ToLog($"Found device { deviceId } - {adr.adr[0]}!", TraceEventType.Information);

            if (adr.adr[0] > _maxMaster)
            {
                Logger.ToLog($"Skipping device { deviceId } - {adr.adr[0]}!", TraceEventType.Information);
                return;
            }

            lastReceived = DateTime.Now;
            received++;

            Logger.ToLog($"Adding device { deviceId } - {adr.adr[0]}!", TraceEventType.Information);
            if (_receivedDevices == null)
                _receivedDevices = new Dictionary<byte, IBACnetDevice>();
            if (!_receivedDevices.ContainsKey(adr.adr[0]) && _isSearching)
            {
                var dev = new BACnetDevice(adr, deviceId, maxAPDU, segmentation, vendorId, this);
                _receivedDevices.Add(adr.adr[0], dev);
                // Reported at once, before its properties are read.
                _sendDevice?.Report(dev);
            }
        }


        /// <summary>
        /// Runs the action, then waits one interval, and repeats. The stop condition is checked
        /// only after each wait, so the action always runs at least once. Repetitions of zero or
        /// less mean no limit; for example, 3 repetitions run the action three times over about
        /// three intervals.
        /// </summary>
        private static async Task RepeatActionEvery(Action action, Func<bool> stopCondition, TimeSpan interval, int repetitions, CancellationToken cancellationToken)
        {
            var counter = 0;
            while (true)
            {
                action();

                var task = Task.Delay(interval, cancellationToken);
                try
                {
                    await task;
                }
                catch (TaskCanceledException)
                {
                    // Cancellation ends the loop quietly, so the caller carries on. With a token
                    // already cancelled, the action still runs once before the delay fails.
                    break;
                }

                counter++;
                if (stopCondition != null)
                {
                    if (stopCondition())
                        return;
                }

                if (repetitions > 0 && counter >= repetitions)
                {
                    return;
                }
            }
        }

        #endregion
    }
}
