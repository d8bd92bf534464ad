using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Cynevex.Framework.DataAccess
{
    /// <summary>
    /// Extension methods for Database class
    /// </summary>
    public static class DatabaseExtension
    {
        /// <summary>
        /// Executes a SQL string to update the database
        /// </summary>
        /// <param name="database">Database that should be executed</param>
        /// <param name="sql">SQL string statement to execute</param>
        /// <param name="parameterMapper">Mapper to build parameters</param>
        /// <param name="parameterValues">Parameter values to be used</param>
        /// <returns>The number of rows affected</returns>
        /// <exception cref="ArgumentNullException">Thrown when database is null</exception>
        /// <remarks>
        /// This method is simply using the transaction method with a null transaction
        /// </remarks>
        public static int ExecuteSqlNonQuery(this Database database, string sql, IParameterMapper parameterMapper, params object[] parameterValues)
        {
            // A null transaction leaves the command outside any transaction, and the library then
            // opens and closes its own connection.
            return ExecuteSqlNonQuery(database, sql, null, parameterMapper, parameterValues);
        }

        /// <summary>
        /// Executes a SQL string to update the database
        /// </summary>
        /// <param name="database">Database that should be executed</param>
        /// <param name="sql">SQL string statement to execute</param>
        /// <param name="transaction">Transaction the command should be part of</param>
        /// <param name="parameterMapper">Mapper to build parameters</param>
        /// <param name="parameterValues">Parameter values to be used</param>
        /// <returns>The number of rows affected</returns>
        /// <exception cref="ArgumentNullException">Thrown when database is null</exception>
        public static int ExecuteSqlNonQuery(this Database database, string sql, DbTransaction transaction, IParameterMapper parameterMapper, params object[] parameterValues)
        {
            if (database == null)
            {
                throw new System.ArgumentNullException("database");
            }

            // The using block disposes the command even when parameter mapping or execution
            // throws.
            using (var cmd = database.GetSqlStringCommand(sql))
            {
                // The transaction is set before execution so that the library runs the command on
                // the transaction's connection instead of opening a new one.
                cmd.Transaction = transaction;

                // A null mapper is allowed and sends the statement with no parameters; in that
                // case any values passed in are ignored.
                if (parameterMapper != null)
                {
                    parameterMapper.AssignParameters(cmd, parameterValues);
                }

                // The return value is the driver's affected-row count, which can be -1 when SET
                // NOCOUNT ON is in effect.
                return transaction != null ? database.ExecuteNonQuery(cmd, transaction) : database.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Executes a stored procedure to update the database
        /// </summary>
        /// <param name="database">Database that should be executed</param>
        /// <param name="storedProcedure">Name of the stored procedure to execute</param>
        /// <param name="parameterMapper">Mapper to build parameters</param>
        /// <param name="parameterValues">Parameter values to be used</param>
        /// <returns>The number of rows affected</returns>
        /// <exception cref="ArgumentNullException">Thrown when database is null</exception>
        /// <remarks>
        /// This method is simply using the transaction method with a null transaction
        /// </remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc", Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        public static int ExecuteSprocNonQuery(this Database database, string storedProcedure, IParameterMapper parameterMapper, params object[] parameterValues)
        {
            // As with the SQL overload, this uses a null transaction, so the procedure runs on its
            // own connection.
            return ExecuteSprocNonQuery(database, storedProcedure, null, parameterMapper, parameterValues);
        }

        /// <summary>
        /// Executes a stored procedure to update the database
        /// </summary>
        /// <param name="database">Database that should be executed</param>
        /// <param name="storedProcedure">Name of the stored procedure to execute</param>
        /// <param name="transaction">Transaction the command should be part of</param>
        /// <param name="parameterMapper">Mapper to build parameters</param>
        /// <param name="parameterValues">Parameter values to be used</param>
        /// <returns>The number of rows affected</returns>
        /// <exception cref="ArgumentNullException">Thrown when database is null</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sproc", Justification = "The naming Sproc is used so it uses the same naming as it is used in Enterprise Library")]
        public static int ExecuteSprocNonQuery(this Database database, string storedProcedure, DbTransaction transaction, IParameterMapper parameterMapper, params object[] parameterValues)
        {
            if (database == null)
            {
                throw new System.ArgumentNullException("database");
            }

            // The procedure is run as CommandType.StoredProcedure, so parameter names must match
            // the procedure's declared parameters, including the @ prefix.
            using (var cmd = database.GetStoredProcCommand(storedProcedure))
            {
                // The transaction has to be set before the call so the procedure runs on the
                // transaction's connection.
                cmd.Transaction = transaction;

                // Parameters are not derived from the procedure here; without a mapper, the
                // procedure is called with no arguments at all.
                if (parameterMapper != null)
                {
                    parameterMapper.AssignParameters(cmd, parameterValues);
                }

                return transaction != null ? database.ExecuteNonQuery(cmd, transaction) : database.ExecuteNonQuery(cmd);
            }
        }
    }
}
