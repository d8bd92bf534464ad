using System.Collections.Generic;
using System.IO.BACnet;
using Dorrevia.MiniScada.Protocol.Refresher;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Protocol.Base;
using Dorrevia.MiniScada.RuntimeUnit.Program;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public partial class VirtualProtocol : IBACnetProtocol
    {
        void InitializeValues()
        {
            // The gate number alone picks one whole table. The branches are exclusive and nothing
            // is merged between them, so a point has exactly the starting value written in the
            // branch that runs. Only 99, 100 and 101 have tables of their own. A further gate
            // needs its own else-if placed before the final else, because every number that
            // reaches the else gets the fallback table.
            if (_gateId == 99)
            {
                // Gate 99 has 89 points: 3 analog inputs, 1 analog output, 44 analog values, 17
                // binary values and 24 multi-state values. The other tables are easiest to check
                // against this one. Analog inputs 0 to 2 and analog output 0 use the two-number
                // form, as do analog values 6 and 8 (-3.0f to 3.0f) and 32 (0.0f to 15.0f). Every
                // such pair lists the lower number first. All other points start from one fixed
                // number. Instance numbers have gaps: analog values 28 and 29 are missing and the
                // list jumps from 41 to 50, binary values skip 0, 1 and 4 to 9, and multi-state
                // values skip 15 to 18. Only this table has analog values 50 to 53, stepping 0f,
                // 3.3f, 6.7f and 10f. Whole numbers such as 28229.0f are below 2^24 (16777216) and
                // are held exactly as floats. Fractions are not held exactly: 1.12f widens to
                // 1.1200000047683716 as a double, so a display that prints more digits than a
                // float carries shows the extra ones.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 225.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.258f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 53.81f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 50), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 51), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.3f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 52), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 6.7f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 53), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,13) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }
            else if (_gateId == 100)
            {
                // Gate 100 has 87 points: 4 analog inputs, 1 analog output, 40 analog values, 17
                // binary values and 25 multi-state values. It is the only table with a fourth
                // analog input, instance 3, which uses the same 0.0f to 50.0f pair as inputs 1 and
                // 2. Its analog values 0 to 8 all start from single numbers, so unlike gates 99
                // and 101 it has no range on analog values 6 and 8. The differing starts are 13.6f
                // for 0, 100.0f for 1, 0.0f for 2, 28.29f for 6 and 36.55f for 8. Analog value 4
                // is written 1.0f here but as the integer 1 in the other three blocks. Analog
                // values end at 41, with none of 50 to 53. The table adds multi-state value 28,
                // which gate 99 lacks. From analog value 9 through 41, and across every binary
                // value and multi-state values 0 to 27, the rows match gate 99 exactly. Nothing
                // ties the blocks together, so a change meant for every gate has to be repeated by
                // hand in each one.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 13.6f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 100.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.29f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 36.55f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.258f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 53.81f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,13) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 28), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }
            else if (_gateId == 101)
            {
                // Gate 101 has 90 points: 3 analog inputs, 1 analog output, 44 analog values, 17
                // binary values and 25 multi-state values. It follows gate 99 closely, but analog
                // values 0 and 1 start at 11000.0f instead of 450.0f, and analog values 50 to 53
                // are absent. It is the only table with analog values 42 and 47 to 49. Instances
                // 43 to 46 are left out, so a loop over 42 to 49 meets four missing keys. Analog
                // values 42, 47 and 49, like analog value 4 in this table, are written as integer
                // literals although they carry the REAL tag, while 48 uses 0.35f. C# picks a
                // constructor overload from the literal's type, so 7 and 7f reach different
                // VirtualValue overloads if both an int and a float form exist. Multi-state values
                // 0, 3 and 4 start at 5, 2 and 1, where gate 99 has 1, 13 and 5. Like gate 100,
                // this table includes multi-state value 28.
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 50.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 10.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 11000.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 11000.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 225.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 33), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.258f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 34), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 53.81f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 35), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 36), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 15.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 37), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 9.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 38), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 39), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 40), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 41), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 42), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 47), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 7) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 48), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.35f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 49), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 5) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 3) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 28), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }  
            else
            {
                _values = new Dictionary<BacnetObjectId, VirtualValue>
                {
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_OUTPUT, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 10.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 54.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 996.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1600.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28228.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 13), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28229.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 28.454f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5598.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 5599.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 521.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 4895.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 1.12f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 22), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 23), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 24), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 25), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 2.25f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 26), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 120.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 27), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 0.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 30), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 31), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, 450.0f) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 32), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, -3.0f, 3.0f) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 12), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 14), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 15), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 16), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 17), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 18), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 20), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 21), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0) },

                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 0), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 1), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 2), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 3), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT,4) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 4), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 4) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 5), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 6), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 7), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 8), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 9), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 2) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 10), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 9) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 11), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) },
                    { new BacnetObjectId(BacnetObjectTypes.OBJECT_MULTI_STATE_VALUE, 19), new VirtualValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 1) }
                };
            }
            
        }
    }
}
