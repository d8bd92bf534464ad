namespace Dorrevia.MiniScada.Interface
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;

	[SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
	public enum NovoConProperty
	{
		Version,

		SerialNumber,

		DeviceId,

		ModelName,

		ActualFlowRate,

		InternalTemperature,

		T1,

		T2,

		FlowRateSetpoint,

		VoltageOrCurrentAnalogInput,

		VoltageOrCurrentOutput,

		RectVoltageMeasuredByActuator,

		PowerEmission,

		ApplicationMode,

		CO6CommandAndStatus,

		ActuatorMode,

		ValveType,

		ActuatorSpeed,

		ActualFlowRateUnitId,

		DesignFlowUnitId,

		InternalTemperatureUnitId,

		T1UnitId,

		T2UnitId,

		PowerUnitId,

		FlowRateSetpointUnitId,

		AnalogControlSignalTypeId,

		NameUserDefinedValve,

		NominalFlowUserDefined,

		ValvePositionUserDefined,

		MaxDesignFlowUserDefined,

		DesignFlow,

		HeatingDesignFlow,

		CoolingDesignFlow,

		AlphaValue,

		LocationDescription,

		LEDControl,

		AnalogOrDigitalControlId,

		AnalogFeedbackSignal,

		AutoExerciseId,

		BaudRateId,

		FallbackActionId,

		DirectOrInverseId,

		ValveClosingOrOpeningTime,

		ControlFallbackTime,

		BusProtocolId,

		DeviceName,

		Reset,

		CoolingDeltaT,

		HeatingDeltaT,

		CoolingMaxPower,

		HeatingMaxPower,

		CoolingT2,

		HeatingT2,

		EnergyCounter,

		EnergyManagment,

		UnitsEnergy,

		LOGorMDF,

		EndianType,

		SelectUARTParity,

		SlaveID,

		SlaveIDAssignmentMethod,

		NominalFlowOfTheSelectedValveType,

		ValvePositionAtNominalFlow,

		MaximumValueForTheDesignFlowRate,

		DesignFlowId,

		VendorName,

		ProductID,

		HWVersion,

		VoltageOrCurrentAnalogInput2,

		TotalOperatingHours,

		TotalStepsTakenByActuator,

		MinutesSinceLastPowerUp,

		MinutesSinceLastCalibration,

		MinutesSinceFullyClosed,

		MinutesSinceFullyOpened,

		HeatingEnergyCounter,

		CoolingEnergyCounter,

		FWUpdate,

		AlarmField1,

		GlycolFactor,

		TemperatureSensorType,

		T3,

		T3UnitId,

		AppCommandAndStatus,

		AnalogC06HeatingPoint100,

		AnalogC06HeatingPoint0,

		AnalogC06CoolingPoint0,

		AnalogC06CoolingPoint100,

		PositionFeedback,

		ProportionalGain,

		IntegralGain,

		EnergyManagementMinValveOpening,

		TemperatureSensorType3,

		AIterminal,

		T1terminal,

		T2terminal,

		T3terminal,

		PulseVolume,

		VolumeCounter,

		PulseCounter,

		TSensorRangeLow,

		TSensorRangeHigh,

		Version2,

		FlushingTime,

		FlowCorrectionFactor,

		AnalogOutputType,

		AITerminal,

		ActualFlowRateUnit,

		ActualFlowRateUnit_Hybrid,

		ActualPosition,

		AnalogCO6CoolingPoint0,

		AnalogCO6CoolingPoint100,

		AnalogCO6HeatingPoint0,

		AnalogCO6HeatingPoint100,

		AnalogControlSignalType,

		AnalogInVoltOrAmp,

		AppCommandStatus,

		BaudRate,

		BusFallbackTime,

		BusProtocol,

		C06Mode,

		CO6AutoExercise,

		CO6Command,

		ControlSignalType,

		DesignFlowUnit,

		DeviceAddress,

		DirectOrReverseOperationMode,

		EnergyManagement,

		FlowRateFeedback,

		FlowRateSetpointUnit,

		HybridOutput,

		InternalTemperatureUnit,

		LegacyApplicationMode,

		Location,

		MaxActualFlowRate,

		MaximumDesignFlow,

		Mode,

		ModeType,

		Model,

		NC_DEVICEID,

		NC_FIRMWARE0,

		NC_OUTPUT_MANUAL_INP_CTRL,

		Name,

		PowerUnit,

		RangeAbility,

		SceCounter,

		SlaveIdOrMacAddress,

		SlaveIdOrMacAddressAssignmentMethod,

		T1Terminal,

		T1Unit,

		T2Terminal,

		T2Unit,

		T3Terminal,

		T3Unit,

		UnitsActualFlowRate,

		UnitsDesignFlow,

		UnitsFlowRateSetpoint,

		UnitsPower,

		UnitsT1,

		UnitsT2,

		UnitsT3,

		UnitsTemperature,

		UserDefinedMaxDesignFlow,

		UserDefinedNominalFlow,

		UserDefinedValveName,

		UserDefinedValvePosition,

		VDFlowLimitValue,

		ValveCommand,
	}
}
