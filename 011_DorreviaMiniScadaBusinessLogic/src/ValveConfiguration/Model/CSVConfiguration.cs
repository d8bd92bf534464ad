/*
 * Converts one row of a NovoCon configuration CSV file to and from an INovoConConfiguration. Coded
 * cells are held as text of the form "id:label", and ResolveId reads the integer before the first
 * colon. Unit cells are held as "prefix:unit", and ToNovoconUnit maps the text after the colon to
 * a NovoConUnit. Going the other way, UnResolveId writes "id:" and FromNovoconUnit writes ":unit",
 * and both read back to the same values. Text that cannot be parsed becomes null and never raises
 * an exception, so a bad cell only empties that one setting. ValveConfigurationSettingsDataSource
 * uses this class as the CsvHelper record type for both loading and saving.
 */
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using System;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.BusinessLogic.ValveConfiguration.Model
{
    /// <summary>
    /// CsvHelper reads and writes this type as one record, and WriteHeader takes its property names
    /// as the header columns. Numeric columns are nullable, so a cell that is empty or missing can
    /// load as null.
    /// </summary>
    public class CSVConfiguration : ICSVConfiguration
    {
        public int? DeviceID
        {
            get;
            set;
        }
        public string LocationDescription
        {
            get;
            set;
        }

        public string DeviceName
        {
            get;
            set;
        }

        /// <summary>
        /// The value is copied straight into SlaveIDOrMACAddress in both directions. If it is
        /// empty, ToNovoConConfiguration switches a MACAddress assign key to SlaveID.
        /// </summary>
        public int? MACaddress
        {
            get;
            set;
        }

        /// <summary>
        /// FromNovoConConfiguration fills this column on save, but ToNovoConConfiguration ignores
        /// it on load and sets the assignment method to null.
        /// </summary>
        public string MACAsignmentMethod
        {
            get;
            set;
        }

        public string ValveType
        {
            get;
            set;
        }

        public double? DesignFlowRate
        {
            get;
            set;
        }

        public double? HeatingDesignFlowRate
        {
            get;
            set;
        }

        public double? CoolingDesignFlowRate
        {
            get;
            set;
        }

        public string BUSProtocol
        {
            get;
            set;
        }

        public double? AlphaValue
        {
            get;
            set;
        }

        public string DirectOrReverseOperationMode
        {
            get;
            set;
        }

        public string AnalogControlSignalTypeAndRange
        {
            get;
            set;
        }

        public string UnitsDesignFlow
        {
            get;
            set;
        }

        public string UnitsFlowRateSetpoint
        {
            get;
            set;
        }

        public string UnitsActualFlowRateFeedback
        {
            get;
            set;
        }

        public string ActuatorSpeed
        {
            get;
            set;
        }

        public double? ValveClosingOrOpeningTime
        {
            get;
            set;
        }

        public string BaudRate
        {
            get;
            set;
        }

        public string LEDControl
        {
            get;
            set;
        }

        public string ApplicationMode
        {
            get;
            set;
        }

        /// <summary>
        /// This column is written on save, but ToNovoConConfiguration does not read it back.
        /// </summary>
        public string AppCommandStatus
        {
            get;
            set;
        }

        public string UnitsTemp
        {
            get;
            set;
        }

        public string UnitsT1
        {
            get;
            set;
        }

        public string UnitsT2
        {
            get;
            set;
        }

        public string UnitsPower
        {
            get;
            set;
        }

        public string UnitsEnergy
        {
            get;
            set;
        }

        /// <summary>
        /// On load this column takes priority for EnergyCounter. On save, EnergyCounter is written
        /// here.
        /// </summary>
        public string EnergyCountingMethod
        {
            get;
            set;
        }

        /// <summary>
        /// This column is used only when EnergyCountingMethod does not resolve to an id.
        /// FromNovoConConfiguration never sets it, so saved files leave it empty.
        /// </summary>
        public string EnergyCounter
        {
            get;
            set;
        }

        public string EnergyManagment
        {
            get;
            set;
        }

        public string AnalogFeedbackSignal
        {
            get;
            set;
        }

        public double? HeatingMaxPower
        {
            get;
            set;
        }

        public double? CoolingMaxPower
        {
            get;
            set;
        }

        public double? HeatingDeltaT
        {
            get;
            set;
        }

        public double? CoolingDeltaT
        {
            get;
            set;
        }

        public double? HeatingT2
        {
            get;
            set;
        }

        public double? CoolingT2
        {
            get;
            set;
        }

        public double? PulseVolume
        {
            get;
            set;
        }

        public string TemperatureSensorType
        {
            get;
            set;
        }

        public string TemperatureSensorType3
        {
            get;
            set;
        }

        public string AIterminal
        {
            get;
            set;
        }

        public string T1terminal
        {
            get;
            set;
        }

        public string T2terminal
        {
            get;
            set;
        }

        public string T3terminal
        {
            get;
            set;
        }

        public double? AnalogC06HeatingPoint100
        {
            get;
            set;
        }

        public double? AnalogC06HeatingPoint0
        {
            get;
            set;
        }

        public double? AnalogC06CoolingPoint0
        {
            get;
            set;
        }

        public double? AnalogC06CoolingPoint100
        {
            get;
            set;
        }

        #region ICSVConfiguration Members

        /// <summary>
        /// Builds a new, unassigned configuration from this row. Coded text goes through ResolveId:
        /// for example, "3:abc" gives 3, and "abc" gives null. Unit text goes through
        /// ToNovoconUnit, and numbers are copied as they are. The assign key that is passed in is
        /// kept, except in the case handled by the first statement.
        /// </summary>
        public INovoConConfiguration ToNovoConConfiguration(AssignKey assignKey)
        {
            // assignKey = SlaveID only, because MAC address faild reading from file
            AssignKey aKey =
                (assignKey == AssignKey.MACAddress && !MACaddress.HasValue) ? AssignKey.SlaveID : assignKey;

            // CO6AutoExercise, ControlFallbackTime and the assignment method have no source column
            // here, so they start as null. The analog control signal id is cast to
            // NovoConControlSignalType with no range check, so "9:x" gives the enum value 9
            // whether or not it is defined. EnergyCounter takes EnergyCountingMethod when that
            // resolves, and otherwise takes EnergyCounter.
            var cfg = new NovoConConfiguration
                          {
                              Assigned = false,
                              AssignKey = aKey,
                              ActuatorSpeed = ResolveId(ActuatorSpeed),
                              AlphaValue = AlphaValue,
                              ApplicationMode = ResolveId(ApplicationMode),
                              BaudRate = ResolveId(BaudRate),
                              BUSProtocol = ResolveId(BUSProtocol),
                              CO6AutoExercise = null,
                              CoolingDesignFlowRate = CoolingDesignFlowRate,
                              HeatingDesignFlowRate = HeatingDesignFlowRate,
                              ControlFallbackTime = null,
                              DesignFlowRate = DesignFlowRate,
                              DeviceName = DeviceName,
                              DirectOrReverseOperationMode = ResolveId(DirectOrReverseOperationMode),
                              LEDControl = ResolveId(LEDControl),
                              LocationDescription = LocationDescription,
                              ValveClosingOrOpeningTime = ValveClosingOrOpeningTime,
                              SlaveIDOrMACAddress = MACaddress,
                              SlaveIDOrMACAddressAssignmentMethod = null,
                              UnitsActualFlowRateFeedback = ToNovoconUnit(UnitsActualFlowRateFeedback),
                              UnitsDesignFlow = ToNovoconUnit(UnitsDesignFlow),
                              UnitsFlowRateSetpoint = ToNovoconUnit(UnitsFlowRateSetpoint),
                              UnitsPower = ToNovoconUnit(UnitsPower),
                              UnitsTemp = ToNovoconUnit(UnitsTemp),
                              UnitsT1 = ToNovoconUnit(UnitsT1),
                              UnitsT2 = ToNovoconUnit(UnitsT2),
                              ValveType = ResolveId(ValveType),
                              AnalogControlSignalTypeAndRange = ResolveId(AnalogControlSignalTypeAndRange).HasValue
                                                                    ? (NovoConControlSignalType?)
                                                                      ResolveId(AnalogControlSignalTypeAndRange).Value
                                                                    : null,
                              AnalogFeedbackSignal = ResolveId(AnalogFeedbackSignal),
                              DeviceID = DeviceID,
                              CoolingDeltaT = CoolingDeltaT,
                              HeatingDeltaT = HeatingDeltaT,
                              CoolingMaxPower = CoolingMaxPower,
                              HeatingMaxPower = HeatingMaxPower,
                              CoolingT2 = CoolingT2,
                              HeatingT2 = HeatingT2,
                              EnergyCounter = ResolveId(EnergyCountingMethod).HasValue
                                                  ? ResolveId(EnergyCountingMethod)
                                                  : ResolveId(EnergyCounter),
                              EnergyManagment = ResolveId(EnergyManagment),
                              UnitsEnergy = ToNovoconUnit(UnitsEnergy),
                              PulseVolume = PulseVolume,
                              TemperatureSensorType = ResolveId(TemperatureSensorType),
                              TemperatureSensorType3 = ResolveId(TemperatureSensorType3),
                              AIterminal = ResolveId(AIterminal),
                              T1terminal = ResolveId(T1terminal),
                              T2terminal = ResolveId(T2terminal),
                              T3terminal = ResolveId(T3terminal),
                              AnalogC06HeatingPoint100 = AnalogC06HeatingPoint100,
                              AnalogC06HeatingPoint0 = AnalogC06HeatingPoint0,
                              AnalogC06CoolingPoint0 = AnalogC06CoolingPoint0,
                              AnalogC06CoolingPoint100 = AnalogC06CoolingPoint100
                          };

            return cfg;
        }

        /// <summary>
        /// Fills this row from a configuration, as the reverse of ToNovoConConfiguration. With a
        /// null argument the method returns early, and every property keeps its earlier value.
        /// </summary>
        public void FromNovoConConfiguration(INovoConConfiguration configuration)
        {
            if (configuration == null)
                return;

            LocationDescription = configuration.LocationDescription;
            DeviceName = configuration.DeviceName;
            DeviceID = configuration.DeviceID;
            // The slave ID or MAC address goes into the same column whatever AssignKey the
            // configuration had.
            MACaddress = configuration.SlaveIDOrMACAddress;
            MACAsignmentMethod = UnResolveId(configuration.SlaveIDOrMACAddressAssignmentMethod);
            ValveType = UnResolveId(configuration.ValveType);
            DesignFlowRate = configuration.DesignFlowRate;
            HeatingDesignFlowRate = configuration.HeatingDesignFlowRate;
            CoolingDesignFlowRate = configuration.CoolingDesignFlowRate;
            BUSProtocol = UnResolveId(configuration.BUSProtocol);
            AlphaValue = configuration.AlphaValue;
            ValveClosingOrOpeningTime = configuration.ValveClosingOrOpeningTime;
            DirectOrReverseOperationMode = UnResolveId(configuration.DirectOrReverseOperationMode);
            // The enum is cast to int? so that UnResolveId writes its number. For example, value 2
            // is written as "2:", and ResolveId reads that back as 2 on load.
            AnalogControlSignalTypeAndRange = UnResolveId((int?)configuration.AnalogControlSignalTypeAndRange);
            UnitsDesignFlow = FromNovoconUnit(configuration.UnitsDesignFlow);
            UnitsFlowRateSetpoint = FromNovoconUnit(configuration.UnitsFlowRateSetpoint);
            ActuatorSpeed = UnResolveId(configuration.ActuatorSpeed);
            BaudRate = UnResolveId(configuration.BaudRate);
            LEDControl = UnResolveId(configuration.LEDControl);
            ApplicationMode = UnResolveId(configuration.ApplicationMode);
            AppCommandStatus = UnResolveId(configuration.AppCommandStatus);
            UnitsActualFlowRateFeedback = FromNovoconUnit(configuration.UnitsActualFlowRateFeedback);
            UnitsPower = FromNovoconUnit(configuration.UnitsPower);
            UnitsTemp = FromNovoconUnit(configuration.UnitsTemp);
            UnitsT1 = FromNovoconUnit(configuration.UnitsT1);
            UnitsT2 = FromNovoconUnit(configuration.UnitsT2);
            UnitsEnergy = FromNovoconUnit(configuration.UnitsEnergy);
            // The counter goes into EnergyCountingMethod, the column that the load path prefers,
            // so a save and reload keeps the counter.
            EnergyCountingMethod = UnResolveId(configuration.EnergyCounter);
            EnergyManagment = UnResolveId(configuration.EnergyManagment);
            AnalogFeedbackSignal = UnResolveId(configuration.AnalogFeedbackSignal);
            HeatingMaxPower = configuration.HeatingMaxPower;
            CoolingMaxPower = configuration.CoolingMaxPower;
            HeatingDeltaT = configuration.HeatingDeltaT;
            CoolingDeltaT = configuration.CoolingDeltaT;
            HeatingT2 = configuration.HeatingT2;
            CoolingT2 = configuration.CoolingT2;
            PulseVolume = configuration.PulseVolume;
            TemperatureSensorType = UnResolveId(configuration.TemperatureSensorType);
            TemperatureSensorType3 = UnResolveId(configuration.TemperatureSensorType3);
            AIterminal = UnResolveId(configuration.AIterminal);
            T1terminal = UnResolveId(configuration.T1terminal);
            T2terminal = UnResolveId(configuration.T2terminal);
            T3terminal = UnResolveId(configuration.T3terminal);
            AnalogC06HeatingPoint100 = configuration.AnalogC06HeatingPoint100;
            AnalogC06HeatingPoint0 = configuration.AnalogC06HeatingPoint0;
            AnalogC06CoolingPoint0 = configuration.AnalogC06CoolingPoint0;
            AnalogC06CoolingPoint100 = configuration.AnalogC06CoolingPoint100;
        }

        #endregion

        /// <summary>
        /// Returns the integer before the first colon. Blank or null text returns null, and so does
        /// any parse failure, because the catch turns every exception into null.
        /// </summary>
        private int? ResolveId(string unit)
        {
            try
            {
                if (!string.IsNullOrEmpty(unit) && !string.IsNullOrWhiteSpace(unit))
                {
                    // If the text has no colon, IndexOf gives -1 and Substring(0, -1) throws, so
                    // the result is null. " 12 :x" trims to "12" and gives 12. A part that is not
                    // numeric or is too large makes Convert throw, and the result is null.
                    string s = unit.Substring(0, unit.IndexOf(":")).Trim();
                    return Convert.ToInt32(s);
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes only the id and a colon, with no label. Null becomes an empty cell, and 5 becomes
        /// "5:", which ResolveId reads back as 5.
        /// </summary>
        private string UnResolveId(int? unit)
        {
            return unit == null ? string.Empty : string.Format("{0}:", unit.Value);
        }

        /// <summary>
        /// Maps the text after the first colon, trimmed, to a unit. Matching is exact and
        /// case-sensitive: only litres per hour accepts both "L/h" and "L/H", and any other text
        /// gives null.
        /// </summary>
        private NovoConUnit? ToNovoconUnit(string unit)
        {
            NovoConUnit? novoConUnit = null;
            if (!string.IsNullOrEmpty(unit) && !string.IsNullOrWhiteSpace(unit))
            {
                try
                {
                    // If there is no colon, IndexOf gives -1 and -1 + 1 = 0, so the whole trimmed
                    // string is matched. For example, plain "kW" still gives c06_kw.
                    string s = unit.Substring(unit.IndexOf(":") + 1).Trim();
                    switch (s)
                    {
                        case "L/h":
                        case "L/H":
                            novoConUnit = NovoConUnit.c06_l_h;
                            break;
                        case "%":
                            novoConUnit = NovoConUnit.c06_flow_perc;
                            break;
                        case "GPM":
                            novoConUnit = NovoConUnit.c06_gpm;
                            break;
                        case "kW":
                            novoConUnit = NovoConUnit.c06_kw;
                            break;
                        case "kBTU/h":
                            novoConUnit = NovoConUnit.c06_kbtu_h;
                            break;
                        case "°C":
                            novoConUnit = NovoConUnit.c06_deg;
                            break;
                        case "°F":
                            novoConUnit = NovoConUnit.c06_deg_f;
                            break;
                        case "Ohms":
                            novoConUnit = NovoConUnit.c06_ohms;
                            break;
                        case "kWh":
                            novoConUnit = NovoConUnit.c06_kwh;
                            break;
                        case "MJ":
                            novoConUnit = NovoConUnit.c06_mj;
                            break;
                        case "kBTU":
                            novoConUnit = NovoConUnit.c06_kbtu;
                            break;
                        default:
                            novoConUnit = null;
                            break;
                    }
                }
                catch
                {
                    novoConUnit = null;
                }
            }
            return novoConUnit;
        }

        /// <summary>
        /// The reverse of ToNovoconUnit. Null gives an empty cell, and a known unit gives ":" plus
        /// its label; for example, c06_l_h gives ":L/H", which reads back as c06_l_h. A value the
        /// switch does not handle gives null.
        /// </summary>
        private string FromNovoconUnit(NovoConUnit? unit)
        {
            if (unit == null)
            {
                return string.Empty;
            }
            // The leading colon keeps the written form as "prefix:unit", so ToNovoconUnit takes
            // the text after it.
            string s = ":";
            try
            {
                switch (unit)
                {
                    case NovoConUnit.c06_l_h:
                        s += "L/H";
                        break;
                    case NovoConUnit.c06_flow_perc:
                        s += "%";
                        break;
                    case NovoConUnit.c06_gpm:
                        s += "GPM";
                        break;
                    case NovoConUnit.c06_kw:
                        s += "kW";
                        break;
                    case NovoConUnit.c06_kbtu_h:
                        s += "kBTU/h";
                        break;
                    case NovoConUnit.c06_deg:
                        s += "°C";
                        break;
                    case NovoConUnit.c06_deg_f:
                        s += "°F";
                        break;
                    case NovoConUnit.c06_ohms:
                        s += "Ohms";
                        break;
                    case NovoConUnit.c06_kwh:
                        s += "kWh";
                        break;
                    case NovoConUnit.c06_mj:
                        s += "MJ";
                        break;
                    case NovoConUnit.c06_kbtu:
                        s += "kBTU";
                        break;
                    default:
                        s = null;
                        break;
                }
            }
            catch
            {
                s = null;
            }
            return s;
        }
    }
}
