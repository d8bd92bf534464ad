using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using Cynevex.Framework.Entities.Attributes;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Defines a base class for an entity.
    /// </summary>
    [DataContract]
    public class EntityBase
    {
        /// <summary>
        /// Gets or sets the state of the entity.
        /// </summary>
        [EntityPropertyInputMapping(true), DataMember]
        [EntityPropertyOutputMapping(true)]
        public EntityState State { 
            get 
            {
                return this._state;
            } 
            set
            {
                // The setter applies none of the transition rules below, so any state can be
                // assigned directly, and the serializer assigns it this way.
                this._state = value;
            }
        }

        /// <summary>
        /// Defines a state of an entity.
        /// </summary>
        private EntityState _state = EntityState.Added;
        
        /// <summary>
        /// Defines whether a state of an object is or isn't being tracked.
        /// </summary>
        private bool _isChangeTrackingEnabled = true;

        /// <summary>
        /// Gets or sets a value that indicates whether a state of an object is or isn't being tracked.
        /// </summary>
        [DataMember]
        protected bool IsChangeTrackingEnabled
        {
            get { return this._isChangeTrackingEnabled; }
            set { this._isChangeTrackingEnabled = value; }
        }

        /// <summary>
        /// Accepts changes made to an entity.
        /// </summary>
        public void AcceptChanges()
        {
            // Deleted and Detached are left as they are; only Added and Modified become Unchanged.
            if ((this.State == EntityState.Added) || (this.State == EntityState.Modified))
            {
                this._state = EntityState.Unchanged;
            }
        }

        /// <summary>
        /// Marks the state of the entity as added.
        /// </summary>
        public void MarkAsAdded()
        {
            // Unchanged, Modified and Added become Added; Deleted and Detached are left as they
            // are.
            if ((this.State != EntityState.Detached) && (this.State != EntityState.Deleted))
            {
                this._state = EntityState.Added;
            }
        }

        /// <summary>
        /// Marks the state of the entity as modified.
        /// </summary>
        public void MarkAsModified()
        {
            // Only Unchanged moves to Modified. Added stays Added, and Deleted and Detached are
            // left as they are.
            if (this.State == EntityState.Unchanged)
            {
                this._state = EntityState.Modified;
            }
        }

        /// <summary>
        /// Marks the state of the entity as deleted.
        /// </summary>
        public void MarkAsDeleted()
        {
            // An Added entity goes to Detached instead of Deleted. Every other state, Detached
            // included, becomes Deleted.
            if (this.State != EntityState.Added)
            {
                this._state = EntityState.Deleted;
            }
            else
            {
                this._state = EntityState.Detached;
            }
        }

        /// <summary>
        /// Marks the state of the entity as modified if the state of the object is being tracked.
        /// </summary>
        /// <param name="propertyName">A name of the property that triggered the state change.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "propertyName", Justification = "Remove this ASAP")]
        protected void MarkAsModified(string propertyName)
        {
            if (this.IsChangeTrackingEnabled)
            {
                this.MarkAsModified();
            }
        }

        /// <summary>
        /// Tracking is off while members are written, so MarkAsModified(string) changes nothing
        /// during serialization. Because the flag is itself a data member, the value written is
        /// false.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            IsChangeTrackingEnabled = false;
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            IsChangeTrackingEnabled = true;
        }

        /// <summary>
        /// OnSerializing writes this flag out as false, and DataContractSerializer does not run
        /// field initializers, so it is reset here. Without this, a deserialized entity would never
        /// become Modified.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            IsChangeTrackingEnabled = true;
        }
    }
}
