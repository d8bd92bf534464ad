/*
 * Static lookup tables that link the property names used across the interface to Modbus register
 * addresses, and convert measurement units to and from their display text. The three dictionaries
 * are built once, when the type is first used, and are read only through dictionary lookups; no
 * member needs an instance. Register addresses come from PropertyAddress, while the two unit
 * tables work as a pair, one for each direction, and have to be kept consistent with each other
 * whenever a unit or its text changes.
 */
using System;
using System.Collections.Generic;

namespace Dorrevia.MiniScada.Interface {
  /// <summary>
  /// PropertyAddress is keyed by property, so each property has one register, but many properties
  /// share a register: AITerminal and AIterminal, Mode and ApplicationMode, CO6Command and
  /// AppCommandStatus each resolve to one address. Going from an address back to a property
  /// therefore has no single answer. A key listed twice makes the initializer throw
  /// ArgumentException during type initialization, which surfaces as TypeInitializationException
  /// and leaves every member of the class unusable. An unmapped property throws
  /// KeyNotFoundException through the indexer, while TryGetValue returns false.
  /// </summary>
  public class NovoConConstants {

    #region Constructors

    /// <summary>
    /// The constructor does nothing: every member is static, so an instance holds no state, and
    /// callers reach the tables through the type name without creating one.
    /// </summary>
    public NovoConConstants() {
    }

    #endregion

    #region Fields

