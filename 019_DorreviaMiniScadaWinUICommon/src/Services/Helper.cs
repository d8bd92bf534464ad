/*
 * Static extension helpers. One checks a bootloader device's firmware version against a list of
 * forbidden versions; the other picks saved valve configuration settings for a model, version and
 * address.
 */
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using System;
using System.Linq;

namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Collection of static extension methods for firmware versions and saved valve settings.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// IsVersionCompatible2.
        /// </summary>
        /// <param name="dev">The dev.</param>
        /// <param name="forbiddenVersions">The forbidden versions.</param>
        /// <returns>Returns bool result</returns>
        public static bool IsVersionCompatible2(this IBootloaderDevice dev, IList<INovoconFirmwareVersion> forbiddenVersions)
        {
            // The firmware version is converted to double with invariant culture and compared by
            // exact equality. The first equal forbidden entry returns false, and an empty list
            // returns true.
            double version = Convert.ToDouble(dev.FirmwareVersion.ParseVersionDouble(), System.Globalization.CultureInfo.InvariantCulture);
            foreach (INovoconFirmwareVersion item in forbiddenVersions)
            {
                if (item.GetVersion() == version)
                {
                    return false;
                }
            }

            return true;
        }

        public static ValveConfigurationSettings GetSettingsFor(this IList<ValveConfigurationSettings> savedSettings, string model, double version, int address)
        {
            if(savedSettings == null || savedSettings.Count == 0)
                throw new ArgumentNullException("savedSettings", "No saved settings");

            // An entry matching address, model and version wins; Single throws
            // InvalidOperationException if two such entries exist. Otherwise the first entry with
            // the same model and version is taken whatever its address. For example, address 7
            // with only an address-3 entry for that pair returns that entry. No match returns
            // null, and a null or empty list throws ArgumentNullException.
            if(savedSettings.Any(i => i.Address == address && i.Model == model && i.Version == version))
                return savedSettings.Single(i => i.Address == address && i.Model == model && i.Version == version);
            else if(savedSettings.Any(i => i.Model == model && i.Version == version))
                return savedSettings.First(i => i.Model == model && i.Version == version);
            else return null;
        }
    }
}
