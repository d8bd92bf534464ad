using System;
using System.Data;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core.Helpers
{
    /// <summary>
    /// Helper class representing the entry in the system type map. Contains entries for .NET system type, ADO type, SQL Server type and
    /// Query Builder framwork value type.
    /// </summary>
    public sealed class TypeMapEntry
    {
        #region Member variables

        /// <summary>
        /// Member variable to store the Query Builder value type.
        /// </summary>
        private readonly FieldValueType _valueType;

        /// <summary>
        /// Member variable to store the ADO.NET database type.
        /// </summary>
        private readonly DbType _databaseType;

        /// <summary>
        /// Member variable to store the .NET ClR type.
        /// </summary>
        private readonly Type _clrType;

        /// <summary>
        /// Member variable to store the SQL Server database type.
        /// </summary>
        private readonly SqlDbType _sqlServerDatabaseType;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the QueryBuilder framework value type.
        /// </summary>
        /// <value>The type of the value.</value>
        public FieldValueType ValueType
        {
            get
            {
                // Every field is readonly, so an entry cannot change after construction and can be
                // shared between maps and threads.
                return _valueType;
            }
        }

        /// <summary>
        /// Gets the ADO.NET database type.
        /// </summary>
        /// <value>The type of the database.</value>
        public DbType DatabaseType
        {
            get
            {
                return _databaseType;
            }
        }

        /// <summary>
        /// Gets the .NET ClrType.
        /// </summary>
        /// <value>The CLR type.</value>
        public Type ClrType
        {
            get
            {
                return _clrType;
            }
        }

        /// <summary>
        /// Gets the SQL Server database type.
        /// </summary>
        /// <value>The type of the SQL server database.</value>
        public SqlDbType SqlServerDatabaseType
        {
            get
            {
                return _sqlServerDatabaseType;
            }
        }

        #endregion

        #region Constructor/Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeMapEntry"/> class.
        /// </summary>
        /// <param name="type">The QueryBuilder framework value type.</param>
        /// <param name="dbType">The ADO.NET DB type.</param>
        /// <param name="clrType">The .NET CLR type.</param>
        /// <param name="sqlServerDbType">The SQL Server DB type.</param>
        public TypeMapEntry(FieldValueType type, DbType dbType, Type clrType, SqlDbType sqlServerDbType)
        {
            // The constructor stores all four values as given and checks none of them, so a null
            // CLR type is kept. Callers must pass a consistent set, because nothing here
            // cross-checks the value type against the ADO.NET or SQL Server types.
            _valueType = type;
            _databaseType = dbType;
            _clrType = clrType;
            _sqlServerDatabaseType = sqlServerDbType;
        }

        #endregion

    }
}
