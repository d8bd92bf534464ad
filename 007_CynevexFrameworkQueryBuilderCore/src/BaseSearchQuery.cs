using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using Cynevex.Framework.QueryBuilder.Core.Generators;
using Cynevex.Framework.QueryBuilder.Core.Helpers;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using Cynevex.Framework.QueryBuilder.Core.Parsers;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Query building logic shared by dynamic and static search queries: the WHERE and ORDER BY
    /// parts, the SQL generator, the temporary tables and the executing user context.
    /// </summary>
    /// <typeparam name="T">Type of the search definition entity that are consumed at runtime.</typeparam>
    public abstract class BaseSearchQuery<T> : ISearchQueryContext, ISecurityContext where T : class
    {
        #region Constants
        /// <summary>
        /// Name of the parameter that carries the executing user name.
        /// </summary>
        protected const string ExecutingContextUserNameParameterName = "ExecutingContextUserName";
        #endregion

        #region Fields
        /// <summary>
        /// Temporary tables created by the query being built; AfterBuild drops them.
        /// </summary>
        private readonly List<string> _temporaryTables = new List<string>();
        #endregion

        #region Properties
        /// <summary>
        /// Gets the primary key field; its table is the one the query selects from.
        /// </summary>
        protected abstract PrimaryKeyEntityField PrimaryKeyField { get; }

        /// <summary>
        /// Gets the parser of the definitions; none by default.
        /// </summary>
        protected virtual IDefinitionParser<T> DefinitionParser { get { return null; } }

        /// <summary>
        /// Gets the derived table subqueries by table alias; none by default.
        /// </summary>
        protected virtual IDictionary<string, DerivedTableSubquery> DerivedTablesSnippets { get { return null; } }

        /// <summary>
        /// Gets the ordering used when the query has none of its own; none by default.
        /// </summary>
        protected virtual IList<OrderByElement> DefaultOrderByStatement { get { return null; } }

        /// <summary>
        /// Gets name for executing context - usually username. When set, the query runs as this
        /// database user; null by default.
        /// </summary>
        public virtual string ExecutingContextUserName { get { return null; } }
        #endregion

        #region ISearchQueryContext
        /// <inheritdoc />
        public abstract IEnumerable<EntityField> RetrieveEntityFields(IEnumerable<string> keys);
        #endregion

        #region Build steps
        /// <summary>
        /// Called before the definitions are parsed.
        /// </summary>
        protected virtual void PreParse(T dynamicDefinition, T manipulationDefinition)
        {
        }

        /// <summary>
        /// Called before the statement is built into <paramref name="builder"/>.
        /// </summary>
        protected virtual void Prebuild(IntermediateQuery query, StringBuilder builder)
        {
        }

        /// <summary>
        /// Called after the statement is built: drops the temporary tables it created and adds
        /// the executing user name parameter.
        /// </summary>
        protected virtual void AfterBuild(StringBuilder builder, IList<SqlParameter> parameters)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");

            foreach (string table in _temporaryTables)
            {
                builder.AppendLine();
                builder.AppendFormat(CultureInfo.InvariantCulture, "DROP TABLE #{0};", table);
            }

            _temporaryTables.Clear();
            AddExecutingContextParameter(parameters);
        }

        /// <summary>
        /// Uses the default ordering when the query has no ordering of its own, and the primary
        /// key when there is neither, since OFFSET/FETCH paging needs an ORDER BY.
        /// </summary>
        protected virtual void MergeOrderByStatementWithDefaults(IntermediateQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (query.OrderByElements.Count == 0 && DefaultOrderByStatement != null)
                foreach (OrderByElement element in DefaultOrderByStatement)
                    query.OrderByElements.Add(element);

            if (query.OrderByElements.Count == 0)
                query.OrderByElements.Add(new OrderByElement(PrimaryKeyField, null));
        }

        /// <summary>
        /// Writes the WHERE clause of the query's conditions and of the quick search.
        /// </summary>
        /// <returns><c>true</c> when a WHERE clause was written.</returns>
        protected virtual bool BuildWhereStatement(IntermediateQuery query, StringBuilder builder, string quickSearch)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (builder == null)
                throw new ArgumentNullException("builder");

            bool result = false;

            if (!query.WhereElement.IsEmpty())
            {
                builder.Append(" WHERE ");
                GetSqlGeneratorInstance(builder, query).Visit(query.WhereElement);
                result = true;
            }

            // The quick search text is looked for in the selected text columns of the primary
            // table, which every FROM clause holds.
            if (!string.IsNullOrEmpty(quickSearch))
            {
                var columns = query.SelectElements.Select(x => x.SourceEntity)
                    .Where(x => x.HasAccess && !x.HasLookupDefined && x.ValueType == FieldValueType.String && x.TableAlias == PrimaryKeyField.TableAlias)
                    .ToList();

                if (columns.Count > 0)
                {
                    QueryBuilderHelper.CreateQueryParameter(QueryBuilderHelper.EscapeStringForUseInLike(quickSearch), FieldValueType.String, QueryBuilderHelper.QuickSearchParameterName, query.ParameterizedValues);

                    builder.Append(result ? " AND (" : " WHERE (");
                    builder.Append(string.Join(" OR ", columns.Select(x => string.Format(CultureInfo.InvariantCulture, "[{0}].{1} LIKE ('%'+ @{2} +'%')", x.TableAlias, x.FieldName, QueryBuilderHelper.QuickSearchParameterName))));
                    builder.Append(")");
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the ORDER BY clause of the query's ordering; nothing when it has none.
        /// </summary>
        protected virtual void BuildOrderByStatement(IntermediateQuery query, StringBuilder builder)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (builder == null)
                throw new ArgumentNullException("builder");

            if (query.OrderByElements.Count == 0)
                return;

            builder.Append("\nORDER BY ");

            ISqlGenerator sqlGenerator = GetSqlGeneratorInstance(builder, query);

            for (int i = 0; i < query.OrderByElements.Count; i++)
            {
                if (i > 0)
                    builder.Append(", ");

                sqlGenerator.Visit(query.OrderByElements[i]);
            }
        }

        /// <summary>
        /// Returns the SQL generator that writes into <paramref name="builder"/> and adds the values
        /// to the query's parameters.
        /// </summary>
        protected virtual ISqlGenerator GetSqlGeneratorInstance(StringBuilder builder, IntermediateQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            ISqlGenerator sqlGenerator = new DefaultSqlGenerator();
            sqlGenerator.Setup(builder, query.ParameterizedValues);

            return sqlGenerator;
        }

        /// <summary>
        /// Ends the statement with the OPTIMIZE FOR UNKNOWN hint.
        /// </summary>
        protected static void AddOptimizeForUnknownQueryHint(StringBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException("builder");

            builder.Append("\nOPTION (OPTIMIZE FOR UNKNOWN);");
        }

        /// <summary>
        /// Records a temporary table (name without #) that the statement creates.
        /// </summary>
        protected void AddTemporaryTable(string tableName)
        {
            if (!_temporaryTables.Contains(tableName))
                _temporaryTables.Add(tableName);
        }

        /// <summary>
        /// Runs the statement as the executing context user, when one is set; the name is passed
        /// in the ExecutingContextUserName parameter.
        /// </summary>
        protected virtual string WrapQueryInExecutingUserContext(string sql)
        {
            if (string.IsNullOrEmpty(ExecutingContextUserName))
                return sql;

            return string.Format(CultureInfo.InvariantCulture, "EXECUTE AS USER = @{0};\n{1}\nREVERT;", ExecutingContextUserNameParameterName, sql);
        }

        /// <summary>
        /// Adds the parameter that WrapQueryInExecutingUserContext refers to, when a user is set.
        /// </summary>
        protected void AddExecutingContextParameter(IList<SqlParameter> parameters)
        {
            if (parameters != null && !string.IsNullOrEmpty(ExecutingContextUserName))
                QueryBuilderHelper.CreateQueryParameter(ExecutingContextUserName, FieldValueType.String, ExecutingContextUserNameParameterName, parameters);
        }
        #endregion
    }
}
