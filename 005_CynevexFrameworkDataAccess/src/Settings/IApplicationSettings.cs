using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Entities.Settings;
using System.Data;

namespace Cynevex.Framework.DataAccess.Settings
{
    /// <summary>
    /// Contract for a gateway class for the application settings table.
    /// </summary>
    public interface IApplicationSettings : IDataAccessObject
    {
        /// <summary>
        /// Returns the application settings
        /// </summary>
        int GetApplicationSettings(DSApplicationSettings.GO_ApplicationSettingsDataTable data, string applicationName, IDbTransaction transaction);

        /// <summary>
        /// Modifies the settings for the applications specified by the data table.
        /// </summary>
        /// <returns></returns>
        int  UpdateApplicationSettings(DSApplicationSettings.GO_ApplicationSettingsDataTable data, IDbTransaction transaction);
    }
}
