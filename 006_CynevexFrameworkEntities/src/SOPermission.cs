using System;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Represents Security Object permissions.
    /// </summary>
    [Serializable]
    public class SOPermission
    {
        /// <summary>
        /// Creates a new instance of a SOPermission class.
        /// </summary>
        /// <param name="securityObjectId">Security Object ID.</param>
        /// <param name="permission">Security Object permission.</param>
        /// <param name="flags">Permission flags.</param>
        public SOPermission(Guid securityObjectId, int permission, int flags)
        {
            // Values are stored as given, with no range check, and cannot change after
            // construction.
            _securityObjectId = securityObjectId;
            _permission = permission;
            _flags = flags;
        }
        #region Properties

        /// <summary>
        /// Gets an Security Object ID.
        /// </summary>
        public Guid SecurityObjectId
        {
            get { return _securityObjectId; }
        }

        /// <summary>
        /// Gets Security Object permissions.
        /// </summary>
        public int Permission
        {
            get { return _permission; }

        }

        /// <summary>
        /// Gets Security Object flags.
        /// </summary>
        public int Flags
        {
            get { return _flags; }
        }
        #endregion

        /// <summary>
        /// Returns SOPermission hash code.
        /// </summary>
        /// <returns><see cref="Int32"/>This instance's hash code.</returns>
        public override Int32 GetHashCode()
        {
            // The hash uses only the object ID, so permissions on the same object share a hash
            // whatever their Permission and Flags. Equality stays reference equality.
            return _securityObjectId.GetHashCode();
        }

        #region Private properties
        Guid _securityObjectId;
        int _permission;
        int _flags;
        #endregion
    }
}
