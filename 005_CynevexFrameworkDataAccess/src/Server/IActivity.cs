using Cynevex.Framework.Core.Interfaces;
using Cynevex.Framework.Entities.Server;
using System;
using System.Data;

namespace Cynevex.Framework.DataAccess.Server
{
    /// <summary>
    /// Every member takes the caller's transaction so the lookups and the log update can run inside
    /// the same unit of work.
    /// </summary>
    public interface IActivity : IDataAccessObject
    {
        /// <summary>
        /// Gets the id associated to a security object propertiesc.
        /// </summary>
        /// <param name="securityObjectName">The security object name.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        Guid GetIdSecurityObjectFromName(string securityObjectName, IDbTransaction transaction);

        /// <summary>
        /// Gets the id security object flags from name.
        /// </summary>
        /// <param name="securityObjectName">Name of the security object.</param>
        /// <param name="transaction">The transaction.</param>
        /// <returns></returns>
        int GetIdSecurityObjectFlagsFromName(string securityObjectName, IDbTransaction transaction);

        /// <summary>
        ///  Registers system errors
        /// </summary>
        int UpdateActivityLog(DSActivityLog.GO_ActivityLogDataTable input, IDbTransaction transaction);
    }
}
