/*
 * Describes one queryable column: field name, value type, owning table and its alias, an optional
 * lookup table, and an access flag. All of it is fixed at construction. DefaultSqlGenerator reads
 * these values to decide which column text, alias and parameter type to emit. The public
 * constructors derive the field alias as tableAlias_fieldName and take the access flag from the
 * caller. The protected constructor takes an explicit alias, checks it, and always grants access.
 * Table and lookup aliases are checked against the alphanumeric pattern, because they are placed
 * inside brackets in the SQL text.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cynevex.Framework.QueryBuilder.Core.Helpers;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    public class EntityField
    {
        /// <summary>
        /// Every constructor sets this to a non-empty value.
        /// </summary>
        private readonly string _fieldAlias;
        private readonly string _fieldName;
        private readonly FieldValueType _fieldType;
        private readonly string _tableAlias;
        private readonly string _tableName;
        /// <summary>
        /// Stays null unless the lookup constructor ran, and HasLookupDefined relies on that.
        /// </summary>
        private readonly string _lookupTableAlias;
        private readonly string _lookupTableName;
        /// <summary>
        /// When false, the generator substitutes NULL for the column in select lists and
        /// conditions.
        /// </summary>
        private readonly bool _hasAccess;

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public EntityField(string fieldName, FieldValueType valueType, string tableAlias, string tableName, bool hasAccess = true)
        {
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException("Argument is null or empty", "fieldName");
            }
            if (String.IsNullOrEmpty(tableAlias))
            {
                throw new ArgumentException("Argument is null or empty", "tableAlias");
            }
            if (String.IsNullOrEmpty(tableName))
            {
                throw new ArgumentException("Argument is null or empty", "tableName");
            }

            QueryBuilderHelper.ValidateAlias(tableAlias);

            // For example, fieldName "Price" and tableAlias "t1" give "t1_Price". It is not run
            // through ValidateAlias, whose pattern has no underscore.
            _fieldAlias = tableAlias + "_" + fieldName;
            _fieldName = fieldName;
            _fieldType = valueType;
            _tableAlias = tableAlias;
            _tableName = tableName;
            _hasAccess = hasAccess;
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed",
            Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public EntityField(string fieldName, FieldValueType valueType, string tableAlias, string tableName, string lookupTableAlias, string lookupTableName, bool hasAccess = true)
            : this(fieldName, valueType, tableAlias, tableName, hasAccess)
        {
            if (String.IsNullOrEmpty(lookupTableAlias))
            {
                throw new ArgumentException("Argument is null or empty", "lookupTableAlias");
            }
            if (String.IsNullOrEmpty(lookupTableName))
            {
                throw new ArgumentException("Argument is null or empty", "lookupTableName");
            }

            QueryBuilderHelper.ValidateAlias(lookupTableAlias);

            _lookupTableAlias = lookupTableAlias;
            _lookupTableName = lookupTableName;
        }

        /// <summary>
        /// Used by subclasses that need a fixed alias. Both the alias and the table alias must
        /// match the alphanumeric pattern, and access is always granted.
        /// </summary>
        protected EntityField(string fieldAlias, string fieldName, FieldValueType valueType, string tableAlias, string tableName)
        {
            if (String.IsNullOrEmpty(fieldAlias))
            {
                throw new ArgumentException("Argument is null or empty", "fieldAlias");
            }
            if (String.IsNullOrEmpty(fieldName))
            {
                throw new ArgumentException("Argument is null or empty", "fieldName");
            }
            if (String.IsNullOrEmpty(tableAlias))
            {
                throw new ArgumentException("Argument is null or empty", "tableAlias");
            }
            if (String.IsNullOrEmpty(tableName))
            {
                throw new ArgumentException("Argument is null or empty", "tableName");
            }

            QueryBuilderHelper.ValidateAlias(fieldAlias);
            QueryBuilderHelper.ValidateAlias(tableAlias);

            _fieldAlias = fieldAlias;
            _fieldName = fieldName;
            _fieldType = valueType;
            _tableAlias = tableAlias;
            _tableName = tableName;
            _hasAccess = true;
        }

        public string FieldAlias
        {
            get { return _fieldAlias; }
        }

        public FieldValueType ValueType
        {
            get { return _fieldType; }
        }

        public string LookupTableAlias
        {
            get { return _lookupTableAlias; }
        }

        public string LookupTableName
        {
            get { return _lookupTableName; }
        }

        public string FieldName
        {
            get { return _fieldName; }
        }

        public string TableName
        {
            get { return _tableName; }
        }

        public string TableAlias
        {
            get { return _tableAlias; }
        }

        /// <summary>
        /// True only for fields built with the lookup constructor, because only it assigns a
        /// non-empty lookup alias.
        /// </summary>
        public bool HasLookupDefined
        {
            get { return _lookupTableAlias != null; }
        }

        public bool HasAccess
        {
            get { return _hasAccess; }
        }
    }
}
