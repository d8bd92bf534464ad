/*
 * Event data for a change-of-value notification, carrying the sender's address, the object that
 * changed and the new property value, all set once at construction.
 */
using System;
using System.IO.BACnet;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public class COVEventArgs : EventArgs
    {
        public COVEventArgs(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyValue value)
        {
            Address = adr;
            ObjectId = objectId; 
            Value = value;
        }

        public BacnetAddress Address { get; private set; }
        public BacnetObjectId ObjectId { get; private set; }
        public BacnetPropertyValue Value { get; private set; }
    }
}
