/*
 * Enumerations naming the main views, ribbon tabs and kinds of device data transfer, plus the
 * result codes a transfer or bootloader step reports.
 */
namespace Dorrevia.MiniScada.Utilities
{
  public enum MainViewType
  {
    Applications,
    FirmwareUpdate,
  }

  public enum RibbonTabType
  {
    Applications,
    FirmwareUpdate
  }

  public enum DataTransferType
  {
    SearchDevices,
    DeviceProperties,
    SettingsAndErrors,
    FirmwareUpgrade,
    ATParametersUpdate,
    CSVConfigurationImport,
    ReadDevices
  }


  public enum DataTransferSatus
  {
    TransferSuccessful, 
    TransferError,
    EntityParsingError,
    BootloaderSuccessful,
    StartBootloaderError,
    EndBootloaderError
  }
}
