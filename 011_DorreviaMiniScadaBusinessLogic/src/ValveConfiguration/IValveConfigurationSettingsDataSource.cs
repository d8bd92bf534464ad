using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.BusinessLogic.ValveConfiguration
{
    /// <summary>
    /// Storage contract for named valve configuration setups and controller configuration files.
    /// </summary>
    public interface IValveConfigurationSettingsDataSource
    {
        IList<ValveConfigurationSettings> GetSettings(string settingsName);
        /// <summary>
        /// The list is stored under settingsName; the result reports whether saving succeeded.
        /// </summary>
        bool SaveSettings(IList<ValveConfigurationSettings> settings, string settingsName);
        
        /// <summary>
        /// Kept as a method so each call reads the current list of saved setup names.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        IList<string> GetSavedSettings();

        /// <summary>
        /// Load the specified Novo Cons configuration file.
        /// </summary>
        /// <param name="fileName">Configuration file name.</param>
        /// <param name="assignKey">provide delegate for key generation for each row read from csv file</param>
        /// <returns>Configuration file that was loaded.</returns>
        INovoConConfigurationFile LoadNovoConsConfiguration(string fileName, AssignKey assignKey);

        /// <summary>
        /// Save the configuration file to the file with the specified name.
        /// </summary>
        /// <param name="fileName">File name to save the file to.</param>
        /// <param name="configurationFile">Configuration file to save.</param>
        /// <returns>Number of items exported.</returns>
        int SaveNovoConsConfiguration(string fileName, INovoConConfigurationFile configurationFile);
    }
}
