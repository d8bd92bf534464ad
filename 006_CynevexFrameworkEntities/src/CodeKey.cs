using System;

namespace Cynevex.Framework.Entities
{
    /// <summary>
    /// Represents column's substitute value.
    /// </summary>
    [Serializable]
    public class CodeKey
    {
        public CodeKey(string keyName1, string keyName2, string keyType)
        {
            _keyName1 = keyName1;
            _keyName2 = keyName2;
            // Type.GetType returns null for a name it cannot resolve, so KeyType may be null. This
            // overload leaves RelationType at its "relation" default.
            _keyType = Type.GetType(keyType);
        }
        public CodeKey(string keyName1, string keyName2, string keyType, string relationType)
        {
            _keyName1 = keyName1;
            _keyName2 = keyName2;
            _keyType = Type.GetType(keyType);
            // A null argument here replaces the "relation" default with null.
            _relationType = relationType;
        }

        /// <summary>
        /// Gets a column name.
        /// </summary>
        public string KeyName1
        {
            get { return _keyName1; }
        }

        /// <summary>
        /// Gets a substitution table name.
        /// </summary>
        public string KeyName2
        {
            get { return _keyName2; }
        }

        /// <summary>
        /// Gets a substitution table column's data type.
        /// </summary>
        public Type KeyType
        {
            get { return _keyType; }
        }
        string _keyName1;
        string _keyName2;
        Type _keyType;

        /// <summary>
        /// Gets a substitution type.
        /// </summary>
        public string RelationType
        {
            get { return _relationType; }
        }
        string _relationType = "relation";
    }
}
