/*
 * Holds the configuration of one valve device as a flat set of mostly nullable values, grouped
 * into generic, heating and cooling, analog, measured-value and advanced settings, plus the result
 * of a CSV import. Only Assigned, SlaveIDOrMACAddress, DeviceName, DeviceID, ImportStatus and
 * Status raise PropertyChanged when set. AssignKey and every auto-property change silently, so a
 * bound view sees them only when it rereads the object. Nothing in the class validates values or
 * relates them to one another.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;


namespace Dorrevia.MiniScada.Entities.ValveConfiguration
{
    public class NovoConConfiguration : INovoConConfiguration , ICSVConfigurationMapped, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as AssignKey.None rather than unset. Unlike the other properties with backing
        /// fields, its setter raises no change event.
        /// </summary>
        private AssignKey _assignKey = AssignKey.None;

        private bool _assigned;

        #region INovoConConfiguration Interface Implementation

        #region Generic Device Configuration

        public bool Assigned
        {
            get
            {
                return _assigned;
            }
            set
            {
                // The event fires on every set, even when the new value equals the old one, so
                // listeners can get repeated notifications for the same value.
                _assigned = value;
                NotifyPropertyChanged("Assigned");
            }

        }

        public AssignKey AssignKey
        {
            get
            {
                return _assignKey;
            }
            set
            {
                _assignKey = value;
            }
        }

        /// <summary>
        /// Nullable, so a missing value stays distinct from zero. Setting null still raises the
        /// event.
        /// </summary>
        private int? _slaveIDOrMACAddress;
        public int? SlaveIDOrMACAddress
        {
            get
            {
                return _slaveIDOrMACAddress;
            }
            set
            {
                _slaveIDOrMACAddress = value;
                NotifyPropertyChanged("SlaveIDOrMACAddress");
            }
        }

        private string _deviceName;
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                NotifyPropertyChanged("DeviceName");
            }
        }

        private int? _deviceId;
        public int? DeviceID
        {
            get
            {
                return _deviceId;
            }
            set
            {
                _deviceId = value;
                NotifyPropertyChanged("DeviceID");
            }
        }

        /// <summary>
        /// This property and every auto-property below only store the value and notify nobody. To
        /// add notification, give the property a backing field and a NotifyPropertyChanged call, as
        /// the properties above do.
        /// </summary>
        public string LocationDescription
        {
            get;
            set;
        }

        public int? SlaveIDOrMACAddressAssignmentMethod
        {
            get;
            set;
        }

        public int? ValveType
        {
            get;
            set;
        }
        public double? DesignFlowRate
        {
            get;
            set;
        }

        public int? BUSProtocol
        {
            get;
            set;
        }
        public double? FlowRateSetpoint
        {
            get;
            set;
        }

        public int? ControlFallbackTime
        {
            get;
            set;
        }

        public double? AlphaValue
        {
            get;
            set;
        }

        public double? ValveClosingOrOpeningTime
        {
            get;
            set;
        }

        public int? DirectOrReverseOperationMode
        {
            get;
            set;
        }

        /// <summary>
        /// Units are held per quantity, so design flow and flow-rate setpoint can carry different
        /// units. Null leaves the unit unset.
        /// </summary>
        public NovoConUnit? UnitsDesignFlow
        {
            get;
            set;
        }

        public NovoConUnit? UnitsFlowRateSetpoint
        {
            get;
            set;
        }

        public int? ActuatorSpeed
        {
            get;
            set;
        }

        public int? BaudRate
        {
            get;
            set;
        }

        public int? LEDControl
        {
            get;
            set;
        }

        public int? ApplicationMode
        {
            get;
            set;
        }


        public int? AppCommandStatus
        {
            get;
            set;
        }

        public int? CO6AutoExercise
        {
            get;
            set;
        }

        public NovoConUnit? UnitsActualFlowRateFeedback
        {
            get;
            set;
        }


        /// <summary>
        /// Starts null, not empty, so callers must check for null before enumerating. The setter
        /// only swaps the list reference; adding to or removing from the held list raises no event.
        /// </summary>
        private IList<INovoConCSVImportStatus> _importStatus =null;

        public IList<INovoConCSVImportStatus> ImportStatus
        {
            get
            {
                return _importStatus;
            }
            set
            {
                _importStatus = value;
                NotifyPropertyChanged("ImportStatus");
            }
        }

        
        
        private CSVImportStatus? _status=null;

        /// <summary>
        /// Null until a value is assigned; assigning raises the Status event.
        /// </summary>
        public CSVImportStatus? Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        #endregion

        #region Heating & Cooling

        /// <summary>
        /// Separate design flow rates for heating and cooling, independent of DesignFlowRate above.
        /// None of them is derived from another.
        /// </summary>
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

        #endregion

        #region Analog Unlimited(CO2)

        /// <summary>
        /// A nullable enum, so an absent signal type is null rather than the enum's default member.
        /// </summary>
        public NovoConControlSignalType? AnalogControlSignalTypeAndRange
        {
            get;
            set;
        }

        #endregion

        #region Measured Values

        /// <summary>
        /// Unit fields for measured values. Each can be set independently of the value it
        /// describes.
        /// </summary>
        public NovoConUnit? UnitsPower
        {
            get;
            set;
        }

        public NovoConUnit? UnitsT1
        {
            get;
            set;
        }

        public NovoConUnit? UnitsTemp
        {
            get;
            set;
        }

        public NovoConUnit? UnitsT2
        {
            get;
            set;
        }

        #endregion

        #region Advanced

        public int? EnergyCounter
        {
            get;
            set;
        }

        public int? EnergyManagment
        {
            get;
            set;
        }

        public int? AnalogFeedbackSignal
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

        public int? TemperatureSensorType
        {
            get;
            set;
        }
        public int? TemperatureSensorType3
        {
            get;
            set;
        }
        public int? AIterminal
        {
            get;
            set;
        }
        public int? T1terminal
        {
            get;
            set;
        }
        public int? T2terminal
        {
            get;
            set;
        }
        public int? T3terminal
        {
            get;
            set;
        }

        /// <summary>
        /// The four analog points are stored exactly as given. No check orders the 0 and 100 points
        /// or pairs heating with cooling.
        /// </summary>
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

        /// <summary>
        /// Stored as a plain number; nothing in this class applies it to any flow value.
        /// </summary>
        public double? FlowCorrectionFactor
        {
            get;
            set;
        }

        public int? AnalogOutputType
        {
            get;
            set;
        }


        /// <summary>
        /// The last unit field; like the others, it defaults to null.
        /// </summary>
        public NovoConUnit? UnitsEnergy
        {
            get;
            set;
        }

        #endregion


        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Takes the property name as a string, so renaming a property without changing its literal
        /// leaves listeners watching a name that is never raised. Does nothing when no handler is
        /// attached.
        /// </summary>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

    }
}
