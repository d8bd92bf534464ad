using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Cynevex.Framework.QueryBuilder.Core.Helpers;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using Cynevex.Framework.QueryBuilder.Core.Parsers;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Implementation of a static query that tries to comply to contract defined in <see cref="IStaticSearchQuery{T}"/>.
    /// </summary>
    /// <typeparam name="T">Defined dynamic and static query definition type.</typeparam>
    public abstract class StaticSearchQuery<T> : BaseStaticSearchQuery<T>, IStaticSearchQuery<T>, ISecurityContext where T : class
    {
        /// <summary>
        /// Executes <see cref="StaticSearchQuery{T}"/> and puts results into specified <paramref name="result"/>.
        /// </summary>
        /// <param name="createNewConnection">Connection initializer.</param>
        /// <param name="result">Target for the results of executed <see cref="StaticSearchQuery{T}"/>.</param>
        /// <param name="manipulationDefinition">Definition of the manipulation to perform on the result set. Read at runtime.</param>
        /// <param name="quickSearch">Quick search limiting value.</param>
        /// <param name="metadataOnly">Flag denoting that query metadata should be read only. False by default.</param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Propertly parameterized query.")]
        public void Execute(Func<DbConnection> createNewConnection, DataTable result, T manipulationDefinition, string quickSearch, bool metadataOnly)
        {
            if (createNewConnection == null)
            {
                throw new ArgumentNullException("createNewConnection");
            }

            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            if (metadataOnly)
            {
                // Metadata mode builds the columns from the static definitions without opening a
                // connection, and leaves any existing rows untouched.
                var fieldList = LoadMetadataOnly();

                result.Columns.Clear();

                foreach (var entityField in fieldList)
                {
                    result.Columns.Add(new DataColumn(!string.IsNullOrEmpty(entityField.FieldAlias) ? entityField.FieldAlias : entityField.FieldName, TypeMapper.GetClrType(entityField.ValueType)));
                }
            }
            else
            {
                // The SQL is built and wrapped in the executing user context before the connection
                // opens, so build errors never reach the database.
                var queryDefinition = ExecuteQuery(manipulationDefinition, quickSearch);

                // The factory is called directly here rather than stored on the instance as in the
                // dynamic query.
                using (var conn = createNewConnection())
                {
                    conn.Open();

                    using (var comm = conn.CreateCommand())
                    {
                        comm.CommandText = queryDefinition.SqlQuery;

                        comm.Parameters.AddRange(queryDefinition.Parameters.ToArray());

                        using (var reader = comm.ExecuteReader())
                        {
                            // Load merges the rows into any existing columns and adds any columns
                            // that are missing.
                            result.BeginLoadData();
                            result.Load(reader);
                            result.EndLoadData();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Definition of a static query that uses XmlDefinitionParser as its definition parser.
    /// </summary>
    public abstract class StaticSearchQuery : StaticSearchQuery<string>
    {
        /// <inheritdoc />
        protected override IDefinitionParser<string> DefinitionParser
        {
            get
            {
                return new XmlDefinitionParser();
            }
        }
    }
}
