using System;
using System.Linq;

namespace Cynevex.Framework.DataAccess.Entity
{
    /// <summary>
    /// These parameters provide auditing information for an operation.
    /// </summary>
    public sealed class DataAuditParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataAuditParameters"/> with the properties set.
        /// </summary>
        /// <param name="sessionUserId">The session user ID.</param>
        /// <param name="activityLogId">The activity log ID.</param>
        public DataAuditParameters(Guid sessionUserId, Guid? activityLogId)
        {
            // Any Guid is accepted here, including an empty one; nothing in this class checks that
            // a user is set.
            SessionUserId = sessionUserId;
            // Null means the operation did not start from a screen, and it reaches the procedure
            // as a database null.
            ActivityLogId = activityLogId;
        }

        /// <summary>
        /// Ties the operation to the user that has logged in.
        /// </summary>
        /// <value>
        /// The session user ID.
        /// </value>
        public Guid SessionUserId { get; private set; }

        /// <summary>
        /// If the event originates from a form, and there is an activity log to keep track of screen usage, this is the ID of the associated
        /// activity log record.  This will be <see langword="null" /> if the event did not originate from a screen.
        /// </summary>
        /// <value>
        /// The activity log ID.  This can be null.
        /// </value>
        public Guid? ActivityLogId { get; private set; }
    }
}