    /// <summary>
    /// Mapping property with the modbus address
    /// </summary>
    public static readonly Dictionary<NovoConProperty, ModbusRegisterAddress> PropertyAddress = new Dictionary<NovoConProperty, ModbusRegisterAddress>() {
      {NovoConProperty.Version,ModbusRegisterAddress.Version},
      {NovoConProperty.SerialNumber,ModbusRegisterAddress.SerialNumber},
      {NovoConProperty.DeviceId,ModbusRegisterAddress.DeviceId},
      {NovoConProperty.ModelName,ModbusRegisterAddress.ModelName},
      {NovoConProperty.ActualFlowRate,ModbusRegisterAddress.ActualFlowRateId},
      {NovoConProperty.InternalTemperature,ModbusRegisterAddress.InternalTemperatureId},
      {NovoConProperty.T1,ModbusRegisterAddress.T1Id},
      {NovoConProperty.T2,ModbusRegisterAddress.T2Id},
      {NovoConProperty.FlowRateSetpoint,ModbusRegisterAddress.FlowRateSetpointId},
      {NovoConProperty.VoltageOrCurrentAnalogInput,ModbusRegisterAddress.VoltageOrCurrentAnalogInputId},
      {NovoConProperty.VoltageOrCurrentOutput,ModbusRegisterAddress.VoltageOrCurrentOutputId},
      {NovoConProperty.RectVoltageMeasuredByActuator,ModbusRegisterAddress.RectVoltageMeasuredByActuatorId},
      {NovoConProperty.PowerEmission,ModbusRegisterAddress.PowerEmissionId},
      {NovoConProperty.ApplicationMode,ModbusRegisterAddress.ApplicationModeId},
      {NovoConProperty.CO6CommandAndStatus,ModbusRegisterAddress.CO6CommandAndStatusId},
      {NovoConProperty.ActuatorMode,ModbusRegisterAddress.ActuatorModeId},
      {NovoConProperty.ValveType,ModbusRegisterAddress.ValveTypeId},
      {NovoConProperty.ActuatorSpeed,ModbusRegisterAddress.ActuatorSpeedId},
      //units
      {NovoConProperty.ActualFlowRateUnitId,ModbusRegisterAddress.ActualFlowRateUnitId},
      {NovoConProperty.DesignFlowUnitId,ModbusRegisterAddress.DesignFlowUnitId},
      {NovoConProperty.DesignFlow,ModbusRegisterAddress.DesignFlowId},
      {NovoConProperty.DesignFlowId,ModbusRegisterAddress.DesignFlowId},
      {NovoConProperty.InternalTemperatureUnitId,ModbusRegisterAddress.InternalTemperatureUnitId},
      {NovoConProperty.T1UnitId,ModbusRegisterAddress.T1UnitId},
      {NovoConProperty.T2UnitId,ModbusRegisterAddress.T2UnitId},
      {NovoConProperty.PowerUnitId,ModbusRegisterAddress.PowerUnitId},
      {NovoConProperty.FlowRateSetpointUnitId,ModbusRegisterAddress.FlowRateSetpointUnitId},

      {NovoConProperty.AnalogControlSignalTypeId,ModbusRegisterAddress.Protocol},
      {NovoConProperty.NameUserDefinedValve,ModbusRegisterAddress.NameUserDefinedValve},
      {NovoConProperty.NominalFlowUserDefined,ModbusRegisterAddress.NominalFlowUserDefinedId},
      {NovoConProperty.ValvePositionUserDefined,ModbusRegisterAddress.ValvePositionUserDefined},
      {NovoConProperty.MaxDesignFlowUserDefined,ModbusRegisterAddress.MaxDesignFlowUserDefined},
      {NovoConProperty.HeatingDesignFlow,ModbusRegisterAddress.HeatingDesignFlowId},
      {NovoConProperty.CoolingDesignFlow,ModbusRegisterAddress.CoolingDesignFlowId},
      {NovoConProperty.AlphaValue,ModbusRegisterAddress.AlphaValueId},
      {NovoConProperty.LocationDescription,ModbusRegisterAddress.LocationDescription},
      {NovoConProperty.LEDControl,ModbusRegisterAddress.LEDControlId},
      {NovoConProperty.AnalogOrDigitalControlId,ModbusRegisterAddress.AnalogOrDigitalControlId},
      {NovoConProperty.AutoExerciseId,ModbusRegisterAddress.AutoExerciseId},
      {NovoConProperty.BaudRateId,ModbusRegisterAddress.BaudRateId},
      {NovoConProperty.FallbackActionId,ModbusRegisterAddress.FallbackActionId},
      {NovoConProperty.DirectOrInverseId,ModbusRegisterAddress.DirectOrInverseId},
      {NovoConProperty.ValveClosingOrOpeningTime,ModbusRegisterAddress.ValveClosingOrOpeningTimeId},
      {NovoConProperty.ControlFallbackTime,ModbusRegisterAddress.ControlFallbackTimeId},
      {NovoConProperty.BusProtocolId,ModbusRegisterAddress.BusProtocolId},
      {NovoConProperty.DeviceName,ModbusRegisterAddress.DeviceName},
      {NovoConProperty.AnalogFeedbackSignal,ModbusRegisterAddress.AnalogFeedbackSignalId},
      {NovoConProperty.CoolingDeltaT,ModbusRegisterAddress.CoolingDeltaT},
      {NovoConProperty.HeatingDeltaT,ModbusRegisterAddress.HeatingDeltaT},
      {NovoConProperty.CoolingMaxPower,ModbusRegisterAddress.CoolingMaxPower},
      {NovoConProperty.HeatingMaxPower,ModbusRegisterAddress.HeatingMaxPower},
      {NovoConProperty.CoolingT2,ModbusRegisterAddress.CoolingT2},
      {NovoConProperty.HeatingT2,ModbusRegisterAddress.HeatingT2},
      {NovoConProperty.UnitsEnergy,ModbusRegisterAddress.UnitsEnergy},
      {NovoConProperty.EnergyCounter,ModbusRegisterAddress.EnergyCounter},
      {NovoConProperty.EnergyManagment,ModbusRegisterAddress.EnergyManagment},
      {NovoConProperty.Reset,ModbusRegisterAddress.Reset},
      {NovoConProperty.LOGorMDF,ModbusRegisterAddress.LOGorMDF},

      {NovoConProperty.EndianType,ModbusRegisterAddress.EndianType},
      {NovoConProperty.SelectUARTParity,ModbusRegisterAddress.SelectUARTParity},
      {NovoConProperty.SlaveID,ModbusRegisterAddress.SlaveID},
      {NovoConProperty.SlaveIDAssignmentMethod,ModbusRegisterAddress.SlaveIDAssignmentMethod},

      {NovoConProperty.NominalFlowOfTheSelectedValveType,ModbusRegisterAddress.NominalFlowOfTheSelectedValveType},
      {NovoConProperty.ValvePositionAtNominalFlow,ModbusRegisterAddress.ValvePositionAtNominalFlow},
      {NovoConProperty.MaximumValueForTheDesignFlowRate,ModbusRegisterAddress.MaximumValueForTheDesignFlowRate},
      {NovoConProperty.VendorName,ModbusRegisterAddress.VendorName},
      {NovoConProperty.ProductID,ModbusRegisterAddress.ProductID},
      {NovoConProperty.HWVersion,ModbusRegisterAddress.HWVersion},
      {NovoConProperty.VoltageOrCurrentAnalogInput2,ModbusRegisterAddress.VoltageOrCurrentAnalogInput2},

      {NovoConProperty.TotalOperatingHours,ModbusRegisterAddress.TotalOperatingHours},
      {NovoConProperty.TotalStepsTakenByActuator,ModbusRegisterAddress.TotalStepsTakenByActuator},
      {NovoConProperty.MinutesSinceLastPowerUp,ModbusRegisterAddress.MinutesSinceLastPowerUp},
      {NovoConProperty.MinutesSinceLastCalibration,ModbusRegisterAddress.MinutesSinceLastCalibration},
      {NovoConProperty.MinutesSinceFullyOpened,ModbusRegisterAddress.MinutesSinceFullyOpened},
      {NovoConProperty.MinutesSinceFullyClosed,ModbusRegisterAddress.MinutesSinceFullyClosed},
      {NovoConProperty.FWUpdate,ModbusRegisterAddress.FWUpdate },
      {NovoConProperty.HeatingEnergyCounter,ModbusRegisterAddress.HeatingEnergyCounter},
      {NovoConProperty.CoolingEnergyCounter,ModbusRegisterAddress.CoolingEnergyCounter},
      {NovoConProperty.AlarmField1,ModbusRegisterAddress.AlarmField1},
      {NovoConProperty.GlycolFactor,ModbusRegisterAddress.GlycolFactor},
      {NovoConProperty.TemperatureSensorType3,ModbusRegisterAddress.TemperatureSensorType3},
      {NovoConProperty.TemperatureSensorType,ModbusRegisterAddress.TemperatureSensorType},
      {NovoConProperty.T3UnitId,ModbusRegisterAddress.T3UnitId},
      {NovoConProperty.T3,ModbusRegisterAddress.T3Id},

      {NovoConProperty.AppCommandAndStatus,ModbusRegisterAddress.CO6CommandAndStatusId},
      {NovoConProperty.AnalogC06HeatingPoint100,ModbusRegisterAddress.AnalogC06HeatingPoint100},
      {NovoConProperty.AnalogC06HeatingPoint0,ModbusRegisterAddress.AnalogC06HeatingPoint0},
      {NovoConProperty.AnalogC06CoolingPoint0,ModbusRegisterAddress.AnalogC06CoolingPoint0},
      {NovoConProperty.AnalogC06CoolingPoint100,ModbusRegisterAddress.AnalogC06CoolingPoint100},

      {NovoConProperty.PositionFeedback,ModbusRegisterAddress.PositionFeedback},
      {NovoConProperty.ProportionalGain,ModbusRegisterAddress.ProportionalGain},
      {NovoConProperty.IntegralGain,ModbusRegisterAddress.IntegralGain},
      {NovoConProperty.EnergyManagementMinValveOpening,ModbusRegisterAddress.EnergyManagementMinValveOpening},
      {NovoConProperty.AIterminal,ModbusRegisterAddress.AIterminal},
      {NovoConProperty.T1terminal,ModbusRegisterAddress.T1terminal},
      {NovoConProperty.T2terminal,ModbusRegisterAddress.T2terminal},
      {NovoConProperty.T3terminal,ModbusRegisterAddress.T3terminal},
      {NovoConProperty.PulseVolume,ModbusRegisterAddress.PulseVolume},
      {NovoConProperty.VolumeCounter,ModbusRegisterAddress.VolumeCounter},
      {NovoConProperty.PulseCounter,ModbusRegisterAddress.PulseCounter},
      {NovoConProperty.TSensorRangeLow,ModbusRegisterAddress.TSensorRangeLow},
      {NovoConProperty.TSensorRangeHigh,ModbusRegisterAddress.TSensorRangeHigh},
      {NovoConProperty.Version2,ModbusRegisterAddress.Version2},
      {NovoConProperty.FlushingTime,ModbusRegisterAddress.FlushingTime},
      {NovoConProperty.FlowCorrectionFactor,ModbusRegisterAddress.FlowCorrectionFactor},
      {NovoConProperty.AnalogOutputType,ModbusRegisterAddress.AnalogOutputType},

      //names the views and services use for the same registers
      {NovoConProperty.AITerminal,ModbusRegisterAddress.AIterminal},
      {NovoConProperty.T1Terminal,ModbusRegisterAddress.T1terminal},
      {NovoConProperty.T2Terminal,ModbusRegisterAddress.T2terminal},
      {NovoConProperty.T3Terminal,ModbusRegisterAddress.T3terminal},
      {NovoConProperty.ActualFlowRateUnit,ModbusRegisterAddress.ActualFlowRateUnitId},
      {NovoConProperty.ActualFlowRateUnit_Hybrid,ModbusRegisterAddress.ActualFlowRateUnitId},
      {NovoConProperty.UnitsActualFlowRate,ModbusRegisterAddress.ActualFlowRateUnitId},
      {NovoConProperty.DesignFlowUnit,ModbusRegisterAddress.DesignFlowUnitId},
      {NovoConProperty.UnitsDesignFlow,ModbusRegisterAddress.DesignFlowUnitId},
      {NovoConProperty.FlowRateSetpointUnit,ModbusRegisterAddress.FlowRateSetpointUnitId},
      {NovoConProperty.UnitsFlowRateSetpoint,ModbusRegisterAddress.FlowRateSetpointUnitId},
      {NovoConProperty.InternalTemperatureUnit,ModbusRegisterAddress.InternalTemperatureUnitId},
      {NovoConProperty.UnitsTemperature,ModbusRegisterAddress.InternalTemperatureUnitId},
      {NovoConProperty.T1Unit,ModbusRegisterAddress.T1UnitId},
      {NovoConProperty.UnitsT1,ModbusRegisterAddress.T1UnitId},
      {NovoConProperty.T2Unit,ModbusRegisterAddress.T2UnitId},
      {NovoConProperty.UnitsT2,ModbusRegisterAddress.T2UnitId},
      {NovoConProperty.T3Unit,ModbusRegisterAddress.T3UnitId},
      {NovoConProperty.UnitsT3,ModbusRegisterAddress.T3UnitId},
      {NovoConProperty.PowerUnit,ModbusRegisterAddress.PowerUnitId},
      {NovoConProperty.UnitsPower,ModbusRegisterAddress.PowerUnitId},
      {NovoConProperty.AnalogCO6HeatingPoint100,ModbusRegisterAddress.AnalogC06HeatingPoint100},
      {NovoConProperty.AnalogCO6HeatingPoint0,ModbusRegisterAddress.AnalogC06HeatingPoint0},
      {NovoConProperty.AnalogCO6CoolingPoint0,ModbusRegisterAddress.AnalogC06CoolingPoint0},
      {NovoConProperty.AnalogCO6CoolingPoint100,ModbusRegisterAddress.AnalogC06CoolingPoint100},
      {NovoConProperty.AnalogControlSignalType,ModbusRegisterAddress.AnalogControlSignalTypeId},
      {NovoConProperty.ControlSignalType,ModbusRegisterAddress.AnalogControlSignalTypeId},
      {NovoConProperty.AppCommandStatus,ModbusRegisterAddress.CO6CommandAndStatusId},
      {NovoConProperty.CO6Command,ModbusRegisterAddress.CO6CommandAndStatusId},
      {NovoConProperty.C06Mode,ModbusRegisterAddress.CO6CommandAndStatusId},
      {NovoConProperty.CO6AutoExercise,ModbusRegisterAddress.AutoExerciseId},
      {NovoConProperty.BaudRate,ModbusRegisterAddress.BaudRateId},
      {NovoConProperty.BusProtocol,ModbusRegisterAddress.BusProtocolId},
      {NovoConProperty.BusFallbackTime,ModbusRegisterAddress.ControlFallbackTimeId},
      {NovoConProperty.DirectOrReverseOperationMode,ModbusRegisterAddress.DirectOrInverseId},
      {NovoConProperty.EnergyManagement,ModbusRegisterAddress.EnergyManagment},
      {NovoConProperty.SceCounter,ModbusRegisterAddress.EnergyCounter},
      {NovoConProperty.FlowRateFeedback,ModbusRegisterAddress.ActualFlowRateId},
      {NovoConProperty.AnalogInVoltOrAmp,ModbusRegisterAddress.VoltageOrCurrentAnalogInputId},
      {NovoConProperty.ActualPosition,ModbusRegisterAddress.PositionFeedback},
      {NovoConProperty.Mode,ModbusRegisterAddress.ApplicationModeId},
      {NovoConProperty.ModeType,ModbusRegisterAddress.ApplicationModeId},
      {NovoConProperty.LegacyApplicationMode,ModbusRegisterAddress.ApplicationModeId},
      {NovoConProperty.ValveCommand,ModbusRegisterAddress.ActuatorModeId},
      {NovoConProperty.RangeAbility,ModbusRegisterAddress.ValveClosingOrOpeningTimeId},
      {NovoConProperty.MaximumDesignFlow,ModbusRegisterAddress.MaximumValueForTheDesignFlowRate},
      {NovoConProperty.UserDefinedValveName,ModbusRegisterAddress.NameUserDefinedValve},
      {NovoConProperty.UserDefinedNominalFlow,ModbusRegisterAddress.NominalFlowUserDefinedId},
      {NovoConProperty.UserDefinedValvePosition,ModbusRegisterAddress.ValvePositionUserDefined},
      {NovoConProperty.UserDefinedMaxDesignFlow,ModbusRegisterAddress.MaxDesignFlowUserDefined},
      {NovoConProperty.Name,ModbusRegisterAddress.DeviceName},
      {NovoConProperty.Location,ModbusRegisterAddress.LocationDescription},
      {NovoConProperty.Model,ModbusRegisterAddress.ModelName},
      {NovoConProperty.DeviceAddress,ModbusRegisterAddress.SlaveID},
      {NovoConProperty.SlaveIdOrMacAddress,ModbusRegisterAddress.SlaveID},
      {NovoConProperty.SlaveIdOrMacAddressAssignmentMethod,ModbusRegisterAddress.SlaveIDAssignmentMethod}
    };

