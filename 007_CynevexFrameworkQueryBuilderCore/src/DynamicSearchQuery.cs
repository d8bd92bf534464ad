using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Cynevex.Framework.QueryBuilder.Core.Helpers;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using Cynevex.Framework.QueryBuilder.Core.Parsers;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Defines methods needed to construct a dynamic search query. This means that the entity selection, join paths and complete queries are constructed from definition at runtime.
    /// </summary>
    /// <typeparam name="T">Type of the search 
    /// at runtime.</typeparam>
    public abstract class DynamicSearchQuery<T> : BaseDynamicSearchQuery<T>, IDynamicSearchQuery<T>, ISecurityContext where T : class
    {
        /// <summary>
        /// SQL metadata retrieval snippet.
        /// </summary>
        /// <remarks>Contains single placeholder for the Key.</remarks>
        protected const string RetrieveFieldMetadataSqlSnippet = @"
DECLARE @RM TABLE (
    SchemaName sysname,
	TableName sysname,
	ColumnName sysname
);
INSERT INTO @RM
VALUES 
{0};

SELECT
	s.name AS SchemaName,
	o.name AS TableName,
	c.name AS ColumnName,
	c.user_type_id AS ColumnType
FROM sys.objects o
	INNER JOIN sys.schemas s ON s.schema_id = o.schema_id
	INNER JOIN sys.columns c ON c.object_id = o.object_id
	INNER JOIN @RM rm ON rm.SchemaName = s.name AND rm.TableName = o.name AND rm.ColumnName = c.name;";

        /// <summary>
        /// Holds the connection factory only for the duration of one Execute call, so
        /// CreateConnection works only while Execute is running and is reset to null afterwards.
        /// </summary>
        private Func<DbConnection> _createNewConnectionLambda;

        /// <summary>
        /// Executes <see cref="DynamicSearchQuery{T}"/> and puts results into specified <paramref name="result"/>.
        /// </summary>
        /// <param name="createNewConnection">Method to create connection to.</param>
        /// <param name="result">Target for the results of executed <see cref="DynamicSearchQuery{T}"/>.</param>
        /// <param name="dynamicDefinition">Definition of the dynamic query. Read at runtime.</param>
        /// <param name="manipulationDefinition">Definition of the manipulation to perform on the result set. Read at runtime.</param>
        /// <param name="quickSearch">Quick search limiting value.</param>
        /// <param name="metadataOnly">Flag denoting that query metadata should be read only. False by default.</param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Properly parameterized query.")]
        public void Execute(Func<DbConnection> createNewConnection, DataTable result, T dynamicDefinition, T manipulationDefinition, string quickSearch, bool metadataOnly)
        {
            if (createNewConnection == null)
            {
                throw new ArgumentNullException("createNewConnection");
            }

            if (result == null)
            {
                throw new ArgumentNullException("result");
            }

            // The factory is stored on the instance rather than passed along, so concurrent
            // Execute calls on the same instance would overwrite each other's factory.
            _createNewConnectionLambda = createNewConnection;

            try
            {
                if (metadataOnly)
                {
                    // Metadata mode never opens a connection from here; the column layout comes
                    // from the definition alone, and any rows already in the table are left in
                    // place.
                    var fieldList = LoadMetadataOnly(dynamicDefinition);

                    result.Columns.Clear();

                    foreach (var entityField in fieldList)
                    {
                        // The alias wins over the field name, so two fields with the same alias
                        // would collide and DataColumnCollection.Add would throw a
                        // DuplicateNameException.
                        result.Columns.Add(new DataColumn(!string.IsNullOrEmpty(entityField.FieldAlias) ? entityField.FieldAlias : entityField.FieldName, TypeMapper.GetClrType(entityField.ValueType)));
                    }
                }
                else
                {
                    // The query is built before the connection is opened, so a definition that
                    // fails to parse throws without touching the database.
                    var queryDefinition = ExecuteQuery(dynamicDefinition, manipulationDefinition, quickSearch);

                    using (var conn = CreateConnection())
                    {
                        conn.Open();

                        using (var comm = conn.CreateCommand())
                        {
                            comm.CommandText = queryDefinition.SqlQuery;

                            comm.Parameters.AddRange(queryDefinition.Parameters.ToArray());

                            using (var reader = comm.ExecuteReader())
                            {
                                // BeginLoadData suspends notifications, index maintenance and
                                // constraints while loading; EndLoadData re-enables them and can
                                // throw if the loaded rows break a constraint.
                                result.BeginLoadData();
                                result.Load(reader);
                                result.EndLoadData();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so a failed run does not leave a stale factory behind for a
                // later call.
                _createNewConnectionLambda = null;
            }
        }

        /// <summary>
        /// Creates new connection.
        /// </summary>
        /// <returns>New connection initializer.</returns>
        protected virtual DbConnection CreateConnection()
        {
            // Throws NullReferenceException when called outside Execute, because the factory is
            // only set during that call.
            return _createNewConnectionLambda();
        }

        /// <summary>
        /// Enumeration of all the tables used in this query
        /// </summary>
        /// <returns>Enumerates all known table names and aliases.</returns>
        public IEnumerable<TableAliasMapping> RetrieveTableAliasMappings()
        {
            // The primary table always comes first, so callers can treat the first mapping as the
            // root table; element 0 is the schema and element 1 is the table name.
            var tableDetails = ResolveTableName(PrimaryKeyField.TableName);
            
            yield return new TableAliasMapping(tableDetails[0], tableDetails[1], PrimaryKeyField.TableAlias);

            var joins = JoinList;

            if (joins != null && joins.Count > 0)
            {
                foreach (var joinNode in joins)
                {
                    tableDetails = ResolveTableName(joinNode.TableName);
                    // Only code list joins carry the referenced alias and column, which makes
                    // IsCodeListJoin true on the resulting mapping.
                    yield return joinNode.IsCodeListJoin 
                        ? new TableAliasMapping(tableDetails[0], tableDetails[1], joinNode.TableAlias, joinNode.JoinedOnTableAlias, joinNode.JoinedOnColumn) 
                        : new TableAliasMapping(tableDetails[0], tableDetails[1], joinNode.TableAlias);
                }
            }
        }

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Encapsulates specific functionality.")]
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Properly parameterized query.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Encapsulates specific functionality which requires those types.")]
        public override IEnumerable<EntityField> RetrieveEntityFields(IEnumerable<string> keys)
        {
            // A null key set yields no fields instead of an exception, just as an empty set does
            // further down.
            if (keys == null)
            {
                return Enumerable.Empty<EntityField>();
            }

            var whereBuf = new StringBuilder(300);

            var parameters = new List<SqlParameter>();

            var joinList = JoinList;

            // There might be a lot of data from join section
            IDictionary tableMapping;

            // JoinList is dereferenced here without a null check, unlike in
            // RetrieveTableAliasMappings.
            if (joinList.Count > 10)
            {
                // Let's switch to key/hash based lookup only if the join list is large (arbitrary 10)
                tableMapping = new HybridDictionary();
            }
            else
            {
                // Otherwise list dictionary will yield better results as it is backed by single linked list
                tableMapping = new ListDictionary();
            }

            var aliasMapping = new HybridDictionary();

            // Adding the same alias twice throws ArgumentException, so the primary alias and every
            // join alias must be unique.
            tableMapping.Add(PrimaryKeyField.TableAlias, PrimaryKeyField.TableName);

            foreach (var join in joinList)
            {
                tableMapping.Add(join.TableAlias, join.TableName);
            }

            foreach (var key in keys)
            {
                // Keys take the form alias_column and split only at the first underscore, so
                // "t1_ID_Country" gives alias "t1" and column "ID_Country". A key that starts with
                // "_" loses its empty first part and is rejected.
                var keyParts = key.Split(new[] { '_' }, 2, StringSplitOptions.RemoveEmptyEntries);

                if (keyParts.Length != 2)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Key {0} does not conform to contract and cannot be parsed. Key does not contain _.", key));
                }

                string tableName = null;

                if (tableMapping.Contains(keyParts[0]))
                {
                    tableName = (string)tableMapping[keyParts[0]];
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Join list does not include join with alias {0}.", keyParts[0]));
                }

                var splitSchemaAndTableName = ResolveTableName(tableName);
                var schemaName = splitSchemaAndTableName[0];
                tableName = splitSchemaAndTableName[1];
                var tableAndSchemeKey = Tuple.Create(schemaName, tableName, keyParts[1]);

                // Several aliases can point at the same physical column, for example the same
                // table joined twice. The column is queried once and every alias is remembered for
                // it.
                if (aliasMapping.Contains(tableAndSchemeKey))
                {
                    ((IList<string>)aliasMapping[tableAndSchemeKey]).Add(keyParts[0]);
                }
                else
                {
                    aliasMapping.Add(tableAndSchemeKey, new List<string> { keyParts[0] });

                    // Names are sent as parameters into the table variable rather than written
                    // into the SQL text; only the generated parameter names are formatted in.
                    var paramSchema = QueryBuilderHelper.CreateQueryParameter(schemaName, FieldValueType.String, parameters);
                    var paramTable = QueryBuilderHelper.CreateQueryParameter(tableName, FieldValueType.String, parameters);
                    var paramColumn = QueryBuilderHelper.CreateQueryParameter(keyParts[1], FieldValueType.String, parameters);

                    whereBuf.AppendFormat("(@{0},@{1},@{2}),", paramSchema.ParameterName, paramTable.ParameterName, paramColumn.ParameterName);
                }
            }

            // This is reached only when keys was an empty sequence, because every key that gets
            // past the checks adds a row or an alias.
            if (whereBuf.Length == 0)
            {
                return Enumerable.Empty<EntityField>();
            }
            else
            {
                // Remove final ,
                whereBuf.Remove(whereBuf.Length - 1, 1);
            }

            // The snippet's single placeholder receives the VALUES rows, for example
            // "(@p1,@p2,@p3),(@p4,@p5,@p6)".
            var metadataSql = WrapQueryInExecutingUserContext(string.Format(CultureInfo.InvariantCulture, RetrieveFieldMetadataSqlSnippet, whereBuf.ToString()));
            AddExecutingContextParameter(parameters);
            var returnList = new List<EntityField>();

            using (var conn = CreateConnection())
            {
                conn.Open();

                using (var comm = conn.CreateCommand())
                {
                    comm.CommandText = metadataSql;
                    comm.Parameters.AddRange(parameters.ToArray());

                    using (var reader = comm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var columnName = reader.GetString(2);
                            // Column 3 is sys.columns.user_type_id, which is mapped to a field
                            // value type.
                            var binaryType = TypeMapper.GetTypeFromSqlServerType(reader.GetInt32(3));
                            var tableNameResolved = reader.GetString(1);
                            var schemaNameResolved = reader.GetString(0);

                            // Produces a bracketed name such as "[dbo].[Person]" for the entity
                            // field.
                            var schemaNameResolvedForMapping = string.Format(CultureInfo.InvariantCulture, "[{0}].[{1}]", schemaNameResolved, tableNameResolved);

                            // The lookup prefers an exact match of the sys names against the
                            // requested Tuple keys and falls back to a case-insensitive match.
                            foreach (var tableAlias in FindAliases(aliasMapping, Tuple.Create(schemaNameResolved, tableNameResolved, columnName)))
                            {
                                EntityField entityField = null;

                                // In case we are talking about code lists, we cannot guess the source table logic with certainty, so we have to check whether
                                // there is code list join for the current column in table. If there is, we return it as code list column.
                                if (columnName.StartsWith("ID_", StringComparison.Ordinal))
                                {
                                    // Only columns with the ID_ prefix are checked for a code list
                                    // join on this alias and column; all other columns become
                                    // plain fields.
                                    var joinedOnJoinNode = joinList.FirstOrDefault(x => x.IsCodeListJoin && tableAlias == x.JoinedOnTableAlias && columnName == x.JoinedOnColumn);

                                    if (joinedOnJoinNode != null)
                                    {
                                        entityField = new EntityField(columnName, binaryType, tableAlias, schemaNameResolvedForMapping, joinedOnJoinNode.TableAlias, joinedOnJoinNode.TableName, true);
                                    }
                                }

                                if (entityField == null)
                                {
                                    entityField = new EntityField(columnName, binaryType, tableAlias, schemaNameResolvedForMapping, true);
                                }

                                returnList.Add(entityField);
                            }
                        }
                    }
                }
            }

            // Requested columns that do not exist in the database are left out silently, so the
            // result can be shorter than the list of keys.
            return returnList;
        }

        private static IList<string> FindAliases(IDictionary aliasMapping, Tuple<string, string, string> key)
        {
            var aliases = (IList<string>)aliasMapping[key];

            if (aliases != null)
            {
                return aliases;
            }

            var match = aliasMapping.Keys.Cast<Tuple<string, string, string>>().FirstOrDefault(k =>
                string.Equals(k.Item1, key.Item1, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(k.Item2, key.Item2, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(k.Item3, key.Item3, StringComparison.OrdinalIgnoreCase));

            return match != null ? (IList<string>)aliasMapping[match] : new List<string>();
        }
    }

    /// <summary>
    /// Definition of a dynamic query that uses XmlDefinitionParser as its definition parser.
    /// </summary>
    public abstract class DynamicSearchQuery : DynamicSearchQuery<string>
    {
        /// <inheritdoc />
        protected override IDefinitionParser<string> DefinitionParser
        {
            get
            {
                // A new parser is created on every access.
                return new XmlDefinitionParser();
            }
        }
    }

    /// <summary>
    /// Mapping of table name to alias used in query. In case of code list join, also hold information about referenced table and column.
    /// </summary>
    public class TableAliasMapping
    {
        private readonly string _tableSchema;
        private readonly string _tableName;
        private readonly string _tableAlias;
        private readonly string _joinedOnTableAlias;
        private readonly string _joinedOnColumn;

        /// <summary>
        /// Initializes new instance of table alias mapping.
        /// </summary>
        /// <param name="tableSchema">Schema of the table.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="tableAlias">Table alias for current query.</param>
        internal TableAliasMapping(string tableSchema, string tableName, string tableAlias)
        {
            _tableSchema = tableSchema;
            _tableName = tableName;
            _tableAlias = tableAlias;
        }

        /// <summary>
        /// Initializes new instance of table alias mapping.
        /// </summary>
        /// <param name="tableSchema">Schema of the table.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="tableAlias">Table alias for current query.</param>
        /// <param name="joinedOnTableAlias">Alias of referenced table</param>
        /// <param name="joinedOnColumn">Column in referenced table that is the key to code list</param>
        internal TableAliasMapping(string tableSchema, string tableName, string tableAlias, string joinedOnTableAlias, string joinedOnColumn)
        {
            _tableSchema = tableSchema;
            _tableName = tableName;
            _tableAlias = tableAlias;
            _joinedOnTableAlias = joinedOnTableAlias;
            _joinedOnColumn = joinedOnColumn;
        }

        /// <summary>
        /// Schema of the table
        /// </summary>
        public string TableSchema
        {
            get { return _tableSchema; }
        }

        /// <summary>
        /// Table name.
        /// </summary>
        public string TableName
        {
            get
            {
                return _tableName;
            }
        }

        /// <summary>
        /// Alias of table for current query.
        /// </summary>
        public string TableAlias
        {
            get
            {
                return _tableAlias;
            }
        }

        /// <summary>
        /// Alias of reference table
        /// </summary>
        public string JoinedOnTableAlias
        {
            get
            {
                return _joinedOnTableAlias;
            }
        }

        /// <summary>
        /// Column in referenced table that is the key to code list
        /// </summary>
        public string JoinedOnColumn
        {
            get
            {
                return _joinedOnColumn;
            }
        }

        /// <summary>
        /// Represents flag signalling that this is a code list join
        /// </summary>
        public bool IsCodeListJoin
        {
            get
            {
                // A mapping counts as a code list join exactly when it was built with the
                // five-argument constructor and a non-null joined-on alias.
                return _joinedOnTableAlias != null;
            }
        }
    }
}
