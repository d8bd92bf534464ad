using System;
using System.Collections.Generic;
using System.IO.BACnet;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.RuntimeClasses;
using Dorrevia.MiniScada.Capture;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.ProtocolForms;
using Force.DeepCloner;
namespace Dorrevia.MiniScada.Protocol.BACnet {
	public partial class VirtualProtocol : IBACnetProtocol, IProtocol, IDisposable, System.ComponentModel.INotifyPropertyChanged, IProtocolHelper {
		/// <summary>
		/// Builds the unit table for the gate in _gateId, so _gateId must already hold its final
		/// value when this runs. Each call replaces _units with a freshly built dictionary and
		/// drops the previous one. If _gateId changes later, the units stay as they were until this
		/// method is called again. Every table keys on the pair of object type and instance number.
		/// Analog input 1, analog output 1 and analog value 1 are therefore three separate entries,
		/// and an instance number means nothing without its type. Only analog inputs, analog
		/// outputs and analog values get a unit here. Each table has exactly one analog output,
		/// instance 0, in volts. Any point that is not listed, including every gap in the instance
		/// numbers, has no entry in _units.
		/// </summary>
		private void InitializeUnits() {
			// The branches compare exact gate numbers, and each branch ends by assigning _units.
			// Exactly one table is therefore chosen, and _units is never left unassigned by this
			// method. A duplicated key inside any initializer compiles, because the initializer
			// turns into Add calls. It then throws an ArgumentException at runtime the first time
			// that branch runs, not at build time. When copying a line to add a point, change its
			// instance number as well as its unit.
			if (_gateId == 99) {
				// Gate 99 has analog inputs 0 to 2 and analog values 0 to 27, 30 to 41 and 50 to
				// 53. Instances 28, 29 and 42 to 49 are not defined. Values 50 to 53 are unitless
				// and exist only on this gate. Values 33 and 34 are energy in kilowatt hours.
				// Values 32, 35 and 36 are power in kilowatts. Value 6 is in volts, although it is
				// an analog value and not an input.
				_units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), BacnetUnitsId.UNITS_KILOWATT_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), BacnetUnitsId.UNITS_KILOWATT_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 50), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 51), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 52), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 53), BacnetUnitsId.UNITS_NO_UNITS }
				};
			}
			else if (_gateId == 100) {
				// Gate 100 has four analog inputs, 0 to 3, where gates 99 and the fallback have
				// three. Input 3 is in degrees Celsius like inputs 1 and 2. Its analog values run
				// 0 to 27 and 30 to 41, so there is nothing at 28, 29 or from 42 up. Several
				// values carry the same instance numbers as on gate 99 but with different units.
				// Value 0 is percent instead of litres per hour, value 14 is percent instead of no
				// units, and values 30 and 31 are percent instead of litres per hour. A unit
				// therefore cannot be moved between gate tables by instance number alone.
				_units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 3), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), BacnetUnitsId.UNITS_KILOWATT_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), BacnetUnitsId.UNITS_KILOWATT_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), BacnetUnitsId.UNITS_NO_UNITS }
				};
			}
			else if (_gateId == 101) {
				// Gate 101 has analog inputs 0 to 3 and analog values 0 to 27, 30 to 42, and 47 to
				// 49. Instances 28, 29 and 43 to 46 are absent. Values 0 and 1 are both in litres
				// per hour, where gate 99 uses litres per hour and percent. Value 14 is percent,
				// as on gate 100. Value 42 in percent appears only on this gate. Values 47 to 49
				// are unitless. Gate 99's unitless values 50 to 53 are absent here.
				_units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 3), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), BacnetUnitsId.UNITS_KILOWATT_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), BacnetUnitsId.UNITS_KILOWATT_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), BacnetUnitsId.UNITS_KILOWATTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 42), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 47), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 48), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 49), BacnetUnitsId.UNITS_NO_UNITS }
				};
			}
			else {
				// Fallback for every _gateId other than 99, 100 and 101, including zero and
				// negative values. It is the smallest table. It has analog inputs 0 to 2, analog
				// output 0, and analog values 0 to 27 and 30 to 32. Its first thirty-three entries
				// match gate 99 exactly. It stops at analog value 32 in kilowatts, so the
				// kilowatt-hour values 33 and 34 and the values from 35 up have no unit on an
				// unknown gate. When a gate number is added or mistyped, it silently lands here
				// and gets no error. Any device that numbers its points like gate 99 will then
				// lose the units above value 32.
				_units = new Dictionary<BacnetObjectId, BacnetUnitsId>() { { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), BacnetUnitsId.UNITS_DEGREES_CELSIUS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), BacnetUnitsId.UNITS_VOLTS }, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), BacnetUnitsId.UNITS_SECONDS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), BacnetUnitsId.UNITS_VOLTS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), BacnetUnitsId.UNITS_DEGREES_CELSIUS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), BacnetUnitsId.UNITS_HOURS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), BacnetUnitsId.UNITS_MINUTES }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), BacnetUnitsId.UNITS_MILLIMETERS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), BacnetUnitsId.UNITS_PERCENT }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), BacnetUnitsId.UNITS_NO_UNITS }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), BacnetUnitsId.UNITS_LITERS_PER_HOUR }
					, { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), BacnetUnitsId.UNITS_KILOWATTS }
				};
			}
		}
	}
}
