using System;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Represents Functionality permissions.
    /// </summary>
    [Serializable]
    public class FNPermission
    {
        /// <summary>
        /// Creates a new instance of a FNPermission class.
        /// </summary>
        /// <param name="idFunctionality">Functionality ID.</param>
        /// <param name="permission">Functionality permission.</param>
        public FNPermission(Guid idFunctionality, int permission)
        {
            // Values are stored as given and cannot change after construction.
            _idFunctionality = idFunctionality;
            _permission = permission;
        }

        #region Properties

        /// <summary>
        /// Gets a Functionality ID.
        /// </summary>
        public Guid IdFunctionality
        {
            get { return _idFunctionality; }
        }

        /// <summary>
        /// Gets Functionality permission.
        /// </summary>
        public int Permission
        {
            get { return _permission; }
        }

        #endregion

        /// <summary>
        /// Returns FNPermission hash code.
        /// </summary>
        /// <returns><see cref="Int32"/>This instance's hash code.</returns>
        public override Int32 GetHashCode()
        {
            // The hash uses only the functionality ID, so every permission on one functionality
            // shares a hash. Equality stays reference equality.
            return _idFunctionality.GetHashCode();
        }

        #region Private properties
        int _permission;
        Guid _idFunctionality;
        #endregion
    }
}
