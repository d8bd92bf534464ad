namespace Cynevex.Framework.BusinessLogic.Settings
{
    using System.ServiceModel;
    using Cynevex.Framework.Core.Attributes;
    using Cynevex.Framework.Core.Interfaces;
    using Cynevex.Framework.Entities;

    /// <summary>
    /// Service contract for reading and writing application settings.
    /// </summary>
    [ServiceContract]
    public interface IApplicationSettings : IBusinessLogicObject
    {
        /// <summary>
        /// Queries and returns application settings; open to callers without a session.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <returns>Application settings XML.</returns>
        [OperationContract]
        [OverrideSecurity("Application settings logic")]
        string GetApplicationSettings(string applicationName);

        /// <summary>
        /// Updates application settings.
        /// </summary>
        /// <param name="settings">Application settings XML.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="session">Session data.</param>
        [OperationContract]
        void UpdateApplicationSettings(string settings, string applicationName, Session session);
    }
}
