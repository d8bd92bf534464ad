/*
 * Plain settings for one valve at an address: valve type, actuator speed and mode ids, design
 * flows, a unit id for each measured quantity, and optional CO6 command, energy management and
 * analog scaling points. The nullable fields keep "not set" distinct from zero, while the plain
 * int and double fields default to 0.
 */
using System;

namespace Dorrevia.MiniScada.Entities.ValveConfiguration
{
    public class ValveConfigurationSettings
    {
        public Double Version { get; set; }
        public int Address { get; set; }
        public double AlphaValue { get; set; }
        public int ValveTypeId{ get; set; }

        public int ActuatorSpeedId { get; set; }

        public int ApplicationModeId { get; set; }

        public double DesignFlow { get; set; }

        public double? HeatingDesignFlow { get; set; }

        public double? CoolingDesignFlow { get; set; }

        public int? CO6Command { get; set; }

        public string LocationDescription { get; set; }

        public int DesignFlowUnitId { get; set; }

        public int FlowRateSetpointUnitId { get; set; }

        public int ActualFlowRateUnitId { get; set; }

        public int TemperatureUnitId { get; set; }

        public int? T1UnitId { get; set; }

     
        public int? T2UnitId { get; set; }

        public int? PowerUnitId { get; set; }
        
        public string Model { get; set; }

        public int? T3UnitId { get; set; }

        public int? EnergyManagment { get; set; }

        /// <summary>
        /// The four analog points are separate nullable values, so any subset of them can be set.
        /// </summary>
        public double? AnalogC06HeatingPoint100 { get; set; }

        public double? AnalogC06HeatingPoint0 { get; set; }

        public double? AnalogC06CoolingPoint0 { get; set; }

        public double? AnalogC06CoolingPoint100 { get; set; }

    }
}
