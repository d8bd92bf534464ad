namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using System;

    using Dorrevia.MiniScada.WinUI.Common.Services;

    /// <summary>
    /// The user settings as option models, and their saving.
    /// </summary>
    public interface IAppOptionsService : IService
    {
        IBasicWindowSettingsModel WindowSettings { get; }

        IGeneralOptionsModel GeneralOptions { get; }

        RibbonOptionsModel RibbonOptions { get; }

        /// <summary>
        /// The callback gets the error, or null on success.
        /// </summary>
        void SaveUserSettings(Action<Exception> callback);
    }
}
