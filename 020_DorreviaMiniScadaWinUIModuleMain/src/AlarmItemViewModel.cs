/*
 * Holds the name, active state and grid row and column of one alarm for data binding. Each
 * property setter stores the new value and then calls InvokePropertyChanged with a lambda naming
 * that property.
 */
#region Using Directives

using Dorrevia.Framework.Wpf;

using Dorrevia.MiniScada.WinUI.Common;
#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// View Model for AlarmItem.
    /// </summary>
    public class AlarmItemViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Backing fields are set directly by the constructor, so building an item raises no change
        /// notifications; only later assignments through the properties do.
        /// </summary>
        private string _name;
        private bool _active;
        private int _columnIndex;
        private int _rowIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmItemViewModel"/> class.
        /// </summary>
        /// <param name="name">The alarm name.</param>
        /// <param name="active">Whether the alarm is active.</param>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnIndex">The column index.</param>
        public AlarmItemViewModel(string name,bool active, int rowIndex, int columnIndex)
        {
                        
            _name = name;
            _active = active;
            _rowIndex = rowIndex;
            _columnIndex = columnIndex;            
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // The setter has no equality check, so every assignment calls
                // InvokePropertyChanged, even when the value is unchanged.
                InvokePropertyChanged(() => Name);
            }
        }

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                // The flag is stored before InvokePropertyChanged runs, so anything reading Active
                // during the notification sees the new value.
                _active = value;
                InvokePropertyChanged(() => this.Active);
            }
        }

        public int ColumnIndex
        {
            get
            {
                return _columnIndex;
            }
            set
            {
                // Like the other setters, this stores the value first and only then reports the
                // change.
                _columnIndex = value;
                InvokePropertyChanged(() => this.ColumnIndex);
            }
        }

        public int RowIndex
        {
            get
            {
                return _rowIndex;
            }
            set
            {
                // Setting RowIndex and then ColumnIndex produces two separate notifications, one
                // per property.
                _rowIndex = value;
                InvokePropertyChanged(() => this.RowIndex);
            }
        }
        #endregion
        
    }
}
