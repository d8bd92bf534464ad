using System;
using System.Data;
using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Entities.Server;

namespace Cynevex.Framework.DataAccess.Server
{
    /// <summary>
    /// Every member takes the caller's transaction so sign-in, permission loading and session
    /// logging can share one unit of work.
    /// </summary>
    public interface ISession : IDataAccessObject
    {
        /// <summary>
        /// Registers an anonymous user to the web site.
        /// </summary>
        int AnonymousLogOn(DSSession.GO_UserDataTable dataTable, IDbTransaction transaction);

        /// <summary>
        /// Performs the process of a case insensitive log on for the specified user.
        /// </summary>
        int CaseInsensitiveLogOn(string userName, string password, DSSession.GO_UserDataTable dataTable, IDbTransaction transaction);

        /// <summary>
        /// Performs the process of log on for the specified user.
        /// </summary>
        int LogOn(string userName, string password, DSSession.GO_UserDataTable dataTable, IDbTransaction transaction);

        /// <summary>
        /// Returns all security objects
        /// </summary>
        int SelectAllSecurityObjects(DSSession.SecurityObjectPermissionDataTable output, IDbTransaction transaction);

        /// <summary>
        /// Selects the security object permission.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="userId">The user id.</param>
        /// <param name="output">The output.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int SelectSecurityObjectPermission(Guid applicationId, Guid userId, DSSession.SecurityObjectPermissionDataTable output, IDbTransaction transaction);

        /// <summary>
        /// Gets the all functionalities.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="output">The output.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int SelectAllFunctionalities(Guid applicationId, DSSession.FunctionalityPermissionDataTable output, IDbTransaction transaction);

        /// <summary>
        /// Selects the functionalities.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="applicationId">The application id.</param>
        /// <param name="output">The output.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int SelectFunctionalities(Guid userId, Guid applicationId, DSSession.FunctionalityPermissionDataTable output, IDbTransaction transaction);

        /// <summary>
        /// Gets the session log.
        /// </summary>
        /// <param name="sessionLogId"></param>
        /// <param name="output">The output.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int SelectSessionLog(Guid sessionLogId, DSSession.GO_SessionLogDataTable output, IDbTransaction transaction);

        /// <summary>
        /// Updates the session log.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int UpdateSessionLog(DSSession.GO_SessionLogDataTable input, IDbTransaction transaction);

        /// <summary>
        /// Kills the user sessions.
        /// </summary>
        /// <param name="idUser">The user.id</param>
        /// <param name="idApplication">The application.id</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int KillUserSessions(Guid idUser, Guid idApplication, IDbTransaction transaction);

        /// <summary>
        /// Gets the application id for the specified name.
        /// </summary>
        Guid GetApplicationId(String applicationName, IDbTransaction transaction);
    }
}
