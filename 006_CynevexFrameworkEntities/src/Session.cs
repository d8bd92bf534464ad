using System;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Immutable entity identifying a user's logon session in an application.
    /// </summary>
    [Serializable]
    public class Session
    {
        private Guid applicationId;
        private Guid sessionId;
        private DateTime sessionCreated;
        private string sessionHash;
        private User sessionUser;
        private string clientMachineOrIP;
        private string clientAccount;

        public Session(Guid idApplication, Guid idSession, DateTime created, string hash, User user, string clientMachine, string account)
        {
            applicationId = idApplication;
            sessionId = idSession;
            sessionCreated = created;
            sessionHash = hash;
            sessionUser = user;
            clientMachineOrIP = clientMachine;
            clientAccount = account;
        }

        public Guid ApplicationId { get { return applicationId; } }
        public Guid SessionId { get { return sessionId; } }
        /// <summary>
        /// Hash over the session id, permissions, user and creation time; the cached access list
        /// carries the same hash.
        /// </summary>
        public string Hash { get { return sessionHash; } }
        public User User { get { return sessionUser; } }
    }
}
