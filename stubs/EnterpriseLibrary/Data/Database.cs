// Stand-in for Enterprise Library's Data Access block (not served by any registry here): a database
// over an ADO.NET provider factory that builds commands, runs them on their transaction's
// connection or on a connection of its own, and reads result sets through mappers. Only the
// members that MiniScada calls.
namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    /// <summary>
    /// A database reached through an ADO.NET provider.
    /// </summary>
    public abstract class Database
    {
        private readonly string _connectionString;
        private readonly DbProviderFactory _dbProviderFactory;

        protected Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            if (dbProviderFactory == null)
            {
                throw new ArgumentNullException("dbProviderFactory");
            }

            _connectionString = connectionString;
            _dbProviderFactory = dbProviderFactory;
        }

        /// <summary>
        /// A new, closed connection to the database.
        /// </summary>
        private DbConnection CreateConnection()
        {
            var connection = _dbProviderFactory.CreateConnection();
            connection.ConnectionString = _connectionString;
            return connection;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            return CreateCommand(CommandType.Text, query);
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            return CreateCommand(CommandType.StoredProcedure, storedProcedureName);
        }

        /// <summary>
        /// Runs the command; returns the number of rows affected.
        /// </summary>
        public int ExecuteNonQuery(DbCommand command)
        {
            return Run(command, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// Runs the command within <paramref name="transaction"/>; returns the number of rows affected.
        /// </summary>
        public int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            command.Transaction = transaction;
            return ExecuteNonQuery(command);
        }

        /// <summary>
        /// Runs the command; returns the first column of the first row, null when there is no row.
        /// </summary>
        public object ExecuteScalar(DbCommand command)
        {
            return Run(command, cmd => cmd.ExecuteScalar());
        }

        public DataAccessor<TResult> CreateSqlStringAccessor<TResult>(string sqlString, IParameterMapper parameterMapper, IRowMapper<TResult> rowMapper)
        {
            return CreateSqlStringAccessor(sqlString, parameterMapper, new RowsResultSetMapper<TResult>(rowMapper));
        }

        public DataAccessor<TResult> CreateSqlStringAccessor<TResult>(string sqlString, IParameterMapper parameterMapper, IResultSetMapper<TResult> resultSetMapper)
        {
            return new DataAccessor<TResult>(this, () => GetSqlStringCommand(sqlString), parameterMapper, resultSetMapper);
        }

        public DataAccessor<TResult> CreateSprocAccessor<TResult>(string procedureName, IParameterMapper parameterMapper, IRowMapper<TResult> rowMapper)
        {
            return CreateSprocAccessor(procedureName, parameterMapper, new RowsResultSetMapper<TResult>(rowMapper));
        }

        public DataAccessor<TResult> CreateSprocAccessor<TResult>(string procedureName, IParameterMapper parameterMapper, IResultSetMapper<TResult> resultSetMapper)
        {
            return new DataAccessor<TResult>(this, () => GetStoredProcCommand(procedureName), parameterMapper, resultSetMapper);
        }

        /// <summary>
        /// Runs <paramref name="action"/> on the command's transaction connection when it has a
        /// transaction, else on its open connection, else on a connection opened and closed here.
        /// </summary>
        internal T Run<T>(DbCommand command, Func<DbCommand, T> action)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.Transaction != null)
            {
                command.Connection = command.Transaction.Connection;
                return action(command);
            }

            if (command.Connection != null && command.Connection.State == ConnectionState.Open)
            {
                return action(command);
            }

            using (var connection = CreateConnection())
            {
                connection.Open();
                command.Connection = connection;
                try
                {
                    return action(command);
                }
                finally
                {
                    command.Connection = null;
                }
            }
        }

        private DbCommand CreateCommand(CommandType commandType, string commandText)
        {
            var command = _dbProviderFactory.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return command;
        }
    }

    /// <summary>
    /// Runs one command with the given parameter values and maps its result set.
    /// </summary>
    public class DataAccessor<TResult>
    {
        private readonly Database _database;
        private readonly Func<DbCommand> _createCommand;
        private readonly IParameterMapper _parameterMapper;
        private readonly IResultSetMapper<TResult> _resultSetMapper;

        internal DataAccessor(Database database, Func<DbCommand> createCommand, IParameterMapper parameterMapper, IResultSetMapper<TResult> resultSetMapper)
        {
            if (resultSetMapper == null)
            {
                throw new ArgumentNullException("resultSetMapper");
            }

            _database = database;
            _createCommand = createCommand;
            _parameterMapper = parameterMapper;
            _resultSetMapper = resultSetMapper;
        }

        /// <summary>
        /// Runs the command; the parameter mapper turns <paramref name="parameterValues"/> into
        /// command parameters. The whole result set is read before this returns.
        /// </summary>
        public IEnumerable<TResult> Execute(params object[] parameterValues)
        {
            using (var command = _createCommand())
            {
                if (_parameterMapper != null)
                {
                    _parameterMapper.AssignParameters(command, parameterValues);
                }

                return _database.Run(command, cmd =>
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        return _resultSetMapper.MapSet(reader).ToList();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Maps each row of a result set with a row mapper.
    /// </summary>
    internal sealed class RowsResultSetMapper<TResult> : IResultSetMapper<TResult>
    {
        private readonly IRowMapper<TResult> _rowMapper;

        public RowsResultSetMapper(IRowMapper<TResult> rowMapper)
        {
            if (rowMapper == null)
            {
                throw new ArgumentNullException("rowMapper");
            }

            _rowMapper = rowMapper;
        }

        public IEnumerable<TResult> MapSet(IDataReader reader)
        {
            while (reader.Read())
            {
                yield return _rowMapper.MapRow(reader);
            }
        }
    }
}
