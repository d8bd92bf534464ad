using System;
using System.IO.BACnet;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
  public class COVEventArgs : EventArgs
  {
    /// <summary>
    /// True for a confirmed notification, false for an unconfirmed one.
    /// </summary>
    public bool confirmed { get; }
    public BacnetAddress Address { get; }

    public BacnetObjectId objectId { get; }

    /// <summary>
    /// Given by the caller when the notification is raised.
    /// </summary>
    public DateTime Timestamp { get; }
    /// <summary>
    /// Changed property values carried by the notification, stored as the array the caller passed
    /// in.
    /// </summary>
    public BacnetValueExt[] values { get; }


    /// <param name="confirmed"> 
    ///     true  for ConfirmedCOVNotification, 
    ///     false for UnconfirmedCOVNotification 
    /// </param>
    /// <param name="address"> address of the device</param>
    /// <param name="objectId">object id within the device</param>
    public COVEventArgs(bool confirmed, BacnetAddress address, BacnetObjectId objectId, DateTime timestamp, BacnetValueExt[] values)
    {
      this.confirmed = confirmed;
      Address = address;
      this.objectId = objectId;
      Timestamp = timestamp;
      this.values = values;
    }
  }

  /// <summary>
  /// Signature shared by the COVEvent events on both protocol interfaces.
  /// </summary>
  public delegate void COVEventEventHandler(object sender, COVEventArgs e);
}
