/*
 * Drives a BACnet MS/TP client on a serial port. Open builds the transport and client, waits two
 * seconds, hooks the client's events and wraps it in a ProtocolBaseWire. Close releases the wire,
 * unhooks the events and disposes the client, and IsActive and every read or write below depend on
 * that state. Object-list and property reads try a whole-array or multiple-property read first,
 * then fall back to smaller reads. Firmware update runs FwPrepare, FwSend, FwUpdate, then FwReset.
 * Received messages, acks, aborts and errors stamp _lastMessage, which LastReceived exposes and
 * WaitForSilence polls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.BACnet;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public partial class ProtocolBase
    {
        protected readonly string _portName;
        protected readonly uint _baudRate;
        protected readonly uint _timeout;
        protected readonly Byte _sourceAddress;
        protected readonly byte _maxMaster;
        /// <summary>
        /// Fixed at 2 by the constructor and passed to every BacnetClient that Open creates.
        /// </summary>
        protected readonly int _retries;
        /// <summary>
        /// Non-null exactly while the connection is open, since IsActive tests only this field;
        /// Open sets it and Close clears it.
        /// </summary>
        protected BacnetClient _bacnet_client = null;
        /// <summary>
        /// Built last in Open from the current client, so a non-null wire means the client started
        /// and all handlers were hooked.
        /// </summary>
        protected ProtocolBaseWire _wire = null;

        protected DateTime lastReceived = DateTime.Now;
        protected int received = 0;
        /// <summary>
        /// Device instance this side announces in I-Am replies; OnWhoIsHandler compares it against
        /// the Who-Is range.
        /// </summary>
        protected uint myId = 4000;

        /// <summary>
        /// Starts at construction time, so WaitForSilence treats a fresh object as having just
        /// heard a message.
        /// </summary>
        DateTime _lastMessage = DateTime.Now;
        /// <summary>
        /// Pause per baud rate, read by EnumerationPause; only these six exact rates are listed.
        /// </summary>
        Dictionary<uint, int> _enumerationPauses = new Dictionary<uint, int>() { {9600, 10000 }, {19200, 8000 }, { 38400, 6000 }, { 57600, 4000 }, { 76800, 3000 }, { 115200, 2000 } };

        public event COVEventEventHandler COVEvent;

        /// <summary>
        /// Only the port name, baud rate, timeout, source address and max master are kept; the
        /// other serial settings go unused.
        /// </summary>
        public ProtocolBase(string portName, uint baudRate, uint dataBits,
            Parity parity, StopBits stopBits, uint timeout, byte sourceAddress, byte maxMaster)
        {
            _portName = portName;
            _baudRate = baudRate;
            _timeout = timeout;
            _sourceAddress = sourceAddress;
            _maxMaster = maxMaster;
            _retries = 2;
        }

        public DateTime LastReceived
        {
            // Reports the last traffic stamp, not the lastReceived field, which nothing in this
            // class updates.
            get { return _lastMessage; }
        }

        public virtual void Open()
        {
            // The uint timeout is cast to int, so values above int.MaxValue would wrap to
            // negative.
            Open((int)_timeout);
        }

        public virtual void Open(int timeout)
        {
            try
            {
                // A second Open on an active object does nothing, so the running client and its
                // handlers are never hooked twice.
                if (!IsActive())
                {
                    BacnetMstpProtocolTransport comm = new BacnetMstpProtocolTransport(_portName,
                        (int)_baudRate, _sourceAddress, _maxMaster, 1);
                    _bacnet_client = new BacnetClient(comm, timeout, _retries);

                    _bacnet_client.Start();
                    // Blocks the calling thread for two seconds after Start, before any handler is
                    // attached, so traffic in that window reaches no handler here.
                    Task.Run(async () => { await Task.Delay(2000); }).GetAwaiter().GetResult();

                    _bacnet_client.OnWhoIs += new BacnetClient.WhoIsHandler(OnWhoIsHandler);
                    _bacnet_client.OnEventNotify += new BacnetClient.EventNotificationCallbackHandler(OnEventNotifyHandler);
                    _bacnet_client.OnCOVNotification += new BacnetClient.COVNotificationHandler(OnCOVNotificationHandler);
                    _bacnet_client.Transport.MessageRecieved += new MessageRecievedHandler(OnMessageReceived);
                    _bacnet_client.OnComplexAck += new BacnetClient.ComplexAckHandler(OnComplexAck);
                    _bacnet_client.OnSimpleAck += new BacnetClient.SimpleAckHandler(OnSimpleAck);
                    _bacnet_client.OnAbort += new BacnetClient.AbortHandler(OnAbort);
                    _bacnet_client.OnError += new BacnetClient.ErrorHandler(OnError);
                    _bacnet_client.OnIam += new BacnetClient.IamHandler(OnIam);

                    // Assigned only after all handlers are attached; the catch below relies on a
                    // null wire meaning setup did not finish.
                    _wire = new ProtocolBaseWire(_bacnet_client);
                }
            }
            catch (Exception e)
            {
                // A failure after the client was created but before the wire was built disposes
                // that half-opened client, so IsActive reports false and a later Open can retry.
                if (_wire == null && _bacnet_client != null)
                {
                    try { _bacnet_client.Dispose(); } catch { }
                    _bacnet_client = null;
                }
                // The cause is kept as the inner exception, and the port name is added to the
                // message.
                throw new Exception(string.Format("Error while opening connection on port {0}. Message: {1}", _portName, e.Message), e);
            }
        }

        public virtual void Close()
        {
            try
            {
                if (IsActive())
                {
                    // The wire is dropped first, so reads started after this point fail on a null
                    // wire instead of using a client that is being disposed.
                    _wire = null;

                    _bacnet_client.OnWhoIs -= OnWhoIsHandler;
                    _bacnet_client.OnEventNotify -= OnEventNotifyHandler;
                    _bacnet_client.OnCOVNotification -= OnCOVNotificationHandler;
                    _bacnet_client.Transport.MessageRecieved -= OnMessageReceived;
                    _bacnet_client.OnComplexAck -= OnComplexAck;
                    _bacnet_client.OnSimpleAck -= OnSimpleAck;
                    _bacnet_client.OnAbort -= OnAbort;
                    _bacnet_client.OnError -= OnError;
                    _bacnet_client.OnIam -= OnIam;

                    // Handlers are removed before Dispose, so nothing on this object is called
                    // while the client shuts down.
                    _bacnet_client.Dispose();
                    _bacnet_client = null;
                    // Blocks for half a second after disposing, so an immediate Open does not find
                    // the port still held.
                    Task.Run(async () => { await Task.Delay(500); }).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Error while closing connection on port {0}. Message: {1}", _portName, e.Message), e);
            }
        }

        public virtual bool IsActive()
        {
            return _bacnet_client != null;
        }

        public int EnumerationPause()
        {
            // Example: 38400 gives 6000 and 115200 gives 2000. A rate not in the table, such as
            // 4800, gives 3500.
            if (_enumerationPauses.ContainsKey(_baudRate))
                return _enumerationPauses[_baudRate];
            else
                return 3500;
        }

        public async Task<IList<BacnetValue>> ReadDeviceObjects(BacnetAddress adr, UInt32 deviceId)
        {
            IList<BacnetValue> values = new List<BacnetValue>();
            BacnetObjectId objectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId);


            // Array index uint.MaxValue asks for the whole object-list array in one read; the
            // fallback below is used only when that read fails.
            if (await _wire.ReadValue(adr, objectId, BacnetPropertyIds.PROP_OBJECT_LIST, values, 0, uint.MaxValue))
            {
                return values;
            }
            else
            {
                // Index 0 of a BACnet array holds its length, so this read returns the element
                // count instead of the elements.
                if (!await _wire.ReadValue(adr, objectId, BacnetPropertyIds.PROP_OBJECT_LIST, values, 0, 0))
                    return null;

                if (values.Count == 0)
                    return null;

                if (values[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
                    return null;

                // The count is taken from the first value, and the list is cleared so that it
                // holds only object ids for the element reads.
                uint numberOfObjects = (uint)values[0].Value;
                values.Clear();

                // Example: a count of 3 reads elements 1, 2 and 3 one at a time, each appending to
                // values. A count of 0 returns an empty list, not null. A failed element read is
                // skipped without notice.
                for (uint i = 1; i <= numberOfObjects; i++)
                {
                    await _wire.ReadValue(adr, objectId, BacnetPropertyIds.PROP_OBJECT_LIST, values, 0, i);
                }
                return values;
            }
        }

        public async Task<IList<BacnetValueExt>> ReadDeviceObjectsProperties(BacnetAddress adr, IList<BacnetValue> values)
        {
            IList<BacnetValueExt> valuesExt = new List<BacnetValueExt>();
            for (int i = 0; i < values.Count; i++)
            {
                IList<BacnetPropertyValue> props = new List<BacnetPropertyValue>();
                // Each value is assumed to hold a BacnetObjectId. The device object is skipped
                // because ReadDeviceProperties reads it separately.
                if (values[i].As<BacnetObjectId>().Type != BacnetObjectTypes.OBJECT_DEVICE)
                {
                    if (await ReadProperties(adr, values[i].As<BacnetObjectId>(), GetBACnetPropertyIds(values[i].As<BacnetObjectId>().Type, true), props, uint.MaxValue))
                    {
                        // Objects whose properties cannot be read are dropped, so the result may
                        // be shorter than the input and its positions need not match.
                        valuesExt.Add(new BacnetValueExt(values[i], props));
                    }
                }
            }

            return valuesExt;
        }

        public async Task<bool> ReadProperties(BacnetAddress adr, BacnetObjectId object_id, BacnetPropertyIds[] property_ids, IList<BacnetPropertyValue> values, uint array_index = uint.MaxValue)
        {
            var properties = new List<BacnetReadAccessSpecification>();
            // One access specification holds every requested property, each asking for the whole
            // value with index uint.MaxValue.
            properties.Add(new BacnetReadAccessSpecification
            {
                objectIdentifier = object_id,
                propertyReferences = (from BacnetPropertyIds i in property_ids
                                      select new BacnetPropertyReference((uint)i, uint.MaxValue)).ToList()
            });
            IList<BacnetReadAccessResult> localvalues = new List<BacnetReadAccessResult>();
            bool isOk = await _wire.ReadPropertiesMultiple(adr, properties, localvalues);
            // Results are flattened across all access results and appended to the caller's list,
            // which is not cleared first.
            if (isOk && localvalues != null)
            {
                (from c in localvalues
                 from c1 in c.values
                 select c1).ToList().ForEach((c) =>
                 {
                     values.Add(c);
                 });
                return true;
            }
            else
            {
                // Fallback for devices that reject ReadPropertyMultiple; it uses the same
                // specification and the same localvalues list.
                isOk = await _wire.ReadPropertiesOneByOne(adr, properties, localvalues);
                if (isOk && localvalues != null)
                {
                    (from c in localvalues
                     from c1 in c.values
                     select c1).ToList().ForEach((c) =>
                     {
                         values.Add(c);
                     });
                    return true;
                }
            }
            // False only when both the multiple read and the one-by-one read fail; values may
            // still hold nothing in that case.
            return false;
        }

        public async Task<bool> FwPrepare(BacnetAddress adr)
        {
            await Task.Delay(500);
            IList<BacnetValue> vals = new List<BacnetValue>();
            // Reads the present value of multi-state value instance 19. The cast below assumes the
            // first returned value is a uint.
            if (!await _wire.ReadValue(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), BacnetPropertyIds.PROP_PRESENT_VALUE, vals, 0, 0xFFFFFFFF))
                throw new Exception("Can't read FW update register!");

            // If the value is not already 1, it is set to 1 and given half a second to settle
            // before 2 is written. A failed write of 1 throws; a failed write of 2 returns false.
            if ((uint)vals[0].Value != 1)
            {
                if (!await _wire.WriteValue(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), BacnetPropertyIds.PROP_PRESENT_VALUE,
                    new List<BacnetValue>() { new BacnetValue() { Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, Value = 1U } }, 0, 0xFFFFFFFF))
                    throw new Exception("Can't set FW update register to 1 (Normal)");
                await Task.Delay(500);
            }

            return await _wire.WriteValue(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), BacnetPropertyIds.PROP_PRESENT_VALUE,
                    new List<BacnetValue>() { new BacnetValue() { Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, Value = 2U } }, 0, 0xFFFFFFFF);
        }

        public async Task FwSend(BacnetAddress adr, List<byte> firmwareData, int maxSize, Action<int, int> progress_action)
        {
            // Waits for up to 10 s of bus traffic to stop, then a further fixed 10 s before the
            // first block is sent.
            await WaitForSilence(10000);
            await Task.Delay(10000);
            var position = 0;
            // Each block carries maxSize minus 18 data bytes. Example: maxSize 418 gives 400-byte
            // blocks, so a 1000-byte image goes as 400, 400 and 200. A maxSize below 18 makes the
            // buffer size negative and throws.
            maxSize -= 18;
            var _firmwareData = firmwareData.ToArray();
            var _buffer = new byte[maxSize];
            // An empty image gives a count of 0, so the loop never runs and nothing is written.
            int count = (_firmwareData.Length > maxSize ? maxSize : _firmwareData.Length);
            while (count > 0)
            {
                Array.Copy(_firmwareData, position, _buffer, 0, count);
                // Each block is tried up to 3 times, 20 s apart, until WriteFileRequest returns
                // true; otherwise an IOException stops the transfer.
                if (!Utilities.Retry.Do(() => _bacnet_client.WriteFileRequest(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_FILE, 0), ref position, count, _buffer, 0)).Interval(TimeSpan.FromSeconds(20)).Times(3).Until(i => i).Execute())
                    throw new IOException("Couldn't write file");
                position += count;
                // Next block size: the full block while it fits, then the remainder, then 0.
                // Example with 1000 bytes and 400-byte blocks: after position 800, 800 + 400
                // exceeds 1000, so count is 200; after 1000, count is 0.
                count = (_firmwareData.Length > position ? (_firmwareData.Length > position + maxSize ? maxSize : (_firmwareData.Length - position)) : 0);
                await Task.Delay(10);
                // Progress is reported only when another block follows. For the example above it
                // reports (400, 1000) and (800, 1000), but never the final position.
                if (count > 0)
                {
                    progress_action?.Invoke(position, _firmwareData.Length);
                }
            }
        }

        public async Task<bool> FwUpdate(BacnetAddress adr)
        {
            await Task.Delay(500);
            // After a half-second pause, writes 6 to the same register as FwPrepare and returns
            // whether the write succeeded.
            return await _wire.WriteValue(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), BacnetPropertyIds.PROP_PRESENT_VALUE,
                    new List<BacnetValue>() { new BacnetValue() { Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, Value = 6U } }, 0, 0xFFFFFFFF);
        }

        public async Task FwReset(BacnetAddress adr)
        {
            await Task.Delay(500);
            IList<BacnetValue> vals = new List<BacnetValue>();
            // Writes 1 back to the register, with half a second before and after. The write's
            // result is ignored, so this method does not report a failure.
            await _wire.WriteValue(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), BacnetPropertyIds.PROP_PRESENT_VALUE,
                new List<BacnetValue>() { new BacnetValue() { Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, Value = 1U } }, 0, 0xFFFFFFFF);
            await Task.Delay(500);
        }

        public async Task<IList<BacnetPropertyValue>> ReadVersions(BacnetAddress adr, UInt32 deviceId)
        {
            IList<BacnetPropertyValue> values = new List<BacnetPropertyValue>();
            try
            {
                // Reads the firmware revision and application software version together, through
                // the same multiple-read fallback as ReadProperties.
                bool res = await ReadProperties(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId),
                 new BacnetPropertyIds[] { BacnetPropertyIds.PROP_FIRMWARE_REVISION, BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION }, values);
                if (res)
                    return values;
                else
                    return null;
            }
            catch (Exception e1)
            {
                // Exceptions are logged and turned into null, so callers see a failed read and a
                // thrown read the same way.
                Logger.ToLog(e1, "Exception in ReadVersions! Message: " + e1.Message, TraceEventType.Error);
                return null;
            }
        }

        /// <summary>
        /// Reads the device object: identity, vendor, model, versions and the other properties
        /// that GetBACnetPropertyIds names for it. Returns null when the device cannot be read.
        /// </summary>
        public async Task<IList<BacnetPropertyValue>> ReadDeviceProperties(BacnetAddress adr, UInt32 deviceId)
        {
            IList<BacnetPropertyValue> values = new List<BacnetPropertyValue>();
            try
            {
                // Uses the property set for the device object. An unreadable device and an
                // exception both end in null.
                if (await ReadProperties(adr, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId), GetBACnetPropertyIds(BacnetObjectTypes.OBJECT_DEVICE, true), values))
                    return values;
                return null;
            }
            catch (Exception e1)
            {
                Logger.ToLog(e1, "Exception in ReadDeviceProperties! Message: " + e1.Message, TraceEventType.Error);
                return null;
            }
        }

        /// <summary>
        /// The properties read of an object of the given type: for the device object its
        /// description, otherwise the present value, with the units of analog objects. Every
        /// caller passes withUnits as true, so the units are always read.
        /// </summary>
        protected static BacnetPropertyIds[] GetBACnetPropertyIds(BacnetObjectTypes type, bool withUnits)
        {
            // The withUnits flag is not consulted; only the object type picks the list.
            switch (type)
            {
                case BacnetObjectTypes.OBJECT_DEVICE:
                    return new[]
                    {
                        BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, BacnetPropertyIds.PROP_OBJECT_TYPE, BacnetPropertyIds.PROP_OBJECT_NAME,
                        BacnetPropertyIds.PROP_VENDOR_NAME, BacnetPropertyIds.PROP_VENDOR_IDENTIFIER, BacnetPropertyIds.PROP_MODEL_NAME,
                        BacnetPropertyIds.PROP_FIRMWARE_REVISION, BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION,
                        BacnetPropertyIds.PROP_PROTOCOL_VERSION, BacnetPropertyIds.PROP_SYSTEM_STATUS,
                        BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED, BacnetPropertyIds.PROP_APDU_TIMEOUT,
                        BacnetPropertyIds.PROP_NUMBER_OF_APDU_RETRIES, BacnetPropertyIds.PROP_LOCATION, BacnetPropertyIds.PROP_DESCRIPTION
                    };
                case BacnetObjectTypes.OBJECT_ANALOG_INPUT:
                case BacnetObjectTypes.OBJECT_ANALOG_OUTPUT:
                case BacnetObjectTypes.OBJECT_ANALOG_VALUE:
                    return new[] { BacnetPropertyIds.PROP_PRESENT_VALUE, BacnetPropertyIds.PROP_UNITS };
                // Every other object type, including the binary and multi-state ones, is read for
                // its present value only.
                default:
                    return new[] { BacnetPropertyIds.PROP_PRESENT_VALUE };
            }
        }

        public bool ReinitializeRequest(BacnetAddress adr, BacnetReinitializedStates state, string password)
        {
            int retry = 3;
            // A single request is started and reused across retries; the using block disposes it
            // on every return path.
            using (BacnetAsyncResult res = (BacnetAsyncResult)_bacnet_client.BeginReinitializeRequest(adr, state, password, true, 0))
            {
                for (int i = 0; i < retry; i++)
                {
                    // Each attempt waits up to _timeout milliseconds. Example: with 1000 the call
                    // gives up after about 3 s.
                    if (res.WaitForDone((int)_timeout))
                    {
                        Exception ex;
                        // A completed request with an error returns false at once, without a
                        // resend.
                        _bacnet_client.EndReinitializeRequest(res, out ex);
                        if (ex != null)
                            return false;
                        else
                        {
                            return true;
                        }
                    }

                    // Resends only between attempts, so three attempts send the request at most
                    // three times in total.
                    if (i < retry - 1)
                        res.Resend();
                }
            }

            return false;
        }

        protected void OnWhoIsHandler(BacnetClient sender, BacnetAddress adr, int low_limit, int high_limit)
        {
            // A limit of -1 means that side is open. Example: a range of 3000 to 5000 gets a reply
            // for instance 4000, and a range of 0 to 100 gets none.
            if (low_limit != -1 && myId < low_limit)
                return;

            if (high_limit != -1 && myId > high_limit)
                return;


            // Replies with segmentation support in both directions and the fixed instance from
            // myId.
            sender.Iam(myId, BacnetSegmentations.SEGMENTATION_BOTH, null);
        }

        protected void OnCOVNotificationHandler(BacnetClient sender, BacnetAddress adr, byte invokeId,
            uint subscriberProcessIdentifier, BacnetObjectId initiatingDeviceIdentifier,
            BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool needConfirm,
            ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments)
        {
            // Each property in one notification is printed and raised as its own COVEvent. The
            // print reads value.value[0], so it expects at least one value per property.
            foreach (BacnetPropertyValue value in values)
            {
                Console.WriteLine("COV!!! ... Address: " + adr.ToString() + " PropId: '" +
                    (BacnetPropertyIds)value.property.propertyIdentifier + "' Value: '" +
                    value.value[0].ToString() + "'");

                OnCOVEvent(adr, monitoredObjectIdentifier, value);

            }
        }

        protected void OnEventNotifyHandler(BacnetClient sender, BacnetAddress adr, BacnetEventNotificationData data)
        {
            // Builds a key from the sender address and the initiating and event object ids, and
            // uses it only for the console line; no event is raised here.
            string full_id = adr.ToString() + ":" + data.initiatingObjectIdentifier.type.ToString() +
                ":" + data.initiatingObjectIdentifier.instance.ToString() + ":"
                + data.eventObjectIdentifier.type.ToString() + ":" + data.eventObjectIdentifier.instance.ToString();
            Console.WriteLine("EVENT!!!" + full_id + " " + data.fromState.ToString() + " to " + data.toState.ToString() +
                " " + data.notifyType.ToString());

        }

        protected virtual void OnCOVEvent(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyValue value)
        {
            // The null check keeps a notification with no subscribers from throwing.
            if (COVEvent != null)
                COVEvent(this, new COVEventArgs(adr, objectId, value));
        }

        protected void OnMessageReceived(IBacnetTransport sender, byte[] msg, int msg_len, int header_len, BacnetAddress adr)
        {
            // This handler and the ack, abort and error handlers below all stamp the same time, so
            // any of them resets the silence that WaitForSilence waits for.
            _lastMessage = DateTime.Now;
        }

        protected void OnComplexAck(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, BacnetConfirmedServices service, byte invokeId, byte[] buffer, int offset, int length)
        {
            _lastMessage = DateTime.Now;
        }

        protected void OnSimpleAck(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, BacnetConfirmedServices service, byte invokeId, byte[] data, int dataOffset, int dataLength)
        {
            _lastMessage = DateTime.Now;
        }

        protected void OnAbort(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, byte invokeId, byte reason, byte[] buffer, int offset, int length)
        {
            _lastMessage = DateTime.Now;
        }

        protected void OnError(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, BacnetConfirmedServices service, byte invokeId, BacnetErrorClasses errorClass, BacnetErrorCodes errorCode, byte[] buffer, int offset, int length)
        {
            _lastMessage = DateTime.Now;
        }

        /// <summary>
        /// Empty so that derived classes can react to I-Am replies; Open and Close hook and unhook
        /// it with the other handlers.
        /// </summary>
        protected virtual void OnIam(BacnetClient sender, BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId)
        {
        }

        public void SubscribeAlarm(BacnetAddress adr, BacnetObjectId objectId)
        {
            try
            {
                IList<BacnetValue> values = new List<BacnetValue>();
                BacnetBitString RecipientFromState = new BacnetBitString();
                BacnetBitString RecipientFromNotifyTypeFilter = new BacnetBitString();
                // Sets the first seven bits of one bit string and the first three bits of the
                // other, passing both to the single recipient entry.
                for (byte i = 0; i < 7; i++) RecipientFromState.SetBit(i, true);
                for (byte i = 0; i < 3; i++) RecipientFromNotifyTypeFilter.SetBit(i, true);
                DeviceReportingRecipient drr = new DeviceReportingRecipient(RecipientFromState, new DateTime(2018, 4, 11, 0, 0, 0),
                    new DateTime(2018, 4, 11, 23, 59, 59, 99), new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, 0), 5,
                    false, RecipientFromNotifyTypeFilter);
                // The recipient is given an MS/TP address with a one-byte MAC.
                drr.adr = new BacnetAddress(BacnetAddressTypes.MSTP, 0, new byte[1]);
                values = new List<BacnetValue>() { new BacnetValue(drr) };
                // Writes the one-entry list to the recipient-list property of objectId on the
                // device at adr. Any exception is logged and not rethrown, so callers get no
                // failure signal.
                _bacnet_client.WritePropertyRequest(adr, objectId, BacnetPropertyIds.PROP_RECIPIENT_LIST, values, 0);
            }
            catch (Exception e1)
            {
                var strerror = e1.Message;
                Logger.ToLog(e1, "Exception in SubscribeAlarm! Message: " + strerror, TraceEventType.Error);
            }

        }

        public void SubscribeCOV(BacnetAddress adr, BacnetObjectId objectId, uint lifetime = 36000)
        {
            try
            {
                // Process identifier 0 with the cancel flag false; the first false also asks for
                // unconfirmed notifications. Errors are logged, not thrown.
                _bacnet_client.SubscribeCOVRequest(adr, objectId, 0, false, false, lifetime);
            }
            catch (Exception e)
            {
                var strerror = e.Message;
                Logger.ToLog(e, "Exception in SubscribeCOV! Message: " + strerror, TraceEventType.Error);
            }
        }

        public void UnSubscribeCOV(BacnetAddress adr, BacnetObjectId objectId)
        {
            try
            {
                // The same process identifier 0 as SubscribeCOV, with the cancel flag true, ends
                // that subscription.
                _bacnet_client.SubscribeCOVRequest(adr, objectId, 0, true, false, 0);
            }
            catch (Exception e)
            {
                var strerror = e.Message;
                Logger.ToLog(e, "Exception in UnSubscribeCOV! Message: " + strerror, TraceEventType.Error);
            }
        }

        public async Task WaitForSilence(int timeout = 1000)
        {
            // The deadline is fixed before the first pause, so the call always waits at least 1 s,
            // even with a timeout of 0.
            var until = DateTime.Now.AddMilliseconds(timeout);
            await Task.Delay(1000);
            // Ends once 1 s has passed with no stamped traffic, or once the deadline passes.
            // Checks happen every second, so a 10000 ms timeout on a busy bus returns after about
            // 10 s.
            while (DateTime.Now < _lastMessage.AddMilliseconds(1000) && DateTime.Now < until)
            {
                await Task.Delay(1000);
            }
        }
    }
}
