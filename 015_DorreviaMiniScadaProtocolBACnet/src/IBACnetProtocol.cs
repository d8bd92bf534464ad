using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.BACnet;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.PropertiesXml;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
  /// <summary>
  /// Protocol contract for BACnet buses, including COV subscription and device restart requests.
  /// </summary>
  public interface IBACnetProtocol : IProtocol, IDisposable
  {
    event COVEventEventHandler COVEvent;
    /// <summary>
    /// Subscribe for COVs for one BACnet device object.
    /// </summary>
    /// <param name="adr"> address of the device</param>
    /// <param name="objectId">object id within the device</param>
    /// <param name="lifetime">Optional parameter: Life span for subscription implementing a timeout for the request.
    /// 0 will move the placement of the subscription to the top of the list of subscriptions without changing the lifetime. 
    /// A time value limits its lifetime and a continued connection with the subscriber is required. 
    /// If the lifetime elapses without being renewed, the subscription will be removed. 
    /// A value of null is indefinite; which indicates an open subscription that will not time out.</param>
    void SubscribeCOV(BacnetAddress adr, BacnetObjectId objectId, uint lifetime = 0x8CA0u);
    /// <summary>
    /// Takes the same address and object id that were used to subscribe.
    /// </summary>
    void UnSubscribeCOV(BacnetAddress adr, BacnetObjectId objectId);
    /// <summary>
    /// Returns whether the restart request was accepted.
    /// </summary>
    bool ReinitializeRequest(BacnetAddress adr, BacnetReinitializedStates state, string password);
  }

  public interface IBACnetDevice : IDevice, INotifyPropertyChanged, IDisposable
  {
    BacnetAddress Address { get; }
    uint DeviceId { get; }

    uint MaxAPDU { get; }
    BacnetSegmentations Segmentation { get; }
    ushort VendorId { get; }

    /// <summary>
    /// Settable so discovery can fill it after the device has been found.
    /// </summary>
    IList<BacnetPropertyValue> DeviceObject { get; set; }
    string GetVersion();
  }

  public interface IProtocolHelper
  {
    event COVEventEventHandler COVEvent;
    PropertyDefinitions<PropertyDefinitionExt> AllProperties { get; }
    /// <summary>
    /// The two callbacks supply the version and model text to the property read.
    /// </summary>
    List<IProperty> ReadAllPropertiesForDevice(BacnetAddress adr, uint deviceId, Func<string> versionReader,
      Func<string> modelReader);
    void ReadPropertyForDevice(BACnetProperty property);
    bool WritePropertyForDevice(BACnetProperty property);
    Task<IList<BacnetPropertyValue>> ReadDeviceProperties(BacnetAddress adr, uint deviceId);
    void SubscribeCOV(BacnetAddress adr, BacnetObjectId objectId, uint lifetime = 0x8CA0u);
    void UnSubscribeCOV(BacnetAddress adr, BacnetObjectId objectId);
    Task<IList<BacnetPropertyValue>> ReadVersions(BacnetAddress adr, uint deviceId);
    /// <summary>
    /// Replaces the serial of the device at the address and returns a serial as uint.
    /// </summary>
    uint ChangeSerial(BacnetAddress adr, uint oldserial, uint newserial);
  }
}
