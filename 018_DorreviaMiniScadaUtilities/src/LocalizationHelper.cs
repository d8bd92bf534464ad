/*
 * Chooses a default item from a caller's list by walking fixed fallback chains.
 * SelectDefaultRegion matches a culture-name selector against the user's Windows location, then
 * against en-us, en-gb and en, and returns null when nothing matches. GetDefaultLanguage tests the
 * current UI culture, its parent, en-gb and en through a caller-supplied comparison, and otherwise
 * falls back to the first list entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Security;

namespace Dorrevia.MiniScada.Utilities
{
    /// <summary>
    /// Helper methods for localization
    /// </summary>
    public static class LocalizationHelper
    {
        /// <summary>
        /// Select default region for language
        /// </summary>
        /// <typeparam name="TRegion"></typeparam>
        /// <param name="regions">List of available regions</param>
        /// <param name="cultureSelector">Function which returns region for language</param>
        /// <returns>Default region for language</returns>
        public static TRegion SelectDefaultRegion<TRegion>(IEnumerable<TRegion> regions, Func<TRegion, string> cultureSelector)
            where TRegion : class
        {
            TRegion mainRegion = null;
            // Clears cached culture data so that the location and region lookups below reflect the
            // current system settings.
            Thread.CurrentThread.CurrentCulture.ClearCachedData();

            // 1. Current location
            CultureInfo currentCulture = SafeNativeMethods.GetCurrentLocation();
            if (currentCulture != null)
            {
                // The exact culture comes first; for example, a location of "de-AT" matches a
                // region whose name is "de-AT".
                mainRegion = regions.FirstOrDefault(r => String.Equals(cultureSelector(r), currentCulture.Name, StringComparison.OrdinalIgnoreCase));
                if (mainRegion == null)
                {
                    mainRegion = regions.FirstOrDefault(r =>
                    {
                        // Second try on the region name alone: "de-AT" gives "AT", compared
                        // without regard to case.
                        var currentRegion = new RegionInfo(currentCulture.LCID);

                        return String.Equals(cultureSelector(r), currentRegion.Name, StringComparison.OrdinalIgnoreCase);
                    });
                }
            }

            // 2. en-us
            if (mainRegion == null)
            {
                mainRegion = regions.FirstOrDefault(r => string.Equals(cultureSelector(r), "en-us", StringComparison.OrdinalIgnoreCase));
            }

            // 3. en-gb
            if (mainRegion == null)
            {
                mainRegion = regions.FirstOrDefault(r => string.Equals(cultureSelector(r), "en-gb", StringComparison.OrdinalIgnoreCase));
            }

            // 4. en
            if (mainRegion == null)
            {
                mainRegion = regions.FirstOrDefault(r => string.Equals(cultureSelector(r), "en", StringComparison.OrdinalIgnoreCase));
            }
            // Null when neither the location nor any English fallback matches; regions may be
            // enumerated up to four times.
            return mainRegion;
        }

        /// <summary>
        /// The bool passed to compareFunction is true in steps 2 and 5 and false elsewhere; its
        /// effect is defined by the caller's function. Because the list must be non-empty, the
        /// result is never null.
        /// </summary>
        public static T GetDefaultLanguage<T>(IList<T> languages, Func<T, CultureInfo, bool, bool> compareFunction)
            where T : class
        {
            if (languages == null) throw new ArgumentNullException("languages");
            if (languages.Count == 0) throw new ArgumentException("Language list cannot be empty");

            // Default language selection
            CultureInfo infoUI = Thread.CurrentThread.CurrentUICulture;
            CultureInfo defaultInfo = new CultureInfo("en-gb");

            // 1. Current culture
            var mainLanguage = languages.FirstOrDefault(l => compareFunction(l, infoUI, false));

            // For a specific culture such as "en-IE", the parent is the neutral "en", so any
            // language matching "en" is taken.
            if (mainLanguage == null && !infoUI.IsNeutralCulture)
            {
                /* no exact country match
                 * find the language from the first available language in a similar country
                 * with the same master language
                 * i.e. no UK, pick Ireland
                 */
                mainLanguage = languages.FirstOrDefault(l => compareFunction(l, infoUI.Parent, false));
            }

            // 2 same region, different master language
            if (mainLanguage == null && !infoUI.IsNeutralCulture)
            {
                mainLanguage = languages.FirstOrDefault(l => compareFunction(l, infoUI.Parent, true));
            }

            // 3. en-gb for UK
            if (mainLanguage == null)
            {
                mainLanguage = languages.FirstOrDefault(l => compareFunction(l, defaultInfo, false));
            }

            // en-gb is a specific culture, so this check always passes. Its parent "en" is tried
            // with the flag false before step 5 tries "en" with true.
            if (mainLanguage == null && !defaultInfo.IsNeutralCulture)
            {
                // 4. parent language of en-gb
                mainLanguage = languages.FirstOrDefault(l => compareFunction(l, defaultInfo.Parent, false));
            }

            // 5. en
            if (mainLanguage == null)
            {
                CultureInfo englishCulture = new CultureInfo("en");
                mainLanguage = languages.FirstOrDefault(l => compareFunction(l, englishCulture, true));
            }

            return mainLanguage ?? (languages.Count > 0 ? languages[0] : null);
        }
    }
}
