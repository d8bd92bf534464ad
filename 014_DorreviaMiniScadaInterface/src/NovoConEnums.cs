namespace Dorrevia.MiniScada.Interface {
  public enum CSVImportStatus {
    ERROR,
    OK,
    WARNING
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
  }

  public enum CommunicationProtocol {
    Modbus,
    BACnet
  }
}
