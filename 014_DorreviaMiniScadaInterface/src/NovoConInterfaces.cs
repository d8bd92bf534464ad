/*
 * Contracts shared by configuration import, device access, firmware update and notification code.
 * Configuration data comes in two shapes: ICSVConfiguration keeps most fields as text, while
 * ICSVConfigurationMapped holds them as integers, doubles, units and signal types, and
 * INovoConConfiguration adds assignment state and per-register import results. Devices expose
 * properties keyed by NovoConProperty, read and written through IRead and IWrite, and are found
 * and reached through an IProtocol. Progress and status reach observers through INotification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Dorrevia.MiniScada.Interface {
  /// <summary>
  /// Base of every value: a name, descriptions and a numeric register address with a text form.
  /// FromString and SetValue fill the value from text or from an untyped object; the typed
  /// sub-interfaces add the Value property itself.
  /// </summary>
  public interface IValue {

    string Name { get; }
    string Description { get; }
    string DescriptionOfUsage { get; }
    int Address { get; }
    void FromString(string val);
    void SetValue(object val);
    string AddressToString();
  }

  /// <summary>
  /// A set of device configurations with header data: date, author, description and company.
  /// </summary>
  public interface INovoConConfigurationFile {

    IList<INovoConConfiguration> Configurations { get; set; }

    DateTime Date { get; set; }
    string Author { get; set; }
    string Description { get; set; }
    string Company { get; set; }

  }

  /// <summary>
  /// Units, protocol, modes and similar fields are text here but typed in ICSVConfigurationMapped;
  /// NovoConConstants.NovoConUnitStringKeys turns unit text into a NovoConUnit.
  /// </summary>
  public interface ICSVConfiguration {

    #region Device name
    string LocationDescription { get; set; }
    string DeviceName { get; set; }
    #endregion

    #region Valve

    int? DeviceID { get; set; }
    int? MACaddress { get; set; }
    string MACAsignmentMethod { get; set; }
    string ValveType { get; set; }

    #endregion

    #region Design

    double? DesignFlowRate { get; set; }

    double? HeatingDesignFlowRate { get; set; }

    double? CoolingDesignFlowRate { get; set; }

    #endregion

    #region Communication

    string BUSProtocol { get; set; }

    #endregion

    #region Control

    double? AlphaValue { get; set; }

    double? ValveClosingOrOpeningTime { get; set; }

    string DirectOrReverseOperationMode { get; set; }

    string AnalogControlSignalTypeAndRange { get; set; }

    #endregion

    #region Unit

    string UnitsDesignFlow { get; set; }

    string UnitsFlowRateSetpoint { get; set; }

    #endregion

    #region House
    string ActuatorSpeed { get; set; }
    string BaudRate { get; set; }
    string LEDControl { get; set; }

    #endregion

    #region Application
    string ApplicationMode { get; set; }
    #endregion

    #region Units

    string UnitsActualFlowRateFeedback { get; set; }

    string UnitsTemp { get; set; }

    string UnitsPower { get; set; }

    string UnitsT1 { get; set; }

    string UnitsT2 { get; set; }

    string EnergyCountingMethod { get; set; }

    string EnergyCounter { get; set; }
    #endregion

    #region Characteristics
    string EnergyManagment { get; set; }
    string AnalogFeedbackSignal { get; set; }

    double? HeatingMaxPower { get; set; }
    double? CoolingMaxPower {get;set;}
    double? HeatingDeltaT {get;set;}
    double? CoolingDeltaT {get;set;}
    double? HeatingT2 {get;set;}
    double? CoolingT2 {get;set;}
    #endregion

    #region Other
    string UnitsEnergy { get; set; }
    double? PulseVolume { get; set; }
    string TemperatureSensorType { get; set; }
    string TemperatureSensorType3 {get;set;}
    #endregion

    string AIterminal { get; set; }
    string T1terminal { get; set; }
    string T2terminal { get; set; }
    string T3terminal { get; set; }
    double? AnalogC06HeatingPoint100 { get; set; }
    double? AnalogC06HeatingPoint0 { get; set; }
    double? AnalogC06CoolingPoint0 { get; set; }
    double? AnalogC06CoolingPoint100 { get; set; }
    }

  /// <summary>
  /// Every member can hold no value. Members absent from the text form include FlowRateSetpoint,
  /// ControlFallbackTime, AppCommandStatus, CO6AutoExercise, FlowCorrectionFactor and
  /// AnalogOutputType.
  /// </summary>
  public interface ICSVConfigurationMapped {

    #region Device name
    string LocationDescription { get; set; }
    string DeviceName { get; set; }
    #endregion

    #region Valve

    int? DeviceID { get; set; }
    int? SlaveIDOrMACAddress { get; set; }
    int? SlaveIDOrMACAddressAssignmentMethod { get; set; }
    int? ValveType { get; set; }

    #endregion

    #region Design

    double? DesignFlowRate { get; set; }
    double? HeatingDesignFlowRate { get; set; }
    double? CoolingDesignFlowRate { get; set; }
    #endregion

    #region Communication

    int? BUSProtocol { get; set; }

    #endregion

    #region Control
    double? FlowRateSetpoint { get; set; }
    int? ControlFallbackTime { get; set; }

    double? AlphaValue { get; set; }

    double? ValveClosingOrOpeningTime { get; set; }

    int? DirectOrReverseOperationMode { get; set; }

    NovoConControlSignalType? AnalogControlSignalTypeAndRange { get; set; }


    #endregion

    #region Unit

    NovoConUnit? UnitsDesignFlow { get; set; }

    NovoConUnit? UnitsFlowRateSetpoint { get; set; }

    #endregion

    #region House
    int? ActuatorSpeed { get; set; }
    int? BaudRate { get; set; }
    int? LEDControl { get; set; }
    #endregion

    #region Application
    int? ApplicationMode { get; set; }
    int? AppCommandStatus { get; set; }
    int? CO6AutoExercise { get; set; }
    #endregion

    #region Units

    NovoConUnit? UnitsActualFlowRateFeedback { get; set; }

    NovoConUnit? UnitsTemp { get; set; }

    NovoConUnit? UnitsPower { get; set; }

    NovoConUnit? UnitsT1 { get; set; }

    NovoConUnit? UnitsT2 { get; set; }
    int? EnergyCounter { get; set; }
    #endregion

    #region Characteristics
    NovoConUnit? UnitsEnergy { get; set; }
    int? EnergyManagment { get; set; }
    int? AnalogFeedbackSignal { get; set; }

    double? HeatingMaxPower { get; set; }
    double? CoolingMaxPower { get; set; }
    double? HeatingDeltaT { get; set; }
    double? CoolingDeltaT { get; set; }
    double? HeatingT2 { get; set; }
    double? CoolingT2 { get; set; }
    #endregion

    #region Other

    double? PulseVolume { get; set; }

    int? TemperatureSensorType { get; set; }
    int? TemperatureSensorType3 { get; set; }
    #endregion

    int? AIterminal { get; set; }
    int? T1terminal { get; set; }
    int? T2terminal { get; set; }
    int? T3terminal { get; set; }
    double? AnalogC06HeatingPoint100 { get; set; }
    double? AnalogC06HeatingPoint0 { get; set; }
    double? AnalogC06CoolingPoint0 { get; set; }
    double? AnalogC06CoolingPoint100 { get; set; }

    #region Flow correction

    double? FlowCorrectionFactor { get; set; }
    int? AnalogOutputType { get; set; }
    #endregion

  }

  /// <summary>
  /// One row of an import report: device address, serial and name, register, time, value and
  /// outcome. In CSVImportStatus, Failed, Success and Warning are aliases of ERROR, OK and WARNING.
  /// </summary>
  public interface INovoConCSVImportStatus {
    DateTime ImportTimestamp { get; set; }
    int Address { get; set; }
    string Serial { get; set; }
    string DeviceName { get; set; }
    string RegisterName { get; set; }
    string RegisterAddress { get; set; }
    CSVImportStatus Status { get; set; }
    string Message { get; set; }
    object Value { get; set; }
  }

  /// <summary>
  /// Adds assignment state: Assigned, the AssignKey naming the identifier that links the
  /// configuration to a device, per-register ImportStatus rows and a nullable overall Status.
  /// </summary>
  public interface INovoConConfiguration : ICSVConfigurationMapped, INotifyPropertyChanged {
    bool Assigned { get; set; }
    /// <summary>
    /// AssignKey.MACAddress equals MAC (both 1), so the two cannot be told apart by value.
    /// </summary>
    AssignKey AssignKey { get; set; }

    IList<INovoConCSVImportStatus> ImportStatus { get; set; }

    CSVImportStatus? Status { get; set; }
  }
  #region Value

  public interface IIntegerValue : IValue {
    Int32 Value { get; set; }
  }

  public interface IBinaryValue : IValue {
    bool Value { get; set; }
  }

  public interface IStringValue : IValue {
    string Value { get; set; }
  }

  public interface IAnalogValue : IValue {
    float Value { get; set; }
  }

  /// <summary>
  /// Same shape as IBinaryValue, but a separate type, so a test for one does not match the other.
  /// </summary>
  public interface IBooleanValue : IValue {
    bool Value { get; set; }

  }

  #endregion

  #region Property

  /// <summary>
  /// Adds validity, volatility and writability flags, dependencies on other properties, and
  /// well-known values that GetKnownValueId and GetKnownDescription translate between id and
  /// description.
  /// </summary>
  public interface IProperty : IValue, INotifyPropertyChanged {
    bool IsValid { get;}

    void AddDependency(IProperty property);

    void AddWellKnownValue(IValue value);

    int GetKnownValueId(string description);

    string GetKnownDescription(int valueId);
    bool Volatile { get; }
    bool IsWritable { get; }
  }

  public interface IRead : IProperty {
    void Read();
  }

  /// <summary>
  /// Each write reports success as bool; WriteSingleAsync is the awaitable form of WriteSingle.
  /// </summary>
  public interface IWrite : IProperty {
    bool Write();
    bool Write(object value);

    System.Threading.Tasks.Task<bool> WriteSingleAsync(object value);
    bool WriteSingle(object value);
  }

  #endregion

  #region Device

  /// <summary>
  /// GetProperty and SetProperty are keyed by NovoConProperty, the same keys
  /// NovoConConstants.PropertyAddress maps to registers.
  /// </summary>
  public interface IDevice : INotifyPropertyChanged, IDisposable {
    int Id { get; }
    string Name { get; set; }
    string Location { get; set; }
    string Serial { get; }
    string Version { get; }
    string Model { get; }
    bool HasAlarm { get; }
    List<IProperty> Properties { get; set; }
    void Refresh();
    bool RefreshAlarms();
    void RefreshFirmwareVersion();
    Boolean Compare(IDevice other);
    void RefreshProperty(string name);
    void RefreshProperty(NovoConProperty property, bool noEvent = false);
    void RefreshAllProperties();
    T GetProperty<T>(NovoConProperty property, bool read = false);
    bool SetProperty<T>(NovoConProperty property, T value);
    string GetAddressDescription(NovoConProperty property);
    Dictionary<string, bool> GetAlarms();
    bool IsRefreshing { get; set; }
    bool WarmReset(IProtocol protocol);
    bool ColdReset(IProtocol protocol);
    bool Relinqish();
    bool IsModbus { get;}
  }

  #endregion

  #region Firmware upgrades

  /// <summary>
  /// IsVersionCompatible receives the forbidden firmware versions, so compatibility is judged
  /// against what is excluded.
  /// </summary>
  public interface IBootloaderDevice {
    Int32 Id { get; set; }
    IDevice Device { get; set; }

    bool AllowUpdate { get; set; }

    bool IsPreparedForUpdate { get; set; }

    string Status { get; set; }

    string FirmwareVersion { get; set; }

    bool IsVersionCompatible(IList<INovoconFirmwareVersion> forbiddenVersions);
  }

  /// <summary>
  /// Major and Minor are single bytes, so each part ranges from 0 to 255.
  /// </summary>
  public interface INovoconFirmwareVersion {

    Byte Major { get; }
    Byte Minor { get; }
    Byte[] GetBytes();
    Double GetVersion();
    string ToString();
  }

  /// <summary>
  /// Upgrade handles one device and takes the running progress and device count with its
  /// notification; BroadcastUpgrade takes the whole collection plus a status-text notification.
  /// </summary>
  public interface IFirmwareUpgrade {
    bool Prepare(IBootloaderDevice device);
    void Upgrade(List<byte> firmwareData, IBootloaderDevice device, INotification<double> notification, double currentProgress, int devicesCount);
    void BroadcastUpgrade(List<byte> firmwareData, ObservableCollection<IBootloaderDevice> devices, INotification<double> notification, INotification<string> firmwareUpgradeBusyContentNotification);
  }

  #endregion

  #region Notification handling

  public interface INotification {
    void Register<T>(T receiver, Action<T> eventHandler);
    void Unregister<T>(T receiver);
  }

  /// <summary>
  /// Typed form: handlers take the observer and a TArgs; IFirmwareUpgrade uses it with double
  /// progress and string status.
  /// </summary>
  public interface INotification<TArgs>: INotification {
    
    void Register<T>(T observer, Action<T, TArgs> eventHandler);
    void NotifyObservers(TArgs args);
  }

  #endregion

  #region Protocol handling

  /// <summary>
  /// SearchDevices is cancelled by token and reports found devices, numeric progress and status
  /// text through three IProgress callbacks; SetReadTimeout and ResetReadTimeout form a pair.
  /// </summary>
  public interface IProtocol : IDisposable {
    System.Threading.Tasks.Task SearchDevices(System.Threading.CancellationToken token, System.IProgress<IDevice> newDevice, System.IProgress<Double> progress, System.IProgress<string> busyContentProgress);

    IEnumerable<IDevice> Enumerate(System.Threading.CancellationToken cancel, System.IProgress<int> progress);
    void Open();
    void SetReadTimeout(int readTimeout);
    void ResetReadTimeout();
    void Close();
    bool Active { get; }
    string Description { get; }
    bool LastOperationStatus { get; }
    event PropertyChangedEventHandler PropertyChanged;
    void StopRefreshingDevices();
    void StartRefreshingDevices();
  }

  #endregion
  
  #region Device operations

  public interface IDeviceOperation {
    void Initialize(IProtocol protocol);
    void StopRefreshingDevices();
    void StartRefreshingDevices();
    bool WriteValue(IDevice device, NovoConProperty property, object value);
    void WriteValueToMultiple(IList<IDevice> devices, NovoConProperty property, object value);
    T ReadValue<T>(IDevice device, NovoConProperty property);
    string GetAddressDescription(NovoConProperty property);
  }

  #endregion

  /// <summary>
  /// Bounds are strings, the form the string overload of HelperExtensions.IsVersionBetween takes.
  /// </summary>
  public interface INovoConSupportVersionRange {
    string MinVersion { get; }
    string MaxVersion { get; }
    string Model { get; }
  }

}
