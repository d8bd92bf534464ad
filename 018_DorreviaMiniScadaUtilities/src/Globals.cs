/*
 * Application-wide constants and paths: fixed thresholds, virtual port numbers, the version string
 * of this assembly, cached install and application data folders, and a flag read from the Protocol
 * app setting. The static readonly fields are set once, when the class is first used in an
 * application domain.
 */
using System;
using System.Configuration;
using System.Reflection;
using Dorrevia.MiniScada.Utilities.PropertiesXml;
using System.IO;
using Dorrevia.MiniScada.Interface;
using System.Security;

namespace Dorrevia.MiniScada.Utilities
{
    public static class Globals
    {

        #region constants

        public static readonly int StorageSpaceFull = 100;
        public static readonly int StorageSpaceAlmostFull = 90;
        public static readonly int VirtualPortS = 99;
        public static readonly int VirtualPortM = 100;
        public static readonly int VirtualPortL = 101;
        /// <summary>
        /// Taken from the assembly that contains this code, not from the entry assembly.
        /// </summary>
        public static readonly string ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public static readonly bool IsDevelopmentVersion = false;
        public static readonly bool IsAutoUpdateEnabled = true;
        #endregion

        #region instance members

        private static string _programFilesDirectory;
        private static string _applicationDataDirectory;

        #endregion

        #region public members

        /// <summary>
        /// Folder of the entry assembly, cached after the first successful read. When there is no
        /// entry assembly it returns null and tries again on the next call.
        /// </summary>
        public static string ProgramFilesDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(_programFilesDirectory))
                {
                    if (Assembly.GetEntryAssembly() != null)
                    {
                        Assembly entryAssembly = Assembly.GetEntryAssembly();
                        if (entryAssembly != null)
                        {
                            _programFilesDirectory = Path.GetDirectoryName(entryAssembly.Location);
                        }
                    }
                }

                return _programFilesDirectory;
            }
        }

        public static string ApplicationDataDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(_applicationDataDirectory))
                {
                    // The current user's roaming application data folder, resolved on first use
                    // and then cached.
                    _applicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                }
                return _applicationDataDirectory;
            }
        }

        public static bool IsVoidMode
        {
            get
            {
                // The comparison ignores case, so "Void" also matches. A missing Protocol key
                // yields null here, and the call throws.
                return ConfigurationSettings.AppSettings["Protocol"].Equals("void", StringComparison.CurrentCultureIgnoreCase);
            }
        }
        #endregion
    }
}
