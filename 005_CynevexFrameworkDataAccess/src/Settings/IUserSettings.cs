using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Entities.Settings;
using System;
using System.Data;

namespace Cynevex.Framework.DataAccess.Settings
{
    /// <summary>
    /// Contract for a gateway class for the user settings table.
    /// </summary>
    public interface IUserSettings : IDataAccessObject
    {
        /// <summary>
        /// Returns the user-settings for a specific user.
        /// </summary>
        int GetUserSettings(DSUserSettings.GO_UserSettingsDataTable data, Guid userId, IDbTransaction transaction);

        /// <summary>
        /// Modifies the settings for the users specified within the data table.
        /// </summary>
        /// <returns></returns>
        int UpdateUserSettings(DSUserSettings.GO_UserSettingsDataTable data, IDbTransaction transaction);
    }
}
