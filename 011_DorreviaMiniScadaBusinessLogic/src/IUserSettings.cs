using System.Threading.Tasks;
using Cynevex.Framework.Core.Interfaces;
using Dorrevia.MiniScada.Entities.Settings;

namespace Dorrevia.MiniScada.BusinessLogic
{
    /// <summary>
    /// Business logic contract for the program's user settings (window, ribbon and application
    /// options), kept in one settings file per user.
    /// </summary>
    public interface IUserSettings : IBusinessLogicObject
    {
        /// <summary>
        /// Loads the stored settings; a missing or empty file gives defaults flagged as a new file.
        /// </summary>
        Task<UserSettingsEntity> GetUserSettingsAsync();

        /// <summary>
        /// Stores the window, ribbon and application options of the given settings.
        /// </summary>
        void SaveUserSettings(UserSettingsEntity userSettings);
    }
}
