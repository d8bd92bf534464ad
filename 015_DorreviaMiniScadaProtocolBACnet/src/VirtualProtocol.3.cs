using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.BACnet
{
    public partial class VirtualProtocol : IBACnetProtocol
    {
        /// <summary>
        /// The adr parameter is never used.
        /// </summary>
        private async Task<IList<BacnetValueExt>> ReadDeviceObjectsPropertiesRandom(BacnetAddress adr,
                    IList<BacnetValue> values)
        {
            IList<BacnetValueExt> valuesExt = new List<BacnetValueExt>();
                    
            for (var i = 0; i < values.Count; i++)
            {
                IList<BacnetPropertyValue> props = new List<BacnetPropertyValue>();

                // Device objects are skipped entirely, so the result can be shorter than the input
                // and its entries no longer line up with input positions.
                if (values[i].As<BacnetObjectId>().Type != BacnetObjectTypes.OBJECT_DEVICE)
                {
                    props.Add(new BacnetPropertyValue
                    {
                        priority = 0,
                        property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_PRESENT_VALUE, 0),
                        value = RandomValue(values[i].As<BacnetObjectId>(), false)
                    });

                    // A unit property is added only for objects registered in _units, so entries
                    // may carry one or two properties.
                    if(_units.ContainsKey(values[i].As<BacnetObjectId>()))
                        props.Add(new BacnetPropertyValue
                        {
                            priority = 0,
                            property = new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_UNITS, 0),
                            value = RandomUnit(_units[values[i].As<BacnetObjectId>()])
                        });

                    valuesExt.Add(new BacnetValueExt(values[i], props));
                }
            }

            // The short pause makes the simulated read behave asynchronously like a network call
            // before returning.
            await Task.Delay(10);

            return valuesExt;
        }
    }
}
