namespace Dorrevia.MiniScada.Interface {
  public enum CSVImportStatus {
    ERROR,
    OK,
    WARNING,
    Failed = ERROR,
    Success = OK,
    Warning = WARNING
  }

  /// <summary>
  /// Stored as a byte; chooses which device field a configuration is matched on.
  /// </summary>
  public enum AssignKey : byte {
    /// <summary>
    /// App key is DeviceID.
    /// </summary>
    DeviceID = 0,
    /// <summary>
    /// App key is MAC.
    /// </summary>
    MAC = 1,
    /// <summary>
    /// App key is the MAC address, read from the file.
    /// </summary>
    MACAddress = MAC,
    /// <summary>
    /// App key is the slave ID, used when the file holds no MAC address.
    /// </summary>
    SlaveID = 2,
    /// <summary>
    /// App key is the bus address, slave ID or MAC alike.
    /// </summary>
    SlaveIDOrMACAddress = 3,
    /// <summary>
    /// Not yet assigned.
    /// </summary>
    None = 4,
    /// <summary>
    /// The blank configuration offered before a file is read.
    /// </summary>
    Public = 5,
  }

  public enum CommunicationProtocol {
    Modbus,
    BACnet
  }
}
