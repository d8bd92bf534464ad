using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.BACnet;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
  public partial class VirtualProtocol : IBACnetProtocol, INotifyPropertyChanged, IProtocolHelper
  {
    #region IBACnetProtocol Members

    /// <summary>
    /// Returns firmware revision then application software version, both as character strings taken
    /// from the two items of _version, after a short simulated delay.
    /// </summary>
    public async Task<IList<BacnetPropertyValue>> ReadVersions(BacnetAddress adr, uint deviceId)
    {
      var version = new List<BacnetPropertyValue>();
      version.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_FIRMWARE_REVISION, uint.MaxValue), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, _version.Item1) } });
      version.Add(new BacnetPropertyValue() { property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_APPLICATION_SOFTWARE_VERSION, uint.MaxValue), value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, _version.Item2) } });
      await Task.Delay(50);
      return version;
    }

    /// <summary>
    /// Discovery runs over every address from 0 to MaxAddress before any cancellation check, so the
    /// token only stops the later property-reading phase.
    /// </summary>
    public async Task SearchDevices(CancellationToken token, IProgress<IDevice> newDevice, IProgress<double> progress,
      IProgress<string> busyContentProgress)
    {
      // A new list on each search, so devices from an earlier search are not counted or reported
      // again.
      _receivedDevices = new List<IBACnetDevice>();
      _sendDevice = newDevice;

      ushort _min = 0;
      ushort _max = MaxAddress;

      busyContentProgress?.Report("Start searching BACnet Virtual devices...");
      for (int i = _min; i <= _max; i++)
      {
        await RandomOnIam((ushort)i);
        busyContentProgress?.Report($"Searching virtual devices.... Found {_receivedDevices.Count} devices.");
      }
      busyContentProgress?.Report($"Searching devices finished. Found {_receivedDevices.Count} devices.");
      // The address scan counts as the first tenth of progress; reading device objects fills the
      // remaining 0.9.
      progress.Report(0.1);

      if (_receivedDevices != null && _receivedDevices.Count > 0)
      {
        busyContentProgress?.Report("Start reading BACnet Devices informations...");
        var deviceIndex = 0;
        foreach (var device in _receivedDevices)
        {
          deviceIndex++;

          // Checked before each device, so devices already read stay reported and the rest are
          // skipped.
          if (token.IsCancellationRequested)
          {
            Logger.ToLog("Cancel request received.", TraceEventType.Information);
            break;
          }

          busyContentProgress?.Report(
            $"Reading BACnet Device Object for device with serial {device.DeviceId} and address {device.Address}... {deviceIndex}/{_receivedDevices.Count}");

          device.DeviceObject = await ReadDeviceProperties(device.Address, device.DeviceId);
          _sendDevice.Report(device);
          // Example: 4 devices found, after the second one progress is 0.1 + 0.9 * 2/4 = 0.55.
          progress.Report(0.1 + 0.9 * ((double)deviceIndex / _receivedDevices.Count));
        }
      }

      busyContentProgress?.Report("Searching BACnet Devices finished!");
    }

    private async Task RandomShortDelay()
    {
      await Task.Delay(rnd.Next(10, 30));
    }

    /// <summary>
    /// Simulated devices accept every restart request regardless of state or password.
    /// </summary>
    public bool ReinitializeRequest(BacnetAddress adr, BacnetReinitializedStates state, string password)
    {
      return true;
    }

    #endregion

    private async Task RandomLongDelay()
    {
      await Task.Delay(rnd.Next(30, 60));
    }
  }

  /// <summary>
  /// A simulated value that is either fixed or, when both bounds are set, drawn between Minimum and
  /// Maximum.
  /// </summary>
  class VirtualValue
  {
    public VirtualValue(BacnetApplicationTags type, float minimum, float maximum)
    {
      Type = type;
      Minimum = minimum;
      Maximum = maximum;
      // Ranged values start at 0 until a value is generated.
      Value = 0;
    }

    public VirtualValue(BacnetApplicationTags type, float value)
    {
      Type = type;
      Minimum = null;
      Maximum = null;
      Value = value;
    }

    public VirtualValue(BacnetApplicationTags type, ushort value)
    {
      Type = type;
      Minimum = null;
      Maximum = null;
      Value = value;
    }

    public VirtualValue(BacnetApplicationTags type, uint value)
    {
      Type = type;
      Minimum = null;
      Maximum = null;
      Value = value;
    }

    public BacnetApplicationTags Type { get; set; }
    public float? Minimum { get; set; }
    public float? Maximum { get; set; }
    public float Value { get; set; }

    public bool IsRandom()
    {
      // Both bounds must be present; only the range constructor sets them.
      return Maximum != null && Minimum != null;
    }
  }
}
