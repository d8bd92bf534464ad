using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Cynevex.Framework.DataAccess.Entity.TableTypes;

namespace Cynevex.Framework.DataAccess.Entity
{
    /// <summary>
    /// Provides methods for mapping a set of parameters to a database command object.
    /// </summary>
    public class DefaultParameterMapperSql : DefaultParameterMapper
    {
        #region Methods
        /// <summary>
        /// Creates a parameter for a command object.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="type">The type.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        protected override void CreateCommandParameter(DbCommand command, Type type, string name, object value)
        {
            // The parameter is added directly to the command, so a null command must be rejected
            // before anything else.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Create a parameter.
            var parameter = new System.Data.SqlClient.SqlParameter();

            // Set the name.
            parameter.ParameterName = name;

            // Set the value.
            parameter.Value = value ?? DBNull.Value;

            // VarBinary is set explicitly so a null byte array still has a type the server
            // accepts.
            if (type == typeof(byte[]))
            {
                // Set the DB type.
                parameter.SqlDbType = SqlDbType.VarBinary;
            }
            else if (typeof(IList<Guid>).IsAssignableFrom(type))
            {
                // Structured marks a table-valued parameter; the procedure must declare a matching
                // table type.
                parameter.SqlDbType = SqlDbType.Structured;

                // A null or empty list stays DBNull, and only a non-empty list is wrapped.
                if (value != null && (value as IList<Guid>)?.Count != 0)
                {
                    // The wrapper copies nothing up front; rows are streamed from it while the
                    // command executes.
                    parameter.Value = new UniqueIdentifierParameterTypeSqlCollection(value as IList<Guid>);
                }
            }
            else if (typeof(IList<string>).IsAssignableFrom(type))
            {
                // Any IList of string, including arrays, is sent as a one-column table.
                parameter.SqlDbType = SqlDbType.Structured;

                if (value != null && (value as IList<string>)?.Count != 0)
                {
                    parameter.Value = new StringParameterTypeSqlCollection(value as IList<string>);
                }
            }

            // Add the parameter.
            command.Parameters.Add(parameter);
        }
        #endregion
    }
}
