/*
 * Extension methods that look up a translation for a resource key through Manager.Translate. When
 * the lookup fails with one of the caught exceptions, they log it and return the caller's default
 * text.
 */
namespace Cynevex.Framework.Core.Utilities.Resources
{
    using System.Collections.Generic;
    using System.IO;

    using Cynevex.Framework.Core.Utilities.Logging;
    using Cynevex.Framework.Resources;

    public static class Extensions
    {
        #region Public Methods
       
        /// <summary>
        /// Translates the specified resource key.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <param name="defaultTranslation">The default translation.</param>
        public static string Translate(this string resourceKey, string defaultTranslation)
        {
            try
            {
                return Manager.Translate(resourceKey, defaultTranslation);
            }
            catch (FileNotFoundException fex)
            {
                // ToLog writes an Error entry in the General category with event id 500, priority
                // 1, the exception message as title and the call stack. The default is then
                // returned instead of the exception.
                fex.ToLog();
                return defaultTranslation;
            }
            catch (KeyNotFoundException ex)
            {
                ex.ToLog();
                return defaultTranslation;
            }
        }

        /// <summary>
        /// Translates the specified resource key.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <param name="resourceLanguage">The resource language.</param>
        /// <param name="defaultTranslation">The default translation.</param>
        public static string Translate(
                                    this string resourceKey,
                                    string resourceLanguage,
                                    string defaultTranslation)
        {
            try
            {
                // Only FileNotFoundException is caught here, so a KeyNotFoundException, which the
                // other overload handles, propagates to the caller.
                return Manager.Translate(resourceKey, resourceLanguage, defaultTranslation);
            }
            catch (FileNotFoundException ex)
            {
                ex.ToLog();
                return defaultTranslation;
            }
        }

        #endregion Public Methods
    }
}