    /// <summary>
    /// Display text for each of the 15 units listed, for example NovoConUnit.Celsius gives "°C".
    /// The reverse direction lives in NovoConUnitStringKeys, so any change to a text must be made
    /// in both tables, or converting a unit to text and back stops finding the unit. A unit not
    /// listed here throws KeyNotFoundException through the indexer.
    /// </summary>
    public static readonly Dictionary<NovoConUnit, string> NovoConUnitStringValues = new Dictionary<NovoConUnit, string>() {
      {NovoConUnit.LitersperHour,"L/h"},
      {NovoConUnit.GPM,"GPM"},
      {NovoConUnit.Percent,"%"},
      {NovoConUnit.Celsius,"°C"},
      {NovoConUnit.Farenheit,"°F"}, //uf-8 encoding for degree sign is: C2 B0
      {NovoConUnit.Ohm,"Ohm"},
      {NovoConUnit.kW,"kW"},
      {NovoConUnit.BTUh,"BTU/h"},
      {NovoConUnit.kBTUh,"kBTU/h"},
      {NovoConUnit.kWh,"kWh"},
      {NovoConUnit.MJ,"MJ"},
      {NovoConUnit.kBTU,"kBTU"},
      {NovoConUnit.LitersperPulse,"l/p"},
      {NovoConUnit.m3,"m3"},
      {NovoConUnit.pulse,"pulse"}
    };

