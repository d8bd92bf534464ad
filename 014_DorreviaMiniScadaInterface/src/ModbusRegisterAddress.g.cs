namespace Dorrevia.MiniScada.Interface
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;

	public enum ModbusRegisterAddress
	{
		SerialNumber = 33184,

		DeviceId = 59999,

		DeviceName = 33056,

		ModelName = 33088,

		LocationDescription = 33152,

		Protocol = 32800,

		Version = 33034,

		EndianType = 32794,

		AlarmField1 = 33536,

		ActualFlowRateId = 33282,

		InternalTemperatureId = 33796,

		T1Id = 33218,

		T2Id = 33220,

		FlowRateSetpointId = 33280,

		VoltageOrCurrentAnalogInputId = 33216,

		VoltageOrCurrentOutputId = 33286,

		RectVoltageMeasuredByActuatorId = 33794,

		PowerEmissionId = 33288,

		ApplicationModeId = 32810,

		CO6CommandAndStatusId = 32811,

		ActuatorModeId = 33284,

		ValveTypeId = 32802,

		ActuatorSpeedId = 32803,

		ActualFlowRateUnitId = 32789,

		DesignFlowUnitId = 32787,

		InternalTemperatureUnitId = 32790,

		T1UnitId = 32791,

		T2UnitId = 32792,

		PowerUnitId = 32793,

		FlowRateSetpointUnitId = 32788,

		AnalogControlSignalTypeId = 32800,

		NameUserDefinedValve = 60000,

		NominalFlowUserDefinedId = 32776,

		ValvePositionUserDefined = 32778,

		MaxDesignFlowUserDefined = 32780,

		DesignFlowId = 32768,

		HeatingDesignFlowId = 32796,

		CoolingDesignFlowId = 32798,

		AlphaValueId = 32772,

		LocationDescriptionId = 33152,

		LEDControlId = 32809,

		AnalogOrDigitalControlId = 32784,

		AutoExerciseId = 32812,

		BaudRateId = 32804,

		FallbackActionId = 32801,

		DirectOrInverseId = 32786,

		ValveClosingOrOpeningTimeId = 32774,

		ControlFallbackTimeId = 32770,

		BusProtocolId = 32808,

		DeviceNameId = 33056,

		AnalogFeedbackSignalId = 32817,

		CoolingDeltaT = 32838,

		HeatingDeltaT = 32836,

		CoolingMaxPower = 32834,

		HeatingMaxPower = 32832,

		CoolingT2 = 32842,

		HeatingT2 = 32840,

		EnergyCounter = 32814,

		EnergyManagment = 32815,

		UnitsEnergy = 32816,

		Unknown = 0,

		LOGorMDF = 32785,

		SelectUARTParity = 32805,

		SlaveID = 32806,

		SlaveIDAssignmentMethod = 32807,

		Reset = 34048,

		NominalFlowOfTheSelectedValveType = 33024,

		ValvePositionAtNominalFlow = 33026,

		MaximumValueForTheDesignFlowRate = 33028,

		VendorName = 33120,

		ProductID = 33032,

		HWVersion = 33035,

		VoltageOrCurrentAnalogInput2 = 33792,

		TotalOperatingHours = 33798,

		TotalStepsTakenByActuator = 33800,

		MinutesSinceLastPowerUp = 33808,

		MinutesSinceLastCalibration = 33810,

		MinutesSinceFullyClosed = 33812,

		MinutesSinceFullyOpened = 33814,

		HeatingEnergyCounter = 33290,

		CoolingEnergyCounter = 33292,

		FWUpdate = 34049,

		GlycolFactor = 32844,

		TemperatureSensorType3 = 32820,

		TemperatureSensorType = 32819,

		T3UnitId = 32818,

		T3Id = 33222,

		AnalogC06HeatingPoint100 = 32848,

		AnalogC06HeatingPoint0 = 32850,

		AnalogC06CoolingPoint0 = 32852,

		AnalogC06CoolingPoint100 = 32854,

		PositionFeedback = 33294,

		ProportionalGain = 32856,

		IntegralGain = 32858,

		EnergyManagementMinValveOpening = 32862,

		AIterminal = 32821,

		T1terminal = 32822,

		T2terminal = 32823,

		T3terminal = 32824,

		PulseVolume = 32864,

		TSensorRangeLow = 32866,

		TSensorRangeHigh = 32868,

		VolumeCounter = 33296,

		PulseCounter = 33298,

		Version2 = 272,

		FlushingTime = 32870,

		FlowCorrectionFactor = 60010,

		AnalogOutputType = 32825,
	}
}
