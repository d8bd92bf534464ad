using System.Runtime.Serialization;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Defines the entity state when serialized
    /// to a WCF service
    /// </summary>
    [DataContract]
    public enum EntityState
    {
        /// <summary>
        ///Not changed yet
        /// </summary>
        [EnumMember]
        Unchanged = 0,
        /// <summary>
        /// Entity has been added.
        /// </summary>
        [EnumMember]
        Added = 1, 
        /// <summary>
        /// Entity has been modified.
        /// </summary>
        [EnumMember]
        Modified = 2,
        /// <summary>
        /// Entity has been deleted
        /// </summary>
        [EnumMember]
        Deleted = 3, 
        /// <summary>
        /// entity has been detached from the change tracking.
        /// </summary>
        [EnumMember]
        Detached = 4
    }
}
