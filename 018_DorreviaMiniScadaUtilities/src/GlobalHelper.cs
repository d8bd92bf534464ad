/*
 * Helpers that resolve a named property through a definition table and round a gauge maximum
 * upward.
 */
using System;
using System.Linq;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using Dorrevia.MiniScada.Interface;
using System.Collections.Generic;

namespace Dorrevia.MiniScada.Utilities
{
    public static class GlobalHelper
    {

        /// <summary>
        /// Returns null when no definition matches, when several definitions match, or when several
        /// properties share the address, because those cases throw and are caught.
        /// </summary>
        public static IProperty GetPropertyFromNc(this List<IProperty> Properties, PropertyDefinitions<PropertyDefinitionExt> AllProperties, NovoConProperty property, string model)
        {
            IProperty p;
            try
            {
                p = Properties.SingleOrDefault(i => i.Address == AllProperties.Properties.Where(prop => prop.Model == model && prop.NcName == property.ToString()).Single().Address);
            }
            catch
            {
                p = null;
            }

            return p;
        }

        /// <summary>
        /// Example: 23.2 converts to 23 and is raised to 24 because 23 &lt; 23.2, then rounded up
        /// to 30. Values of 10 or less are not rounded to tens.
        /// </summary>
        public static int GetGaugeMaximumValue(this double maxValue)
        {
            int x = Convert.ToInt32(maxValue);

            if ( x < maxValue )
                x++;
            if (x > 10)
            {
                if (x % 10 > 0) x = x - x % 10 + 10;
            }
            return x;
        }
    }
}
