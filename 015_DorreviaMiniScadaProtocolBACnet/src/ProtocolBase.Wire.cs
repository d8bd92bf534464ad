/*
 * Wraps a BacnetClient in read and write helpers that report success as a bool instead of
 * throwing, logging any exception as a warning. Single-property reads and writes sit at the
 * bottom: ReadProperty and ReadPropertiesOneByOne build on ReadValue, and WriteProperty and
 * WritePropertiesOneByOne build on WriteValue. The two Multiple methods send one combined request
 * straight to the client. Results are appended to lists the caller supplies and never cleared, so
 * anything already in them stays.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO.BACnet;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public class ProtocolBaseWire
    {
        /// <summary>
        /// Set once by the constructor and used by every method; subclasses can reach it because it
        /// is protected.
        /// </summary>
        protected BacnetClient _bacnet_client = null;
        public ProtocolBaseWire(BacnetClient bacnet_client)
        {
            _bacnet_client = bacnet_client ?? throw new ArgumentNullException("bacnet_client");
        }

        /// <summary>
        /// Appends each returned value to the caller's list and returns true; an empty or null
        /// reply adds nothing and returns false.
        /// </summary>
        public async Task<bool> ReadValue(BacnetAddress adr, BacnetObjectId object_id, BacnetPropertyIds property_id, IList<BacnetValue> values, byte invokeId = 0, uint array_index = uint.MaxValue)
        {
            try
            {
                IList<BacnetValue> value = null;
                // uint.MaxValue asks for the whole property, and in that case invokeId is replaced
                // by 0; only an indexed read forwards the caller's invokeId.
                if (array_index == uint.MaxValue)
                    value = await _bacnet_client.ReadPropertyAsync(adr, object_id, property_id, 0, uint.MaxValue);
                else
                    value = await _bacnet_client.ReadPropertyAsync(adr, object_id, property_id, invokeId, array_index);
                // A reply with no values counts as a failed read, so callers never get a true
                // result with nothing appended.
                if (value == null || value.Count == 0)
                    return false;
                foreach (BacnetValue element in value)
                    values.Add(element);
                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and turned into false, so callers see a failed read
                // rather than a throw.
                Logger.ToLog(ex, "Exception in ReadValue! Message: " + ex.Message, TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Returns the client's own result for the write request, or false if it throws.
        /// </summary>
        public async Task<bool> WriteValue(BacnetAddress adr, BacnetObjectId object_id, BacnetPropertyIds property_id, IList<BacnetValue> values, byte invokeId = 0, uint array_index = uint.MaxValue)
        {
            try
            {
                bool result = _bacnet_client.WritePropertyRequest(adr, object_id, property_id, values, 0);
                // Yields once so the method is actually asynchronous, since the client call before
                // it is synchronous.
                await Task.Delay(1);
                return result;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, "Exception in WriteValue! Message: " + ex.Message, TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Reads through ReadValue into a fresh list, so a failed read leaves the caller's list
        /// untouched.
        /// </summary>
        public async Task<bool> ReadProperty(BacnetAddress adr, BacnetObjectId object_id, BacnetPropertyIds property_id, IList<BacnetPropertyValue> values, uint array_index = uint.MaxValue)
        {
            try
            {
                IList<BacnetValue> value = new List<BacnetValue>();
                if (!(await ReadValue(adr, object_id, property_id, value, 0, array_index)))
                    return false;
                // Pairs the values with a reference built from the same property id and array
                // index that were requested.
                values.Add(new BacnetPropertyValue()
                {
                    property = new BacnetPropertyReference((uint)property_id, array_index),
                    value = value
                });
                return true;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, "Exception in ReadProperty! Message: " + ex.Message, TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Issues one combined request for all objects and copies the results into the caller's
        /// list.
        /// </summary>
        public async Task<bool> ReadPropertiesMultiple(BacnetAddress adr, IList<BacnetReadAccessSpecification> properties, IList<BacnetReadAccessResult> values)
        {
            try
            {
                IList<BacnetReadAccessResult> value = null;
                // False when the client reports failure, returns no result list or returns an
                // empty one; nothing is appended in those cases.
                if (!(_bacnet_client.ReadPropertyMultipleRequest(adr, properties, out value, 0) && value != null) || value.Count == 0)
                    return false;
                if (value != null && value.Count > 0)
                {
                    value.ToList().ForEach(c =>
                    {
                        values.Add(c);
                    });
                }
                // Yields once so the method is actually asynchronous after the synchronous
                // request.
                await Task.Delay(1);
                return true;
            }
            catch (Exception ex)
            {
                values = null;
                Logger.ToLog(ex, "ReadPropertyMultipleAsync is not supported!", TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Reads every listed property with its own request and groups the results per object, so
        /// partial results are kept even when some reads fail.
        /// </summary>
        public async Task<bool> ReadPropertiesOneByOne(BacnetAddress adr, IList<BacnetReadAccessSpecification> properties, IList<BacnetReadAccessResult> values)
        {
            try
            {
                IList<BacnetPropertyValue> value = new List<BacnetPropertyValue>();
                int err = 0;
                int read = 0;
                foreach (BacnetReadAccessSpecification element in properties)
                {
                    // A new list per object keeps each object's values separate in its result
                    // entry.
                    value = new List<BacnetPropertyValue>();
                    foreach (BacnetPropertyReference property_id in element.propertyReferences)
                    {
                        // Each property is read as a whole (uint.MaxValue). A failed read only
                        // raises the error count, so the loop goes on with the next property.
                        if (!(await ReadProperty(adr, element.objectIdentifier, property_id.GetPropertyId(), value, uint.MaxValue)))
                            err++;
                        else
                            read++;
                        await Task.Delay(1);
                    }
                    // An object whose reads all failed gets no result entry, so values can hold
                    // fewer entries than properties.
                    if (value != null && value.Count > 0)
                    {
                        values.Add(new BacnetReadAccessResult()
                        {
                            objectIdentifier = element.objectIdentifier,
                            values = value
                        });
                    }
                }
                // Success is decided by the properties read across all objects compared with the
                // failures across all objects. An empty properties list reads nothing and returns
                // false.
                return read > 0 && read > err;
            }
            catch (Exception ex)
            {
                values = null;
                Logger.ToLog(ex, "Exception in ReadPropertiesOneByOne! Message: " + ex.Message, TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Forwards the property id and its value list to WriteValue, always with the
        /// whole-property index.
        /// </summary>
        public async Task<bool> WriteProperty(BacnetAddress adr, BacnetObjectId object_id, BacnetPropertyValue value)
        {
            try
            {
                if (!(await WriteValue(adr, object_id, value.property.GetPropertyId(), value.value, 0, uint.MaxValue)))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, "Exception in WriteProperty! Message: " + ex.Message, TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Sends all objects and their values in one request; false if the client refuses it or
        /// throws.
        /// </summary>
        public async Task<bool> WritePropertiesMultiple(BacnetAddress adr, List<BacnetReadAccessResult> properties)
        {
            try
            {
                if (!_bacnet_client.WritePropertyMultipleRequest(adr, properties, 0))
                    return false;
                await Task.Delay(1);
                return true;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, "WritePropertyMultipleRequest is not supported!", TraceEventType.Warning);
                return false;
            }
        }

        /// <summary>
        /// Writes each value of each object with its own request and keeps going after failures, so
        /// every write is attempted.
        /// </summary>
        public async Task<bool> WritePropertiesOneByOne(BacnetAddress adr, List<BacnetReadAccessResult> properties)
        {
            try
            {
                int err = 0;
                foreach (BacnetReadAccessResult element in properties)
                {
                    foreach (BacnetPropertyValue property_id in element.values)
                    {
                        if (!(await WriteProperty(adr, element.objectIdentifier, property_id)))
                            err++;
                    }
                }
                // True only if no write failed. For example, 4 writes with 1 failure returns
                // false, and an empty properties list returns true.
                return err == 0;
            }
            catch (Exception ex)
            {
                Logger.ToLog(ex, "Exception in WritePropertiesOneByOne! Message: " + ex.Message, TraceEventType.Warning);
                return false;
            }
        }
    }
}
