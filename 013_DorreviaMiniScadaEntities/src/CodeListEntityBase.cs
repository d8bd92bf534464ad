/*
 * Base for code-list entities identified by an integer Id and shown by a display text. A subclass
 * supplies GenerateDisplayName, which DisplayName calls on first read and then caches. Equality
 * uses Id plus runtime type.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using Dorrevia.Framework.Wpf.Extensions;
using System.Linq.Expressions;
namespace Dorrevia.MiniScada.Entities
{
    [DataContract]
    public abstract class CodeListEntityBase : EntityBase, INotifyPropertyChanged
    {
        private string _displayName;

        protected abstract string GenerateDisplayName();
        [DataMember]
        public int Id{ get; set; }

        public string DisplayName
        {
            get
            {
                // If GenerateDisplayName returns null, it runs again on every read. This lazy fill
                // raises no PropertyChanged.
                if (_displayName == null)
                {
                    _displayName = GenerateDisplayName();
                }
                return _displayName;
            }
            protected set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    InvokePropertyChanged(() => DisplayName);
                }
            }
        }

        [DataMember]
        public int SortOrder{ get; set; }

        public override bool Equals(object obj)
        {
            var x = obj as CodeListEntityBase;
            if (x == null)
                return false;
            // Instances of one subclass with Id 5 are equal, but instances of two different
            // subclasses with Id 5 are not.
            return x.Id == Id && x.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            // Hashing Id alone agrees with Equals, since equal objects always share an Id.
            return Id.GetHashCode();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void InvokePropertyChanged<T>(Expression<Func<T>> expression)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, expression.CreateChangeEventArgs());
            }
        }
    }
}
