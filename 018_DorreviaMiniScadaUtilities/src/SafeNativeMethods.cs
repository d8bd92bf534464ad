using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using Dorrevia.MiniScada.Utilities.Logging;

namespace Dorrevia.MiniScada.Utilities
{
    /// <summary>
    /// Provides methods which wrap calls to Windows System API.
    /// </summary>
    public static class SafeNativeMethods
    {
        [DllImport("kernel32.dll", EntryPoint = "GetUserGeoID")]
        [SuppressUnmanagedCodeSecurity]
        static extern int GetUserGeoID(int geoClass);

        /// <summary>
        /// Returns the first specific culture whose region has the user's geographic ID, in
        /// enumeration order. Returns null when none matches or the lookup fails.
        /// </summary>
        public static CultureInfo GetCurrentLocation()
        {
            int geoClassId = 16;

            try
            {
                int geoId = GetUserGeoID(geoClassId);

                CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                foreach (CultureInfo culture in cultures)
                {
                    try
                    {
                        RegionInfo region = new RegionInfo(culture.LCID);
                        if (region.GeoId == geoId)
                            return culture;
                    }
                    catch (ArgumentException e)
                    {
                        // some cultures cannot be converted to region info (i.e. "tzm-Latn-DZ")... we can safely ignore them
                        e.ToString(); // redundant code... We need statement here for code analysis
                    }
                }
            }
            catch (ArgumentException e)
            {
                // there are some cultures which do not have region information (i.e. zh-yue)
                e.ToString(); // redundant code... We need statement here for code analysis
            }
            catch (Exception e)
            {
                // Any other failure is logged and ends in a null result.
                Logger.ToLog(e, string.Format(CultureInfo.InvariantCulture, "Failed getting the current location"));
            }

            return null;
        }
    }
}
