using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

using Cynevex.Framework.Core.Utilities;

namespace Cynevex.Framework.DataAccess.Entity
{
    /// <summary>
    /// Provides the base class from which the classes are derived that represent
    /// a data access object.
    /// </summary>
    public abstract class DataAccessObjectSql : DataAccessObject
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccessObjectSql"/> class.
        /// </summary>
        protected DataAccessObjectSql(string connectionString)
            : base(connectionString)
        {
        }

        #endregion
        #region Methods
        /// <summary>
        /// Creates a database.
        /// </summary>
        /// <returns>The <see cref="Database"/> object.</returns>
        protected override Database CreateDatabaseInstance()
        {
            // Each call builds a new SqlDatabase from the stored connection string, so derived
            // classes get SQL Server behaviour without holding a shared instance here.
            return new SqlDatabase(ConnectionString);
        }


        /// <summary>
        /// Creates a parameter mapper object.
        /// </summary>
        /// <returns>The <see cref="DefaultParameterMapper"/> object.</returns>
        protected override DefaultParameterMapper CreateDefaultParameterMapperInstance()
        {
            // The SQL mapper is what turns Guid and string lists into table-valued parameters; a
            // generic mapper would not set the Structured type.
            return new DefaultParameterMapperSql();
        }

        /// <summary>
        /// Creates a command object that represents a specified stored procedure.
        /// </summary>
        /// <param name="storedProcedure">The name or source code for the stored procedure.</param>
        /// <returns>The <see cref="DbCommand"/> object for the stored procedure.</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "It's a stored procedure.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Can't dispose returning object.")]
        protected override DbCommand CreateStoredProcedureCommandInstance(string storedProcedure)
        {
            // CommandType.StoredProcedure makes the text a procedure name, and the caller owns and
            // must dispose the returned command.
            return new SqlCommand(storedProcedure) { CommandType = CommandType.StoredProcedure };
        }
        #endregion
    }
}