    /// <summary>
    /// Turns display text back into a unit with an exact, case-sensitive match under the default
    /// string comparer: "L/h" works, "l/h" throws KeyNotFoundException through the indexer, and
    /// "l/p" must stay lower-case. The table has 16 entries because "L/h or GPM" also maps to
    /// LitersperHour, so taking that text to a unit and back through NovoConUnitStringValues yields
    /// "L/h". The degree strings match only when the incoming text carries the same degree
    /// character.
    /// </summary>
    public static readonly Dictionary<string, NovoConUnit> NovoConUnitStringKeys = new Dictionary<string, NovoConUnit>() {
      {"L/h",NovoConUnit.LitersperHour},
      { "L/h or GPM" ,NovoConUnit.LitersperHour},
      {"GPM",NovoConUnit.GPM},
      {"%",NovoConUnit.Percent},
      {"°C",NovoConUnit.Celsius},
      {"°F",NovoConUnit.Farenheit},
      {"Ohm",NovoConUnit.Ohm},
      {"kW",NovoConUnit.kW},
      {"BTU/h",NovoConUnit.BTUh},
      {"kBTU/h",NovoConUnit.kBTUh},
      {"kWh",NovoConUnit.kWh},
      {"MJ",NovoConUnit.MJ},
      {"kBTU",NovoConUnit.kBTU},
      {"l/p",NovoConUnit.LitersperPulse},
      {"m3",NovoConUnit.m3},
      {"pulse",NovoConUnit.pulse},
    };
    #endregion
  }
}
