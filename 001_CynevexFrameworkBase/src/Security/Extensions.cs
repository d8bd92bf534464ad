using System;
using System.Collections;
using System.Globalization;
using Cynevex.Framework.Core.Enumerations;
using Cynevex.Framework.Core.Utilities;
using Cynevex.Framework.Entities;

namespace Cynevex.Framework.Base.Security
{
    /// <summary>
    ///     Provides access to several extension methods.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        ///     Determines whether the specified <see cref="Schema">object</see> can be accessed from
        ///     the specified <see cref="Session">session</see>.
        /// </summary>
        /// <param name="session">Session to check.</param>
        /// <param name="objectType">Type of object to check.</param>
        /// <param name="objectName"></param>
        /// <returns>
        ///     <b>True</b> if the specified object can be accessed from the specified session; otherwise
        ///     <b>false</b>.
        /// </returns>
        public static bool CanAccess(this Session session, SecurityObjectType objectType, string objectName)
        {
            // Table checks use a cached session ACL; every other object type is treated as a
            // functionality name lookup.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            SessionAcl acl;
            Hashtable functionalities;

            switch (objectType)
            {
                case SecurityObjectType.Table:
                {
                    // Cache keys are the session id followed by a fixed suffix, formatted with the
                    // invariant culture so they do not vary by locale.
                    acl =
                        Caching.GetItem<SessionAcl>(String.Format(CultureInfo.InvariantCulture, "{0}SecurityObjects",
                                                                   session.SessionId.
                                                                           ToString()));
                    // A missing cache entry, for example an expired or never-loaded session,
                    // denies with an exception instead of returning false.
                    if (acl == null)
                    {
                        throw new UnauthorizedAccessException("Session has no security context.");
                    }

                    // An ordinal comparison of the hashes rejects a session whose id matches but
                    // whose hash differs from the one the ACL was cached for.
                    if (String.Compare(acl.SessionHash, session.Hash, StringComparison.Ordinal) != 0)
                    {
                        throw new UnauthorizedAccessException("Session mismatch.");
                    }

                    return acl.CanAccess(objectName);
                }
                default:
                {
                    // The functionality list is checked against the session id only; no hash
                    // comparison is made on this path.
                    functionalities =
                        Caching.GetItem<Hashtable>(String.Format(CultureInfo.InvariantCulture, "{0}Functionalities",
                                                                   session.SessionId.
                                                                           ToString()));
                    if (functionalities == null)
                    {
                        throw new UnauthorizedAccessException("Session has no functionality context.");
                    }

                    // Hashtable.Contains matches keys exactly and case-sensitively under default
                    // equality; a null objectName throws ArgumentNullException.
                    return (functionalities.Contains(objectName));
                }
            }
        }

        /// <summary>
        ///     Determines whether the specified functionality can be accessed from
        ///     the specified <see cref="Session">session</see>.
        /// </summary>
        /// <param name="session">Session to check.</param>
        /// <param name="functionalityName">Name of the functionality to check.</param>
        /// <returns>
        ///     <b>True</b> if the specified object can be accessed from the specified session; otherwise
        ///     <b>false</b>.
        /// </returns>
        public static bool CanAccess(this Session session, string functionalityName)
        {
            return CanAccess(session, SecurityObjectType.Functionality, functionalityName);
        }
    }
}
