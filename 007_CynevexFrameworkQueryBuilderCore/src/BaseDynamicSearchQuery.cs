/*
 * Builds one SQL Server batch and its parameter list from a parsed search definition. ExecuteQuery
 * runs the steps in order: PreParse, the definition parser fills an IntermediateQuery, and the
 * primary key and default columns are merged in. It then does either a plain build or, for classes
 * that implement IRecordLevelSecurity, a build that first collects matching ids into table
 * variables and filters them through an access-check function. When a fetch count is set, both
 * builds page a CTE of ids into the #PagedIds temp table along with the total count, and the outer
 * SELECT reads full rows for only those ids. The IntermediateQuery's select, order-by and
 * parameter lists are changed in place as the steps run, so the call order matters.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Data.SqlClient;

using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using Cynevex.Framework.QueryBuilder.Core.Parsers;
using Cynevex.Framework.QueryBuilder.Core.Generators;
using Cynevex.Framework.QueryBuilder.Core.Helpers;
#endregion

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Base class that implements all query building logic.
    /// </summary>
    /// <typeparam name="T">The type of the parsers.</typeparam>
    public abstract class BaseDynamicSearchQuery<T> : BaseSearchQuery<T> where T : class
    {
        #region Constants
        /// <summary>
        /// SQL snippet that fills temporary table with paged record ids and total record count.
        /// </summary>
        protected const string PagingStructureSqlSnippet =
            "\r\nCREATE TABLE #PagedIds (\r\n" +
            "    ID_Record {0},\r\n" +
            "    RecordCount INT,\r\n" +
            "    PRIMARY KEY(ID_Record)\r\n" +
            ");\r\n" +
            "\r\n" +
            "WITH CTE AS (\r\n" +
            "    {1}\r\n" +
            ")\r\n" +
            "INSERT INTO #PagedIds\r\n" +
            "SELECT CTE.{2}, RecordCountTable.RecordCount \r\n" +
            "FROM CTE \r\n" +
            "    CROSS JOIN (SELECT COUNT(*) AS RecordCount FROM CTE) AS RecordCountTable\r\n" +
            "{3}\r\n" +
            "OFFSET @Offset ROWS FETCH NEXT @Count ROWS ONLY\r\n" +
            "OPTION (OPTIMIZE FOR UNKNOWN);\r\n" +
            "\r\n" +
            "DECLARE @RecordCount INT = (SELECT TOP 1 RecordCount FROM #PagedIds);";
        #endregion

        #region Properties
        /// <summary>
        /// Gets join list that will be inserted after FROM part of the query.
        /// </summary>
        protected abstract IList<JoinNode> JoinList { get; }
        /// <summary>
        /// Gets a value indicating whether optimize joins.
        /// </summary>
        protected virtual bool OptimizeJoins { get { return true; } }
        /// <summary>
        /// Gets a value indicating whether [use distinct].
        /// </summary>
        protected virtual bool UseDistinct { get { return false; } }
        /// <summary>
        /// Gets a value indicating whether [suppress active check].
        /// </summary>
        protected virtual bool SuppressActiveCheck { get { return false; } }
        /// <summary>
        /// Gets default select part of select statement.
        /// </summary>
        protected virtual IList<SelectElement> DefaultSelectPart { get { return null; } }
        /// <summary>
        /// Gets name of default schema for resolving tables.
        /// </summary>
        protected virtual string DefaultSchema { get { return "dbo"; } }
        #endregion

        #region Private methods
        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="dynamicDefinition">The dynamic definition.</param>
        /// <param name="manipulationDefinition">The manipulation definition.</param>
        /// <param name="quickSearch">The quick search.</param>
        /// <returns></returns>
        protected BuilderResult ExecuteQuery(T dynamicDefinition, T manipulationDefinition, string quickSearch)
        {
            // One builder collects the whole batch: Prebuild, the chosen build method and
            // AfterBuild all append to it in turn.
            StringBuilder finalQueryString = new StringBuilder(2500);
            // The lookup delegate is created only when derived-table snippets exist. Otherwise the
            // IntermediateQuery gets null, so aliases are never matched against an empty
            // dictionary.
            Func<string, DerivedTableSubquery> checkDefDel = null;
            if (DerivedTablesSnippets != null && DerivedTablesSnippets.Count > 0)
                checkDefDel = delegate(string tableAlias) 
                { return DerivedTablesSnippets.ContainsKey(tableAlias) ? DerivedTablesSnippets[tableAlias] : null; };

            IntermediateQuery query = new IntermediateQuery(checkDefDel);

            // PreParse runs before the parser is fetched and used, so any preparation it does is
            // already in place when parsing starts.
            PreParse(dynamicDefinition, manipulationDefinition);

            IDefinitionParser<T> definitionParser = DefinitionParser;

            // A missing parser is reported as an ArgumentException rather than a
            // NullReferenceException.
            if (definitionParser == null)
                throw new ArgumentException("Query builder component does not have definition parser defined.");

            definitionParser.ParseDynamicQueryDefinition(query, dynamicDefinition, this);

            // The result-set manipulation (ordering, paging, TOP) is optional. Without it,
            // FetchCount keeps whatever default IntermediateQuery gives it.
            if (manipulationDefinition != null)
                definitionParser.ParseResultSetManipulationDefinition(query, manipulationDefinition);

            // Merging must follow parsing: the primary key is inserted at index 0, and parsed
            // columns that duplicate a default are removed. The order-by merge runs next, so the
            // paging step sees the final order-by list.
            MergeSelectStatementWithDefaults(query);
            MergeOrderByStatementWithDefaults(query);

            Prebuild(query, finalQueryString);

            // The build path depends on whether the concrete class also implements
            // IRecordLevelSecurity. If it does, that interface supplies the access-check function
            // text and the table type used for the id table variables.
            IRecordLevelSecurity recordLevelSecurity = this as IRecordLevelSecurity;
            if (recordLevelSecurity == null)
                BuildSimpleQuery(query, finalQueryString, quickSearch);
            else
                BuildQueryWithEntitiesAccessCheck(query, finalQueryString, quickSearch, recordLevelSecurity.CheckEntitiesAccessFunction, recordLevelSecurity.ContainerType);

            // AfterBuild receives the same parameter list, so anything it adds is carried into the
            // returned BuilderResult.
            AfterBuild(finalQueryString, query.ParameterizedValues);

            // The batch is wrapped only after every part has been appended, so the wrapper covers
            // the temp-table and table-variable statements as well.
            string finalSql = WrapQueryInExecutingUserContext(finalQueryString.ToString());

            return new BuilderResult(finalSql, query.ParameterizedValues);
        }

        /// <summary>
        /// Loads the metadata.
        /// </summary>
        /// <param name="dynamicDefinition">The dynamic definition.</param>
        /// <returns></returns>
        protected virtual IEnumerable<EntityField> LoadMetadataOnly(T dynamicDefinition)
        {
            // No derived-table lookup is passed here, because only the column metadata is needed
            // and no SQL is generated.
            IntermediateQuery query = new IntermediateQuery();

            // Passing null as the manipulation definition skips ordering and paging. Only the
            // select list matters for metadata.
            PreParse(dynamicDefinition, null);
            // no manipulaton definition

            IDefinitionParser<T> definitionParser = DefinitionParser;

            if (definitionParser == null)
                throw new ArgumentException("Query builder component does not have definition parser defined.");

            // Parsing and merging the defaults match ExecuteQuery, so the metadata lists the same
            // columns in the same order as a real query.
            definitionParser.ParseDynamicQueryDefinition(query, dynamicDefinition, this);
            MergeSelectStatementWithDefaults(query);

            // The result is a lazy projection, primary key first and then the defaults. Each
            // SourceEntity is read when the caller enumerates the result.
            return query.SelectElements.Select(x => x.SourceEntity);
        }

        /// <summary>
        /// Builds the simple query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="builder">The builder.</param>
        /// <param name="quickSearch">The quick search.</param>
        /// <exception cref="System.ArgumentNullException">query
        /// or
        /// builder</exception>
        /// <exception cref="System.ArgumentException">TOP statement with FETCH/OFFSET is not allowed.</exception>
        protected virtual void BuildSimpleQuery(IntermediateQuery query, StringBuilder builder, string quickSearch)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (builder == null)
                throw new ArgumentNullException("builder");

            // TOP and OFFSET/FETCH both limit rows and cannot be combined, so this combination is
            // rejected before anything is written.
            if (query.TopRows != null && query.FetchCount > 0)
                throw new ArgumentException("TOP statement with FETCH/OFFSET is not allowed.");

            // With no positive fetch count the query is a single SELECT. Joins are trimmed to the
            // tables used anywhere in the query, unless OptimizeJoins is off, in which case every
            // join is written.
            if (query.FetchCount <= 0)
            {
                BuildSelectStatement(query, builder);
                BuildFromStatement(builder, OptimizeJoins ? RetrieveAllRequiredTableNames(query, RequiredTableModes.All) : null);
                BuildWhereStatement(query, builder, quickSearch);
                BuildFinalOrderBy(null, query, builder);
                AddOptimizeForUnknownQueryHint(builder);
                return;
            }

            // The paging path builds a CTE body of ids in a separate builder. That body is then
            // placed inside PagingStructureSqlSnippet.
            StringBuilder pagingStatementBuilder = new StringBuilder(100);
            StringBuilder orderByClauseBuilder = new StringBuilder();

            // The ORDER BY text is built once and used twice: as placeholder {3} in the snippet,
            // and again for the final SELECT when BuildFinalOrderBy can reuse it. SQL Server
            // accepts OFFSET/FETCH only after an ORDER BY, so this clause must not be empty.
            BuildOrderByStatement(query, orderByClauseBuilder);
            string orderByClause = orderByClauseBuilder.ToString();

            // The key is aliased to FieldAlias because the snippet reads CTE.{2} with that same
            // alias when filling #PagedIds.
            pagingStatementBuilder.AppendFormat(CultureInfo.InvariantCulture, "SELECT [{0}].{1} AS {2}", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName, PrimaryKeyField.FieldAlias);

            ISqlGenerator sqlGenerator = GetSqlGeneratorInstance(pagingStatementBuilder, query);

            // Each order-by column is added to the CTE's select list, since the snippet's ORDER BY
            // runs over CTE columns. The key is skipped because it is already the first column,
            // and repeating it would duplicate a CTE column name.
            foreach (OrderByElement orderByElement in query.OrderByElements)
            {
                if (orderByElement.SourceEntity.FieldAlias != PrimaryKeyField.FieldAlias)
                {
                    pagingStatementBuilder.Append(",");
                    new SelectElement(orderByElement.SourceEntity, false).Accept(sqlGenerator);
                }
            }

            // The CTE needs joins only for the tables used by WHERE and ORDER BY, not for the
            // display columns.
            BuildFromStatement(pagingStatementBuilder, RetrieveAllRequiredTableNames(query, RequiredTableModes.Where | RequiredTableModes.OrderBy));
            BuildWhereStatement(query, pagingStatementBuilder, quickSearch);

            // Placeholders: {0} is the SQL type of the key column, {1} is the CTE body, {2} is the
            // key alias, and {3} is the ORDER BY. For example, with Offset 20 and Count 10, rows
            // 21 to 30 of the ordered CTE go into #PagedIds. Each of those rows also carries the
            // full match count, which @RecordCount then takes from the first row.
            builder.AppendFormat(CultureInfo.InvariantCulture, PagingStructureSqlSnippet, GetSqlTypeForPrimaryKey(PrimaryKeyField.ValueType), pagingStatementBuilder.ToString(), PrimaryKeyField.FieldAlias, orderByClause);

            // The temp table created by the snippet is registered through AddTemporaryTable.
            AddTemporaryTable("PagedIds");

            builder.AppendLine("");
            builder.AppendLine("");

            BuildSelectStatement(query, builder);
            // @RecordCount is declared by the snippet's last statement, so every returned row
            // carries the total number of matches, not just the page size. If the page is empty,
            // the scalar subquery yields NULL.
            builder.Append(", @RecordCount AS RecordCount");
            // The filters were already applied when #PagedIds was filled. This SELECT needs joins
            // only for its own columns and ordering, and it filters by key membership instead of
            // repeating the WHERE clause.
            BuildFromStatement(builder, RetrieveAllRequiredTableNames(query, RequiredTableModes.Select | RequiredTableModes.OrderBy));
            builder.AppendFormat(CultureInfo.InvariantCulture, "WHERE [{0}].{1} IN (SELECT ID_Record FROM #PagedIds)", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName);
            // Ordering must be applied again here, because the IN filter does not keep the order
            // in which ids were paged.
            BuildFinalOrderBy(orderByClause, query, builder);
            AddOptimizeForUnknownQueryHint(builder);

            // These parameters match @Offset and @Count in the snippet. They are added only on the
            // paging path, because only that SQL refers to them.
            query.ParameterizedValues.Add(new SqlParameter() { ParameterName = "Offset", DbType = DbType.Int64, Value = query.Offset });
            query.ParameterizedValues.Add(new SqlParameter() { ParameterName = "Count", DbType = DbType.Int64, Value = query.FetchCount });
        }

        /// <summary>
        /// Builds the query with entities access check.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="builder">The builder.</param>
        /// <param name="quickSearch">The quick search.</param>
        /// <param name="entitiesAccessCheckFunction">The entities access check function.</param>
        /// <param name="primaryKeyContainerType">Type of the primary key container.</param>
        /// <exception cref="System.ArgumentNullException">query
        /// or
        /// builder</exception>
        /// <exception cref="System.ArgumentException">TOP statement with FETCH/OFFSET is not allowed.</exception>
        protected virtual void BuildQueryWithEntitiesAccessCheck(IntermediateQuery query, StringBuilder builder, string quickSearch, string entitiesAccessCheckFunction, string primaryKeyContainerType)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (builder == null)
                throw new ArgumentNullException("builder");

            // Both strings are written directly into the batch text, so empty values are rejected
            // up front.
            if (string.IsNullOrEmpty(entitiesAccessCheckFunction))
                throw new ArgumentException("Argument null or empty.", "entitiesAccessCheckFunction");

            if (string.IsNullOrEmpty(primaryKeyContainerType))
                throw new ArgumentException("Argument null or empty.", "primaryKeyContainerType");

            if (query.TopRows != null && query.FetchCount > 0)
                throw new ArgumentException("TOP statement with FETCH/OFFSET is not allowed.");

            // The ids are staged in a table variable of the table type named by
            // primaryKeyContainerType. It needs a single column that can hold the key values.
            builder.AppendFormat(CultureInfo.InvariantCulture, "DECLARE @RecordIds {0};", primaryKeyContainerType);
            builder.AppendLine();
            builder.AppendLine("INSERT INTO @RecordIds");
            // This first pass selects only key values, with DISTINCT when UseDistinct is set.
            // Joins are limited to the WHERE tables, so the filter runs without the display
            // columns.
            builder.AppendFormat("SELECT {0} [{1}].{2}", UseDistinct ? "DISTINCT " : "", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName);
            BuildFromStatement(builder, RetrieveAllRequiredTableNames(query, RequiredTableModes.Where));
            // BuildWhereStatement includes the Active check unless SuppressActiveCheck is set, so
            // inactive rows never reach @RecordIds.
            BuildWhereStatement(query, builder, quickSearch);
            AddOptimizeForUnknownQueryHint(builder);
            builder.AppendLine();

            builder.AppendFormat(CultureInfo.InvariantCulture, "DECLARE @SecureRecordIds {0};", primaryKeyContainerType);
            builder.AppendLine();

            // The access-check function text is written verbatim after FROM. Its Id column is
            // inserted by position into the second table variable, which later queries read
            // through its Value column.
            builder.AppendFormat(CultureInfo.InvariantCulture, "INSERT INTO @SecureRecordIds SELECT Id FROM {0}", entitiesAccessCheckFunction);
            builder.AppendLine();

            // Without paging, the result is a single SELECT restricted to the ids in
            // @SecureRecordIds. Search conditions are not repeated, because they were applied when
            // @RecordIds was filled.
            if (query.FetchCount <= 0)
            {
                BuildSelectStatement(query, builder);
                BuildFromStatement(builder, RetrieveAllRequiredTableNames(query, RequiredTableModes.Select | RequiredTableModes.OrderBy));
                builder.AppendFormat(CultureInfo.InvariantCulture, "WHERE [{0}].{1} IN (SELECT Value FROM @SecureRecordIds)", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName);
                BuildFinalOrderBy(null, query, builder);
                AddOptimizeForUnknownQueryHint(builder);
                return;
            }

            StringBuilder pagingStatementBuilder = new StringBuilder();
            StringBuilder orderByClauseBuilder = new StringBuilder();

            BuildOrderByStatement(query, orderByClauseBuilder);
            string orderByClause = orderByClauseBuilder.ToString();

            pagingStatementBuilder.AppendFormat(CultureInfo.InvariantCulture, "SELECT [{0}].{1} AS {2}", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName, PrimaryKeyField.FieldAlias);

            ISqlGenerator sqlGenerator = GetSqlGeneratorInstance(pagingStatementBuilder, query);

            foreach (OrderByElement orderByElement in query.OrderByElements)
            {
                if (orderByElement.SourceEntity.FieldAlias != PrimaryKeyField.FieldAlias)
                {
                    pagingStatementBuilder.Append(",");
                    new SelectElement(orderByElement.SourceEntity, false).Accept(sqlGenerator);
                }
            }

            // Only order-by tables are joined here. The search conditions and the access check are
            // already reflected in @SecureRecordIds.
            BuildFromStatement(pagingStatementBuilder, RetrieveAllRequiredTableNames(query, RequiredTableModes.OrderBy));

            // The CTE filters by access-checked ids instead of calling BuildWhereStatement, so the
            // count placed in #PagedIds covers only records that passed the access check.
            pagingStatementBuilder.AppendFormat(CultureInfo.InvariantCulture, "WHERE [{0}].{1} IN (SELECT Value FROM @SecureRecordIds)", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName);

            builder.AppendFormat(CultureInfo.InvariantCulture, PagingStructureSqlSnippet, GetSqlTypeForPrimaryKey(PrimaryKeyField.ValueType), pagingStatementBuilder.ToString(), PrimaryKeyField.FieldAlias, orderByClause);

            AddTemporaryTable("PagedIds");

            builder.AppendLine("");
            builder.AppendLine("");

            BuildSelectStatement(query, builder);
            builder.Append(", @RecordCount AS RecordCount");
            BuildFromStatement(builder, RetrieveAllRequiredTableNames(query, RequiredTableModes.Select | RequiredTableModes.OrderBy));
            builder.AppendFormat(CultureInfo.InvariantCulture, "WHERE [{0}].{1} IN (SELECT ID_Record FROM #PagedIds)", PrimaryKeyField.TableAlias, PrimaryKeyField.FieldName);
            BuildFinalOrderBy(orderByClause, query, builder);
            AddOptimizeForUnknownQueryHint(builder);

            // These parameters are added exactly as in BuildSimpleQuery, because both paths reuse
            // the same snippet with @Offset and @Count.
            query.ParameterizedValues.Add(new SqlParameter() { ParameterName = "Offset", DbType = DbType.Int64, Value = query.Offset });
            query.ParameterizedValues.Add(new SqlParameter() { ParameterName = "Count", DbType = DbType.Int64, Value = query.FetchCount });
        }

        /// <summary>
        /// Merges the select statement with defaults.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <exception cref="System.ArgumentNullException">query</exception>
        protected virtual void MergeSelectStatementWithDefaults(IntermediateQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            // The primary key is always inserted at index 0, and later code depends on that
            // position. Because nothing checks for an existing key, this method should run once
            // per query.
            query.SelectElements.Insert(0, new SelectElement(PrimaryKeyField, false));

            IList<SelectElement> defaultFields = DefaultSelectPart;
            if (defaultFields != null && defaultFields.Count > 0)
            {
                // Defaults take positions 1 to n in their own order. The offset then marks where
                // the parser's columns begin.
                int offset = 1;
                foreach (SelectElement element in defaultFields)
                {
                    query.SelectElements.Insert(offset, element);
                    offset++;
                }

                // The loop scans backwards so removals do not shift indexes it has yet to visit.
                // Example: parsed [Name, Code] with defaults [Code] becomes [PK, Code, Name,
                // Code]. The offset is 2, index 3 (Code) is removed, and the result is [PK, Code,
                // Name].
                for (int i = query.SelectElements.Count - 1; i >= offset; i--)
                {
                    if (defaultFields.Any(x => x.SourceEntity.FieldAlias == query.SelectElements[i].SourceEntity.FieldAlias))
                        query.SelectElements.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Builds the select statement.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="builder">The builder.</param>
        /// <exception cref="System.ArgumentException">Intermidiate query does not have any column defined.;query</exception>
        /// <exception cref="System.ArgumentNullException">query
        /// or
        /// builder</exception>
        protected virtual void BuildSelectStatement(IntermediateQuery query, StringBuilder builder)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (builder == null)
                throw new ArgumentNullException("builder");

            // An empty select list is treated as a caller error. After
            // MergeSelectStatementWithDefaults it always holds at least the key.
            if (query.SelectElements.Count == 0)
                throw new ArgumentException("Intermidiate query does not have any column defined.", "query");

            // DISTINCT goes before TOP, as SQL Server's syntax requires. Only the TOP form formats
            // the row count with InvariantCulture.
            if (query.TopRows != null)
                builder.AppendFormat(CultureInfo.InvariantCulture, "SELECT {0}TOP {1} ", UseDistinct ? "DISTINCT " : "", query.TopRows);
            else
                builder.AppendFormat("SELECT {0}", UseDistinct ? "DISTINCT " : "");

            ISqlGenerator sqlGenerator = GetSqlGeneratorInstance(builder, query);

            bool firstColumn = true;

            // Columns are separated by commas, with none before the first. The generator writes
            // each column through the same builder.
            foreach (SelectElement column in query.SelectElements)
            {
                if (firstColumn)
                    firstColumn = false;
                else
                    builder.Append(",");

                sqlGenerator.Visit(column);
            }
        }

        /// <summary>
        /// Builds the from statement.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="requiredTableNames">Name of the required tables.</param>
        protected virtual void BuildFromStatement(StringBuilder builder, IList<string> requiredTableNames)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");

            // The root table and alias always come from PrimaryKeyField. Every join clause must
            // ultimately attach to that alias.
            builder.AppendFormat("\nFROM {0} [{1}]\n", PrimaryKeyField.TableName, PrimaryKeyField.TableAlias);

            // With optimization off, every join in JoinList is written in list order and
            // requiredTableNames is ignored, so callers may pass null.
            if (!OptimizeJoins)
            {
                foreach (JoinNode node in JoinList)
                    builder.AppendLine(node.JoinClause);
            }
            else
                CreateOptimizedJoin(builder, requiredTableNames);
        }

        /// <summary>
        /// Builds the where statement.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="builder">The builder.</param>
        /// <param name="quickSearch">The quick search.</param>
        /// <returns></returns>
        protected override bool BuildWhereStatement(IntermediateQuery query, StringBuilder builder, string quickSearch)
        {
            // The base call reports whether it already wrote a WHERE. That decides whether the
            // Active check begins with AND or WHERE.
            bool result = base.BuildWhereStatement(query, builder, quickSearch);

            if (SuppressActiveCheck)
                return result;

            // The check applies only to the root table's Active column. Joined tables are not
            // filtered here.
            builder.Append(result ? " AND" : " WHERE");
            builder.AppendFormat(CultureInfo.InvariantCulture, " [{0}].Active = 1", PrimaryKeyField.TableAlias);

            // The method returns true after adding the check, so callers can tell that a WHERE
            // clause now exists.
            return true;
        }

        /// <summary>
        /// Builds the final order by.
        /// </summary>
        /// <param name="originalOrderBy">The original order by.</param>
        /// <param name="query">The query.</param>
        /// <param name="builder">The builder.</param>
        /// <exception cref="System.ArgumentNullException">query
        /// or
        /// builder</exception>
        protected void BuildFinalOrderBy(string originalOrderBy, IntermediateQuery query, StringBuilder builder)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (builder == null)
                throw new ArgumentNullException("builder");

            bool aliasAdded = false;

            // An order-by column that is missing from the select list cannot be referred to by its
            // select alias. Such elements are flagged with IgnoreAlias, and that flag stays set on
            // the element.
            foreach (OrderByElement orderByElement in query.OrderByElements)
                if (!query.SelectElements.Any(x => x.SourceEntity.FieldAlias == orderByElement.SourceEntity.FieldAlias))
                {
                    aliasAdded = true;
                    orderByElement.IgnoreAlias = true;
                }

            // The prebuilt clause is reused only if nothing was flagged. A null original, as on
            // the non-paged paths, always rebuilds the clause from the query.
            if (!string.IsNullOrEmpty(originalOrderBy) && !aliasAdded)
                builder.Append(originalOrderBy);
            else
                BuildOrderByStatement(query, builder);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Resolves the name of the table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>Two string long array (schema name, table name)</returns>
        /// <exception cref="System.ArgumentNullException">tableName</exception>
        protected string[] ResolveTableName(string tableName)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");

            string schemaName = null;

            // The name is split only at the first dot, and only leading '[' and trailing ']' are
            // trimmed from each part. Example: "[sales].[Order]" gives ["sales", "Order"], and
            // "Order" gives [DefaultSchema or "dbo", "Order"].
            if (tableName.Contains('.'))
            {
                string[] split = tableName.Split(new char[] { '.' }, 2);

                schemaName = split[0].TrimStart('[').TrimEnd(']');
                tableName = split[1].TrimStart('[').TrimEnd(']');
            }
            else
            {
                // If an override returns null for DefaultSchema, "dbo" is used instead.
                schemaName = DefaultSchema ?? "dbo";
                tableName = tableName.TrimStart('[').TrimEnd(']');
            }

            return new string[] { schemaName, tableName };
        }

        /// <summary>
        /// Retrieves the all required table names.
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Encapsulates specific functionality.")]
        protected IList<string> RetrieveAllRequiredTableNames(IntermediateQuery query, RequiredTableModes mode)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            // A list is used instead of a set so that aliases keep the order in which they were
            // first seen. The Contains checks keep each alias only once.
            List<string> result = new List<string>();

            // Each mode is a flag, so a combined value such as Where | OrderBy collects tables
            // from each selected part in turn.
            if ((mode & RequiredTableModes.Select) == RequiredTableModes.Select)
            {
                // Default columns are included even though MergeSelectStatementWithDefaults has
                // usually added them to SelectElements already. Duplicates are skipped by the
                // Contains check.
                if (DefaultSelectPart != null && DefaultSelectPart.Count > 0)
                    foreach (SelectElement sElem in DefaultSelectPart)
                    {
                        if (!string.IsNullOrEmpty(sElem.SourceEntity.TableAlias) && !result.Contains(sElem.SourceEntity.TableAlias))
                            result.Add(sElem.SourceEntity.TableAlias);
                    }

                foreach (SelectElement sElem in query.SelectElements)
                {
                    if (!string.IsNullOrEmpty(sElem.SourceEntity.TableAlias) && !result.Contains(sElem.SourceEntity.TableAlias))
                        result.Add(sElem.SourceEntity.TableAlias);

                    // A lookup adds its own table alias, because generating the column needs that
                    // joined table as well.
                    if (sElem.SourceEntity.HasLookupDefined && !result.Contains(sElem.SourceEntity.LookupTableAlias))
                        result.Add(sElem.SourceEntity.LookupTableAlias);
                }
            }

            if ((mode & RequiredTableModes.Where) == RequiredTableModes.Where)
            {
                // RetrieveConditionElements supplies the elements here, since conditions are not
                // held in a flat list on the query the way select and order-by elements are.
                foreach (ConditionElement condElem in query.RetrieveConditionElements())
                {
                    if (!string.IsNullOrEmpty(condElem.SourceEntity.TableAlias))
                    {
                        string tableName = condElem.SourceEntity.TableAlias;

                        if (DerivedTablesSnippets != null && DerivedTablesSnippets.ContainsKey(tableName))
                            tableName = DerivedTablesSnippets[tableName].JoinPoint;

                        if (!result.Contains(condElem.SourceEntity.TableAlias))
                            result.Add(condElem.SourceEntity.TableAlias);
                    }

                    if (condElem.SourceEntity.HasLookupDefined && !result.Contains(condElem.SourceEntity.LookupTableAlias))
                        result.Add(condElem.SourceEntity.LookupTableAlias);
                }
            }

            if ((mode & RequiredTableModes.OrderBy) == RequiredTableModes.OrderBy)
            {
                foreach (OrderByElement ordElem in query.OrderByElements)
                {
                    if (!string.IsNullOrEmpty(ordElem.SourceEntity.TableAlias) && !result.Contains(ordElem.SourceEntity.TableAlias))
                        result.Add(ordElem.SourceEntity.TableAlias);

                    if (ordElem.SourceEntity.HasLookupDefined && !result.Contains(ordElem.SourceEntity.LookupTableAlias))
                        result.Add(ordElem.SourceEntity.LookupTableAlias);
                }

                // Table aliases from the default order-by are included even when the query has its
                // own ordering, so joins used by the default ordering are still present.
                if (DefaultOrderByStatement != null)
                    foreach (OrderByElement ordElem in DefaultOrderByStatement)
                    {
                        if (!string.IsNullOrEmpty(ordElem.SourceEntity.TableAlias) && !result.Contains(ordElem.SourceEntity.TableAlias))
                            result.Add(ordElem.SourceEntity.TableAlias);
                    }
            }

            return result;
        }

        /// <summary>
        /// Creates the optimized join.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <param name="requiredTables">The required tables.</param>
        /// <exception cref="System.ArgumentNullException">builder</exception>
        /// <exception cref="System.ArgumentException"></exception>
        protected void CreateOptimizedJoin(StringBuilder builder, IList<string> requiredTables)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");

            // With no required tables, no join is written at all, including joins marked
            // AlwaysPresent.
            if (requiredTables == null || requiredTables.Count == 0)
                return;

            if (requiredTables.Count == 0 && requiredTables[0] == PrimaryKeyField.TableAlias)
                return;

            IList<JoinNode> joins = JoinList;
            bool[] arrayJoin = new bool[joins.Count];
            IDictionary presentTables = new HybridDictionary();
            IDictionary requiredTablesDict;

            // The dictionary type is chosen by size: a HybridDictionary for more than 10 aliases,
            // a ListDictionary otherwise. Add throws on a duplicate alias, so the list must
            // contain no repeats, as RetrieveAllRequiredTableNames guarantees.
            if (requiredTables.Count > 10)
                requiredTablesDict = new HybridDictionary();
            else
                requiredTablesDict = new ListDictionary();

            foreach (string table in requiredTables)
                requiredTablesDict.Add(table, null);

            // Walking from last to first needs JoinList ordered so that each join appears after
            // the join for its JoinedOnTableAlias. A join is kept if it is AlwaysPresent,
            // required, or needed by a later kept join. Its parent alias is then marked as needed.
            // Example: joins [A on P, B on A, C on P] with B required keeps B, then A, and skips
            // C.
            for (int i = joins.Count - 1; i >= 0; i--)
            {
                JoinNode join = joins[i];

                if (join.AlwaysPresent || requiredTablesDict.Contains(join.TableAlias) || presentTables.Contains(join.TableAlias))
                {
                    arrayJoin[i] = true;

                    if (!presentTables.Contains(join.JoinedOnTableAlias))
                        presentTables.Add(join.JoinedOnTableAlias, null);
                }

                // Once a join has been visited, its own alias no longer needs a provider, so it is
                // removed even if that join was not kept.
                presentTables.Remove(join.TableAlias);
            }

            // The root table comes from the FROM clause, so it never needs a join. Any alias still
            // left has no join before it that provides it.
            presentTables.Remove(PrimaryKeyField.TableAlias);

            if (presentTables.Count > 0)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "There are no joins defined with following aliases: {0}", string.Join(", ", presentTables.Keys.Cast<string>())));

            // Kept joins are written in the original forward order, so each clause follows the
            // join it depends on.
            for (int i = 0; i < joins.Count; i++)
            {
                if (arrayJoin[i])
                    builder.AppendLine(joins[i].JoinClause);
            }
        }

        /// <summary>
        /// Gets the SQL type for primary key.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        protected string GetSqlTypeForPrimaryKey(FieldValueType type)
        {
            // The key type becomes the ID_Record column type of #PagedIds, so only Integer, Long
            // and Guid keys are allowed. Any other type is rejected before any SQL is built.
            if (type != FieldValueType.Integer && type != FieldValueType.Long && type != FieldValueType.Guid)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unsupported primary key type {0}.", type));

            return TypeMapper.GetSqlServerTypeAsString(type);
        }
        #endregion
    }
}
