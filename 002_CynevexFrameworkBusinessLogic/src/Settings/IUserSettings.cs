namespace Cynevex.Framework.BusinessLogic.Settings
{
    using System;
    using System.ServiceModel;
    using Cynevex.Framework.Core.Attributes;
    using Cynevex.Framework.Core.Interfaces;
    using Cynevex.Framework.Entities;

    /// <summary>
    /// Service contract for reading and writing user settings.
    /// </summary>
    [ServiceContract]
    public interface IUserSettings : IBusinessLogicObject
    {
        /// <summary>
        /// Queries and returns user settings; open to callers whose session may not be checked yet.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="session">Session data.</param>
        /// <returns>User settings XML.</returns>
        [OperationContract]
        [OverrideSecurity("Application settings logic")]
        string GetUserSettings(Guid userId, Session session);

        /// <summary>
        /// Updates user settings.
        /// </summary>
        /// <param name="settings">User settings XML.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="session">Session data.</param>
        [OperationContract]
        void UpdateUserSettings(string settings, Guid userId, Session session);
    }
}
