// Stand-in for the BACnet stack (System.IO.BACnet), written from the callers in
// Dorrevia.MiniScada.Protocol.BACnet. Not the original library: a client that sends the requests
// those callers make over a transport (the MS/TP serial one) and reads the replies, encoded as
// the standard has them (NPDU without routing, unsegmented APDUs). A confirmed request that no
// device answers is sent again up to the number of retries and then fails: a TimeoutException
// for the Task methods, false for the others, as on a real bus.
using System.Collections.Generic;
using System.IO.BACnet.Serialize;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace System.IO.BACnet
{
    public class BacnetClient : IDisposable
    {
        public delegate void WhoIsHandler(BacnetClient sender, BacnetAddress adr, int low_limit, int high_limit);
        public delegate void IamHandler(BacnetClient sender, BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId);
        public delegate void COVNotificationHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier,
            BacnetObjectId initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool needConfirm,
            ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments);
        public delegate void EventNotificationCallbackHandler(BacnetClient sender, BacnetAddress adr, BacnetEventNotificationData data);
        public delegate void ComplexAckHandler(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, BacnetConfirmedServices service, byte invokeId, byte[] buffer, int offset, int length);
        public delegate void SimpleAckHandler(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, BacnetConfirmedServices service, byte invokeId, byte[] data, int dataOffset, int dataLength);
        public delegate void AbortHandler(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, byte invokeId, byte reason, byte[] buffer, int offset, int length);
        public delegate void ErrorHandler(BacnetClient sender, BacnetAddress adr, BacnetPduTypes type, BacnetConfirmedServices service, byte invokeId,
            BacnetErrorClasses errorClass, BacnetErrorCodes errorCode, byte[] buffer, int offset, int length);

        public event WhoIsHandler OnWhoIs;
        public event IamHandler OnIam;
        public event COVNotificationHandler OnCOVNotification;
        public event EventNotificationCallbackHandler OnEventNotify;
        public event ComplexAckHandler OnComplexAck;
        public event SimpleAckHandler OnSimpleAck;
        public event AbortHandler OnAbort;
        public event ErrorHandler OnError;

        private readonly Dictionary<byte, BacnetAsyncResult> _pending = new Dictionary<byte, BacnetAsyncResult>();
        private int _invokeId;

        /// <param name="timeout">milliseconds to wait for each answer</param>
        /// <param name="retries">how many times an unanswered request is sent again</param>
        public BacnetClient(IBacnetTransport transport, int timeout, int retries)
        {
            Transport = transport ?? throw new ArgumentNullException("transport");
            Timeout = timeout;
            Retries = retries;
        }

        public IBacnetTransport Transport { get; }
        public int Timeout { get; }
        private int Retries { get; }

        public void Start()
        {
            Transport.MessageRecieved += OnMessageRecieved;
            Transport.Start();
        }

        public void Dispose()
        {
            Transport.MessageRecieved -= OnMessageRecieved;
            Transport.Dispose();
            lock (_pending)
            {
                foreach (var res in _pending.Values.ToList())
                    res.Complete(null, new ObjectDisposedException("BacnetClient"));
            }
        }

        #region Unconfirmed services

        public void WhoIs()
        {
            SendUnconfirmed(BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_WHO_IS, new List<byte>(), null);
        }

        /// <param name="receiver">null answers every node</param>
        public void Iam(uint deviceId, BacnetSegmentations segmentation, BacnetAddress receiver)
        {
            var data = new List<byte>();
            ASN1.EncodeApplicationValue(data, new BacnetValue(BacnetObjectTypes.OBJECT_DEVICE, deviceId));
            ASN1.EncodeApplicationValue(data, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)Transport.MaxBufferLength));
            ASN1.EncodeApplicationValue(data, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)segmentation));
            ASN1.EncodeApplicationValue(data, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 0u));
            SendUnconfirmed(BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_I_AM, data, receiver);
        }

        private void SendUnconfirmed(BacnetUnconfirmedServices service, List<byte> data, BacnetAddress receiver)
        {
            var npdu = new List<byte> { 0x01, 0x00, (byte)BacnetPduTypes.PDU_TYPE_UNCONFIRMED_SERVICE_REQUEST, (byte)service };
            npdu.AddRange(data);
            Transport.Send(npdu.ToArray(), npdu.Count, receiver, false);
        }

        #endregion

        #region Confirmed services

        /// <summary>
        /// Reads a property, or one element of it; throws when the device does not answer or
        /// answers with an error.
        /// </summary>
        public Task<IList<BacnetValue>> ReadPropertyAsync(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, byte invokeId = 0, uint arrayIndex = ASN1.BACNET_ARRAY_ALL)
        {
            return Task.Run(() =>
            {
                var data = new List<byte>();
                ASN1.EncodeContextObjectId(data, 0, objectId);
                ASN1.EncodeContextUnsigned(data, 1, (uint)propertyId);
                if (arrayIndex != ASN1.BACNET_ARRAY_ALL)
                    ASN1.EncodeContextUnsigned(data, 2, arrayIndex);
                var reader = Confirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, data);
                reader.ReadContextObjectId(0);
                reader.ReadContextUnsigned(1);
                if (reader.IsContext(2))
                    reader.ReadContextUnsigned(2);
                reader.Expect(3, true);
                return reader.ReadValues(3);
            });
        }

        public bool WritePropertyRequest(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, IEnumerable<BacnetValue> values, byte invokeId = 0)
        {
            var data = new List<byte>();
            ASN1.EncodeContextObjectId(data, 0, objectId);
            ASN1.EncodeContextUnsigned(data, 1, (uint)propertyId);
            ASN1.EncodeOpeningTag(data, 3);
            foreach (var value in values)
                ASN1.EncodeApplicationValue(data, value);
            ASN1.EncodeClosingTag(data, 3);
            return TryConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, data) != null;
        }

        /// <summary>
        /// Reads several properties of several objects at once; properties the device reports an
        /// error for are left out of the result.
        /// </summary>
        public bool ReadPropertyMultipleRequest(BacnetAddress adr, IList<BacnetReadAccessSpecification> properties, out IList<BacnetReadAccessResult> values, byte invokeId = 0)
        {
            values = null;
            var data = new List<byte>();
            foreach (var specification in properties)
            {
                ASN1.EncodeContextObjectId(data, 0, specification.objectIdentifier);
                ASN1.EncodeOpeningTag(data, 1);
                foreach (var reference in specification.propertyReferences)
                {
                    ASN1.EncodeContextUnsigned(data, 0, reference.propertyIdentifier);
                    if (reference.propertyArrayIndex != ASN1.BACNET_ARRAY_ALL)
                        ASN1.EncodeContextUnsigned(data, 1, reference.propertyArrayIndex);
                }
                ASN1.EncodeClosingTag(data, 1);
            }
            var reader = TryConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, data);
            if (reader == null)
                return false;
            try
            {
                var results = new List<BacnetReadAccessResult>();
                while (!reader.AtEnd)
                {
                    var result = new BacnetReadAccessResult { objectIdentifier = reader.ReadContextObjectId(0), values = new List<BacnetPropertyValue>() };
                    reader.Expect(1, true);
                    while (!reader.IsClosing(1))
                    {
                        var reference = new BacnetPropertyReference(reader.ReadContextUnsigned(2), ASN1.BACNET_ARRAY_ALL);
                        if (reader.IsContext(3))
                            reference.propertyArrayIndex = reader.ReadContextUnsigned(3);
                        if (reader.IsOpening(4))
                        {
                            reader.Expect(4, true);
                            result.values.Add(new BacnetPropertyValue { property = reference, value = reader.ReadValues(4) });
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                    reader.Expect(1, false);
                    results.Add(result);
                }
                values = results;
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        public bool WritePropertyMultipleRequest(BacnetAddress adr, ICollection<BacnetReadAccessResult> properties, byte invokeId = 0)
        {
            var data = new List<byte>();
            foreach (var result in properties)
            {
                ASN1.EncodeContextObjectId(data, 0, result.objectIdentifier);
                ASN1.EncodeOpeningTag(data, 1);
                foreach (var value in result.values)
                {
                    ASN1.EncodeContextUnsigned(data, 0, value.property.propertyIdentifier);
                    if (value.property.propertyArrayIndex != ASN1.BACNET_ARRAY_ALL)
                        ASN1.EncodeContextUnsigned(data, 1, value.property.propertyArrayIndex);
                    ASN1.EncodeOpeningTag(data, 2);
                    foreach (var element in value.value)
                        ASN1.EncodeApplicationValue(data, element);
                    ASN1.EncodeClosingTag(data, 2);
                    if (value.priority != 0)
                        ASN1.EncodeContextUnsigned(data, 3, value.priority);
                }
                ASN1.EncodeClosingTag(data, 1);
            }
            return TryConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROP_MULTIPLE, data) != null;
        }

        /// <summary>
        /// Writes count bytes of the buffer to the file object at position; position is set to
        /// where the device says the data went.
        /// </summary>
        public bool WriteFileRequest(BacnetAddress adr, BacnetObjectId objectId, ref int position, int count, byte[] fileBuffer, byte invokeId = 0)
        {
            var data = new List<byte>();
            ASN1.EncodeApplicationValue(data, new BacnetValue(objectId));
            ASN1.EncodeOpeningTag(data, 0);
            ASN1.EncodeApplicationValue(data, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT, position));
            ASN1.EncodeApplicationValue(data, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING, fileBuffer.Take(count).ToArray()));
            ASN1.EncodeClosingTag(data, 0);
            var reader = TryConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_ATOMIC_WRITE_FILE, data);
            if (reader == null)
                return false;
            try
            {
                position = (int)reader.ReadContextUnsigned(0);
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }

        /// <param name="cancel">true withdraws the subscription</param>
        /// <param name="lifetime">seconds, 0 for no end</param>
        public bool SubscribeCOVRequest(BacnetAddress adr, BacnetObjectId objectId, uint subscribeId, bool cancel, bool issueConfirmedNotifications, uint lifetime)
        {
            var data = new List<byte>();
            ASN1.EncodeContextUnsigned(data, 0, subscribeId);
            ASN1.EncodeContextObjectId(data, 1, objectId);
            if (!cancel)
            {
                ASN1.EncodeContextBoolean(data, 2, issueConfirmedNotifications);
                ASN1.EncodeContextUnsigned(data, 3, lifetime);
            }
            return TryConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, data) != null;
        }

        /// <summary>
        /// Sends a restart request and returns at once; the caller waits on the result, may send
        /// it again, and ends it with EndReinitializeRequest.
        /// </summary>
        public IAsyncResult BeginReinitializeRequest(BacnetAddress adr, BacnetReinitializedStates state, string password, bool waitForTransmit, byte invokeId = 0)
        {
            var data = new List<byte>();
            ASN1.EncodeContextUnsigned(data, 0, (uint)state);
            if (!string.IsNullOrEmpty(password))
                ASN1.EncodeContextCharacterString(data, 1, password);
            return BeginConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_REINITIALIZE_DEVICE, data);
        }

        /// <summary>
        /// ex is null when the device accepted the request.
        /// </summary>
        public void EndReinitializeRequest(BacnetAsyncResult result, out Exception ex)
        {
            ex = result.IsCompleted ? result.Error : new TimeoutException("No answer to the restart request");
        }

        private BacnetAsyncResult BeginConfirmed(BacnetAddress adr, BacnetConfirmedServices service, List<byte> data)
        {
            var invokeId = (byte)Interlocked.Increment(ref _invokeId);
            // Not segmented, no segmented answer accepted, answers up to 480 bytes.
            var npdu = new List<byte> { 0x01, 0x04, (byte)BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST, 0x03, invokeId, (byte)service };
            npdu.AddRange(data);
            var result = new BacnetAsyncResult(this, adr, invokeId, npdu.ToArray());
            lock (_pending)
                _pending[invokeId] = result;
            result.Resend();
            return result;
        }

        /// <summary>
        /// Sends the request until it is answered or the retries are spent; returns a reader over
        /// the answer's service data.
        /// </summary>
        private ASN1.Reader Confirmed(BacnetAddress adr, BacnetConfirmedServices service, List<byte> data)
        {
            using (var result = BeginConfirmed(adr, service, data))
            {
                for (var attempt = 0; attempt <= Retries; attempt++)
                {
                    if (result.WaitForDone(Timeout))
                    {
                        if (result.Error != null)
                            throw result.Error;
                        return new ASN1.Reader(result.Result, 0, result.Result.Length);
                    }
                    if (attempt < Retries)
                        result.Resend();
                }
            }
            throw new TimeoutException(string.Format("Device {0} did not answer {1} within {2} ms ({3} tries)", adr, service, Timeout, Retries + 1));
        }

        private ASN1.Reader TryConfirmed(BacnetAddress adr, BacnetConfirmedServices service, List<byte> data)
        {
            try
            {
                return Confirmed(adr, service, data);
            }
            catch (Exception ex) when (ex is TimeoutException || ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
            {
                return null;
            }
        }

        internal void Forget(BacnetAsyncResult result)
        {
            lock (_pending)
            {
                BacnetAsyncResult current;
                if (_pending.TryGetValue(result.InvokeId, out current) && current == result)
                    _pending.Remove(result.InvokeId);
            }
        }

        #endregion

        #region Receiving

        private void OnMessageRecieved(IBacnetTransport sender, byte[] msg, int msg_len, int header_len, BacnetAddress adr)
        {
            try
            {
                var pos = header_len;
                var control = msg[pos + 1];
                pos += 2;
                // Network layer messages are not for the application.
                if ((control & 0x80) != 0)
                    return;
                if ((control & 0x20) != 0)
                    pos += 3 + msg[pos + 2];
                if ((control & 0x08) != 0)
                    pos += 3 + msg[pos + 2];
                if ((control & 0x20) != 0)
                    pos += 1;
                Dispatch(adr, msg, pos, msg_len - pos);
            }
            catch (Exception ex) when (ex is InvalidDataException || ex is IndexOutOfRangeException || ex is ArgumentException)
            {
                // A malformed message is dropped, as the bus would drop it.
            }
        }

        private void Dispatch(BacnetAddress adr, byte[] msg, int offset, int length)
        {
            var type = (BacnetPduTypes)(msg[offset] & 0xF0);
            switch (type)
            {
                case BacnetPduTypes.PDU_TYPE_UNCONFIRMED_SERVICE_REQUEST:
                    Unconfirmed(adr, (BacnetUnconfirmedServices)msg[offset + 1], new ASN1.Reader(msg, offset + 2, length - 2));
                    break;
                case BacnetPduTypes.PDU_TYPE_SIMPLE_ACK:
                    OnSimpleAck?.Invoke(this, adr, type, (BacnetConfirmedServices)msg[offset + 2], msg[offset + 1], msg, offset + 3, length - 3);
                    Answer(adr, msg[offset + 1], new byte[0], null);
                    break;
                case BacnetPduTypes.PDU_TYPE_COMPLEX_ACK:
                    if ((msg[offset] & 0x08) != 0)
                    {
                        Answer(adr, msg[offset + 1], null, new NotSupportedException("Segmented answers are not supported"));
                        break;
                    }
                    OnComplexAck?.Invoke(this, adr, type, (BacnetConfirmedServices)msg[offset + 2], msg[offset + 1], msg, offset + 3, length - 3);
                    var data = new byte[length - 3];
                    Array.Copy(msg, offset + 3, data, 0, data.Length);
                    Answer(adr, msg[offset + 1], data, null);
                    break;
                case BacnetPduTypes.PDU_TYPE_ERROR:
                    var reader = new ASN1.Reader(msg, offset + 3, length - 3);
                    var errorClass = (BacnetErrorClasses)Convert.ToUInt32(reader.ReadApplicationValue().Value);
                    var errorCode = (BacnetErrorCodes)Convert.ToUInt32(reader.ReadApplicationValue().Value);
                    OnError?.Invoke(this, adr, type, (BacnetConfirmedServices)msg[offset + 2], msg[offset + 1], errorClass, errorCode, msg, offset + 3, length - 3);
                    Answer(adr, msg[offset + 1], null, new IOException(string.Format("Device {0} answered with error {1}/{2}", adr, errorClass, errorCode)));
                    break;
                case BacnetPduTypes.PDU_TYPE_REJECT:
                case BacnetPduTypes.PDU_TYPE_ABORT:
                    OnAbort?.Invoke(this, adr, type, msg[offset + 1], msg[offset + 2], msg, offset + 3, length - 3);
                    Answer(adr, msg[offset + 1], null, new IOException(string.Format("Device {0} answered with {1}, reason {2}", adr, type, msg[offset + 2])));
                    break;
            }
        }

        private void Answer(BacnetAddress adr, byte invokeId, byte[] data, Exception error)
        {
            BacnetAsyncResult result;
            lock (_pending)
            {
                if (!_pending.TryGetValue(invokeId, out result) || !result.Address.Equals(adr))
                    return;
                _pending.Remove(invokeId);
            }
            result.Complete(data, error);
        }

        private void Unconfirmed(BacnetAddress adr, BacnetUnconfirmedServices service, ASN1.Reader reader)
        {
            switch (service)
            {
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_I_AM:
                    var deviceId = reader.ReadApplicationValue().As<BacnetObjectId>();
                    var maxApdu = Convert.ToUInt32(reader.ReadApplicationValue().Value);
                    var segmentation = (BacnetSegmentations)Convert.ToUInt32(reader.ReadApplicationValue().Value);
                    var vendorId = Convert.ToUInt16(reader.ReadApplicationValue().Value);
                    OnIam?.Invoke(this, adr, deviceId.instance, maxApdu, segmentation, vendorId);
                    break;
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_WHO_IS:
                    var low = reader.IsContext(0) ? (int)reader.ReadContextUnsigned(0) : -1;
                    var high = reader.IsContext(1) ? (int)reader.ReadContextUnsigned(1) : -1;
                    OnWhoIs?.Invoke(this, adr, low, high);
                    break;
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_COV_NOTIFICATION:
                    var processId = reader.ReadContextUnsigned(0);
                    var initiating = reader.ReadContextObjectId(1);
                    var monitored = reader.ReadContextObjectId(2);
                    var timeRemaining = reader.ReadContextUnsigned(3);
                    var values = new List<BacnetPropertyValue>();
                    reader.Expect(4, true);
                    while (!reader.IsClosing(4))
                    {
                        var value = new BacnetPropertyValue { property = new BacnetPropertyReference(reader.ReadContextUnsigned(0), ASN1.BACNET_ARRAY_ALL) };
                        if (reader.IsContext(1))
                            value.property.propertyArrayIndex = reader.ReadContextUnsigned(1);
                        reader.Expect(2, true);
                        value.value = reader.ReadValues(2);
                        if (reader.IsContext(3))
                            value.priority = (byte)reader.ReadContextUnsigned(3);
                        values.Add(value);
                    }
                    OnCOVNotification?.Invoke(this, adr, 0, processId, initiating, monitored, timeRemaining, false, values, BacnetMaxSegments.MAX_SEG0);
                    break;
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_EVENT_NOTIFICATION:
                    OnEventNotify?.Invoke(this, adr, ReadEventNotification(reader));
                    break;
            }
        }

        /// <summary>
        /// Reads the object ids, notify type and states of an event notification and passes over
        /// its other parts.
        /// </summary>
        private static BacnetEventNotificationData ReadEventNotification(ASN1.Reader reader)
        {
            var data = new BacnetEventNotificationData();
            while (!reader.AtEnd)
            {
                var tag = reader.Peek();
                if (!tag.Context || tag.Opening || tag.Number == 7 || tag.Number == 9 || tag.Number > 11)
                {
                    reader.Skip();
                    continue;
                }
                var value = reader.ReadContextUnsigned(tag.Number);
                switch (tag.Number)
                {
                    case 1: data.initiatingObjectIdentifier = new BacnetObjectId((BacnetObjectTypes)(value >> 22), value & 0x3FFFFF); break;
                    case 2: data.eventObjectIdentifier = new BacnetObjectId((BacnetObjectTypes)(value >> 22), value & 0x3FFFFF); break;
                    case 8: data.notifyType = (BacnetNotifyTypes)value; break;
                    case 10: data.fromState = (BacnetEventStates)value; break;
                    case 11: data.toState = (BacnetEventStates)value; break;
                }
            }
            return data;
        }

        #endregion
    }

    /// <summary>
    /// A confirmed request on its way: it can be sent again and waited on until the device
    /// answers.
    /// </summary>
    public class BacnetAsyncResult : IAsyncResult, IDisposable
    {
        private readonly BacnetClient _client;
        private readonly byte[] _npdu;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);

        internal BacnetAsyncResult(BacnetClient client, BacnetAddress address, byte invokeId, byte[] npdu)
        {
            _client = client;
            Address = address;
            InvokeId = invokeId;
            _npdu = npdu;
        }

        public BacnetAddress Address { get; }
        public byte InvokeId { get; }

        /// <summary>
        /// Service data of the answer; empty for a simple acknowledgement.
        /// </summary>
        public byte[] Result { get; private set; }

        /// <summary>
        /// Set when the device answered with an error, reject or abort.
        /// </summary>
        public Exception Error { get; private set; }

        public bool IsCompleted { get; private set; }
        public WaitHandle AsyncWaitHandle => _done;
        public object AsyncState => null;
        public bool CompletedSynchronously => false;

        public void Resend()
        {
            _client.Transport.Send(_npdu, _npdu.Length, Address, true);
        }

        public bool WaitForDone(int timeout)
        {
            return _done.WaitOne(timeout);
        }

        internal void Complete(byte[] result, Exception error)
        {
            Result = result;
            Error = error;
            IsCompleted = true;
            _done.Set();
        }

        public void Dispose()
        {
            _client.Forget(this);
        }
    }
}
