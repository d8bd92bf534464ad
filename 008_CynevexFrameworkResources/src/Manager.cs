/*
 * Serves translated strings through one shared, lazily created ResourceManager that is built from
 * Resources.xml in the application's base directory. Callers may set a language, then call
 * Translate with a key and a fallback string. A null table, a missing key or an earlier load
 * failure yields that fallback. All state is static, and the setter and both Translate overloads
 * serialise through one lock object.
 */
#define CODE_ANALYSIS

namespace Cynevex.Framework.Resources
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    #endregion

    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Renaming would cause unneeded confusion.")]
    public sealed class Manager
    {
        #region Private Constants

        private const string DefaultResourceFileName = "Resources.xml";

        #endregion

        #region Private Variables

        /// <summary>
        /// Set when building the manager throws and never cleared in this class; from then on both
        /// Translate overloads return the caller's fallback without touching the manager.
        /// </summary>
        private static bool _faulted;
        private static ResourceManager _manager;

        #endregion

        #region Private Properties

        private static ResourceManager ManagerInstance
        {
            get
            {
                if (_manager == null)
                {
                    try
                    {
                        // The path is built from the application's base directory, so the file is
                        // looked for beside the application rather than in the current working
                        // directory.
                        _manager = new ResourceManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DefaultResourceFileName));
                    }
                    catch
                    {
                        // The failing call still sees the exception because of the rethrow, and
                        // only later Translate calls fall back. ResourceLanguage and
                        // SetResourceLanguage do not check the flag, so they retry construction.
                        _faulted = true;

                        throw;
                    }
                }

                return _manager;
            }
        }

        #endregion

        #region Construction

        private Manager()
        {
        }

        #endregion

        #region Public Static Properties

        public static string ResourceLanguage
        {
            get { return ManagerInstance.Language; }
        }

        #endregion

        #region Public Static Methods

        public static void SetResourceLanguage(string language)
        {
            lock (_lockObject)
            {
                ManagerInstance.Language = language;
            }
        }

        public static string Translate(string resourceKey, string defaultTranslation)
        {
            lock (_lockObject)
            {
                if (_faulted)
                {
                    return defaultTranslation;
                }

                // A missing key or language returns the supplied fallback rather than throwing.
                IDictionary<string, string> translations = ManagerInstance.Translations;

                // For a key absent from the table, the fallback is returned unchanged rather than
                // throwing.
                return translations != null && translations.ContainsKey(resourceKey) ? translations[resourceKey] : defaultTranslation;
            }
        }

        public static string Translate(string resourceKey, string resourceLanguage, string defaultTranslation)
        {
            lock (_lockObject)
            {
                if (_faulted)
                {
                    return defaultTranslation;
                }

                // Looks up the table for an explicit language through the indexer, without
                // assigning the Language property.
                IDictionary<string, string> translations = ManagerInstance[resourceLanguage];

                return translations != null && translations.ContainsKey(resourceKey) ? translations[resourceKey] : defaultTranslation;
            }
        }

        #endregion

        #region Private Static Variables

        /// <summary>
        /// One monitor shared by the setter and both Translate overloads.
        /// </summary>
        private static object _lockObject = new object();

        #endregion
    }
}
