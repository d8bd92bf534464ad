/*
 * Wraps one IProperty for display: name, address, description, usage text, writability and the
 * value as a string. Only PropertyValue has a setter, and it raises NotifyDataChanged when the
 * text differs; the other values are read-only to callers. The item listens to the property's
 * PropertyChanged and re-reads everything on each event. SetPropertyValue pushes text back into
 * the property when it implements IWrite, and Dispose removes the handler.
 */
using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Interface;
using System.ComponentModel;

namespace Dorrevia.MiniScada.WinUI.Common.Models
{
    /// <summary>
    /// A view model for the valve properties.
    /// </summary>
    public class ValvePropertiesModelItem : DeviceModelBase, System.IDisposable
    {
        // Property.
        private IProperty _property = null;
        private string _propertyName = null;
        private string _propertyAddress = null;
        private string _propertyDescription = null;
        private string _propertyDescriptionOfUsage = null;
        private string _propertyValue = null;
        private bool _isWritable = false;

        // To detect redundant calls.
        private bool _disposed = false;

        /// <summary>
        /// Subscribes first and then copies the initial values, inside one BeginUpdate/EndUpdate
        /// bracket.
        /// </summary>
        public ValvePropertiesModelItem(IProperty property)
        {
            BeginUpdate();
            SetProperty(property);
            ReadFromInternal(property);
            EndUpdate();
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public string PropertyAddress
        {
            get { return _propertyAddress; }
        }

        public string PropertyDescription
        {
            get { return _propertyDescription; }
        }

        public string PropertyDescriptionOfUsage
        {
            get { return _propertyDescriptionOfUsage; }
        }

        public string PropertyValue
        {
            get
            {
                return _propertyValue;
            }
            set
            {
                if (_propertyValue != value)
                {
                    _propertyValue = value;
                    NotifyDataChanged();
                }
            }
        }

        public bool IsWritable
        {
            get { return _isWritable; }   
        }

        /// <summary>
        /// A null property leaves all values unchanged. Every value except PropertyValue is
        /// assigned straight to its field, so a change to name, address or description raises no
        /// NotifyDataChanged of its own; only a differing value string does.
        /// </summary>
        private void ReadFromInternal(IProperty property)
        {
            if (property != null)
            {
                _propertyName = property.Name;
                _propertyDescription = property.Description;
                _propertyAddress = property.AddressToString();
                _propertyDescriptionOfUsage = property.DescriptionOfUsage;
                _isWritable = _property.IsWritable;
                // The displayed text is whatever the property's ToString produces.
                PropertyValue = property.ToString();
            }
        }

        private void SetProperty(IProperty property)
        {
            _property = property;
            _property.PropertyChanged += Property_PropertyChanged;
        }

        /// <summary>
        /// Acts only when the text differs from the current value and the property implements
        /// IWrite; otherwise the call is a silent no-op. The field is set directly and not through
        /// the setter, so no NotifyDataChanged comes from here.
        /// </summary>
        public void SetPropertyValue(string value)
        {
            if (_propertyValue != value)
            {
                if (_property is IWrite)
                {
                    IWrite write = _property as IWrite;
                    _propertyValue = value;
                    // If the property then raises PropertyChanged, the handler re-reads it and
                    // PropertyValue takes the property's own ToString form of the written value.
                    write.FromString(value);
                }
            }
        }

        private void Property_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IProperty property = sender as IProperty;
            // Senders that are not an IProperty are ignored without logging.
            if (property != null)
            {
                BeginUpdate();
                ReadFromInternal(property);
                EndUpdate();
            }
        }

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls no-ops. When disposing, the handler is detached before
            // the reference is cleared.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    if(_property != null)
                    {
                        _property.PropertyChanged -= Property_PropertyChanged;
                        _property = null;
                    }
                }

                // Note disposing has been done.
                _disposed = true;

            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
