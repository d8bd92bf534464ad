using System;
using System.Collections.ObjectModel;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Represents column.
    /// </summary>
    [Serializable]
    public class CodeColumn
    {
        #region Private properties
        /// <summary>
        /// Stays null until set, unlike FieldType, which the constructor resolves from its type
        /// name.
        /// </summary>
        Type _originalFieldType;
        Type _fieldType;
        int _order = 0;
        bool _primaryKey;
        Collection<CodeKey> _keys;
        /// <summary>
        /// Held as a plain object. Nothing here converts it to FieldType or checks it against
        /// DefaultValueType.
        /// </summary>
        object _defaultValue;
        string _defaultValueType;
        bool _shadow = false;
        /// <summary>
        /// Starts null, unlike Regex and the substitution strings, which start as empty strings.
        /// </summary>
        string _defaultFilter = null;
        /// <summary>
        /// Int32.MinValue is the default, a value no real input length can take, so an unset limit
        /// can be told apart from 0.
        /// </summary>
        Int32 _maxlength = Int32.MinValue;
        bool _mandatory = false;
        #endregion

        /// <summary>
        /// Creates a new instance of a CodeColumn class.
        /// </summary>
        public CodeColumn (string name, string type)
        {
            _name = name; 
            // Type.GetType(string) returns null rather than throwing when the name cannot be
            // resolved, so FieldType may be null. A type outside mscorlib and this assembly needs
            // an assembly-qualified name. For example, "System.Int32" resolves.
            _fieldType = Type.GetType(type);
        }

        /// <summary>
        /// Adds through the field, not the Keys getter, so _keys must already exist; only a read of
        /// Keys creates it.
        /// </summary>
        private void InsertKey(string keyField1, string keyField2, string keyType)
        {
            _keys.Add(new CodeKey(keyField1, keyField2, keyType));
        }

        #region Public properties

        /// <summary>
        /// Gets or sets field name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// The constructor always overwrites this empty default with its name argument, which may
        /// be null.
        /// </summary>
        string _name = string.Empty;

        /// <summary>
        /// Gets or sets original field name.
        /// </summary>
        public string OriginalFieldName
        {
            get { return _originalFieldName; }
            set { _originalFieldName = value; }
        }
        string _originalFieldName = string.Empty;

        /// <summary>
        /// Gets or sets original field data type.
        /// </summary>
        public Type OriginalFieldType
        {
            get { return _originalFieldType; }
            set { _originalFieldType = value; }
        }

        /// <summary>
        /// Gets or sets a searching regex to be used in the filter line.
        /// </summary>
        public string Regex
        {
            get { return _regex; }
            set { _regex = value; }
        }
        string _regex = string.Empty;

        /// <summary>
        /// Gets or sets data type of a field.
        /// </summary>
        public Type FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; }
        }

        /// <summary>
        /// Read-only access.
        /// </summary>
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }
        /// <summary>
        /// Columns start read-only until this is cleared, while Visible and AllowFiltering start
        /// true and Mandatory and Shadow start false.
        /// </summary>
        bool _readOnly = true;

        /// <summary>
        /// Gets or sets a flag whether this column is visible or not.
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        bool _visible = true;

        /// <summary>
        /// Gets or sets a flag whether this column is allowed in filtering or not.
        /// </summary>
        public bool AllowFiltering
        {
            get { return _allowFiltering; }
            set { _allowFiltering = value; }
        }
        bool _allowFiltering = true;

        /// <summary>
        /// Gets or sets an order in the result.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Gets or sets a flag whether this column is a primary key.
        /// </summary>
        public bool PrimaryKey
        {
            get { return _primaryKey; }
            set { _primaryKey = value; }
        }

        /// <summary>
        /// Gets or sets a substitution table.
        /// </summary>
        public string SubstitutionTable
        {
            get { return _substitutionTable; }
            set { _substitutionTable = value; }
        }
        string _substitutionTable = string.Empty;

        /// <summary>
        /// Gets or sets a substitution field.
        /// </summary>
        public string SubstitutionField
        {
            get { return _substitutionField; }
            set { _substitutionField = value; }
        }
        string _substitutionField = string.Empty;

        /// <summary>
        /// Gets or sets schema in which is the substitution table located.
        /// </summary>
        public string SubstitutionSchemaName
        {
            get { return _substitutionSchemaName; }
            set { _substitutionSchemaName = value; }
        }
        string _substitutionSchemaName = string.Empty;

        /// <summary>
        /// List of substitution columns.
        /// </summary>
        public Collection<CodeKey> Keys
        {
            get
            {
                // Created on first read, so Keys never returns null; a column with no substitution
                // keys serializes a null collection.
                if (_keys == null)
                {
                    _keys = new Collection<CodeKey>();
                }
                return _keys;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets default column value.
        /// </summary>
        public object DefaultValue
        {
            get { return _defaultValue;}
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets default value type.
        /// </summary>
        public string DefaultValueType
        {
            get { return _defaultValueType; }
            set { _defaultValueType = value; }
        }

        /// <summary>
        /// Gets or sets a flag whether to display this column or not.
        /// </summary>
        public bool Shadow
        {
            get { return _shadow; }
            set { _shadow = value; }
        }

        /// <summary>
        /// Gets or sets default filter fo a column.
        /// </summary>
        public string DefaultFilter
        {
            get { return _defaultFilter; }
            set { _defaultFilter = value; }
        }

        /// <summary>
        /// Gets or sets a maximum input length.
        /// </summary>
        public Int32 MaxLength
        {
            get { return _maxlength; }
            set { _maxlength = value; }
        }

        /// <summary>
        /// Gets or sets a flag whether this is a mandatory field.
        /// </summary>
        public bool Mandatory
        {
            get { return _mandatory; }
            set { _mandatory = value; }
        }
    }
}
