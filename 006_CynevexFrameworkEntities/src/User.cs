/*
 * Holds a read-only user record whose values are set once by the constructor, with three
 * permission properties derived from bits of one flags integer. Equality and hashing use only the
 * Guid, so instances sharing an id compare equal whatever their other values.
 */
using System;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Immutable entity identifying a user account.
    /// </summary>
    [Serializable]
    public class User
    {
        // All flags
        private int userFlags = 0;
        private Guid userId = Guid.Empty;

        // strings should never be null, so reassure this
        private string userFirstName = string.Empty;
        private string userLastName = string.Empty;
        private string userUserName = string.Empty;
        private string userEmail = string.Empty;
        private string userDescription = string.Empty;

        public User(Guid idUser, string firstName, string lastName, string userName, string email, string description, int flags)
        {
            userId = idUser;
            userFirstName = firstName;
            userLastName = lastName;
            userUserName = userName;
            userEmail = email;
            userDescription = description;
            userFlags = flags;
        }

        public Guid UserId { get { return userId; } }
        public string FirstName { get { return userFirstName; } }
        public string LastName { get { return userLastName; } }
        public string UserName { get { return userUserName; } }
        public string Email { get { return userEmail; } }
        /// <summary>
        /// Bit 0x02 set blocks editing, and so does anonymity: flags 0x10 gives false even with
        /// 0x02 clear.
        /// </summary>
        public bool Editable { get { return (userFlags & 0x02) != 0x02 && !Anonymous; } }
        public string Description { get { return userDescription; } }
        /// <summary>
        /// Is a user an application administrator. 
        /// An anonymous user cannot be an application administrator.
        /// </summary>
        public bool AppAdmin { get { return (userFlags & 0x01) == 0x01 && !Anonymous; } }
        /// <summary>
        /// Bit 0x10 overrides the other flags: flags 0x11 yields Anonymous true and AppAdmin false.
        /// </summary>
        public bool Anonymous { get { return (userFlags & 0x10) == 0x10; } }

        public override bool Equals(object obj)
        {
            User entity = obj as User;
            // The as cast makes null or non-User arguments return false instead of throwing.
            return (entity != null && userId.Equals(entity.userId));
        }

        public override int GetHashCode()
        {
            return userId.GetHashCode();
        }
    }
}
