using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Cynevex.Framework.QueryBuilder.Core.Helpers;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Defines methods needed to construct a static search query. This means that the entity selection, join paths and complete queries are constructed at design time.
    /// </summary>
    /// <typeparam name="T">Type of the search definition entity that are consumed at runtime.</typeparam>
    public abstract class BaseStaticSearchQuery<T> : BaseSearchQuery<T> where T : class
    {
        /// <summary>
        /// Created lazily on first access and cached; the CTE name and alias it uses are relied on
        /// by BuildSimpleQuery.
        /// </summary>
        private PrimaryKeyEntityField _primaryRecordKey;

        /// <summary>
        /// Primary key field type.
        /// </summary>
        protected abstract FieldValueType PrimaryKeyFieldType { get; }

        /// <summary>
        /// A list of elements.
        /// </summary>
        protected abstract IList<StaticEntityField> ColumnEntityFields { get; }

        /// <inheritdoc />
        protected sealed override PrimaryKeyEntityField PrimaryKeyField
        {
            get
            {
                if (_primaryRecordKey == null)
                {
                    // "cte" becomes the alias and "CTE" the CTE name emitted by BuildSimpleQuery.
                    _primaryRecordKey = new PrimaryKeyEntityField("RecordID", PrimaryKeyFieldType, "cte", "CTE");
                }

                return _primaryRecordKey;
            }
        }

        /// <inheritdoc />
        public override IEnumerable<EntityField> RetrieveEntityFields(IEnumerable<string> keys)
        {
            // Static queries ignore the keys and always return every configured column.
            return ColumnEntityFields;
        }

        /// <summary>
        /// Executes backing query and returns it as <see cref="BuilderResult"/>.
        /// </summary>
        /// <param name="manipulationDefinition">Manipulation definition to be parsed.</param>
        /// <param name="quickSearch">Quick search limiting value.</param>
        /// <returns>Structure representing query.</returns>
        protected virtual BuilderResult ExecuteQuery(T manipulationDefinition, string quickSearch)
        {
            var queryBuilder = new StringBuilder(2500);
            var intermediateQuery = new IntermediateQuery();
            var staticDefinitions = ColumnEntityFields;

            // A static query with no columns fails here, before PreParse or the parser run.
            if (staticDefinitions == null || !staticDefinitions.Any())
            {
                throw new ArgumentException("No columns were specified in static query definition.");
            }

            foreach (var staticDefinitionElement in staticDefinitions)
            {
                intermediateQuery.SelectElements.Add(new SelectElement(staticDefinitionElement, false));
            }

            // PreParse runs even when manipulationDefinition is null; the dynamic definition is
            // always null for static queries.
            PreParse(null, manipulationDefinition);

            if (manipulationDefinition != null)
            {
                var parser = DefinitionParser;

                if (parser == null)
                {
                    throw new ArgumentException("Query builder component does not have definition parser defined.");
                }

                parser.ParseResultSetManipulationDefinition(intermediateQuery, manipulationDefinition);
            }

            // Default ordering is merged in after parsing, which the OFFSET/FETCH paging clause
            // requires.
            MergeOrderByStatementWithDefaults(intermediateQuery);

            Prebuild(intermediateQuery, queryBuilder);

            BuildQuerySetupPart(queryBuilder, intermediateQuery, quickSearch);

            BuildSimpleQuery(queryBuilder, intermediateQuery, !string.IsNullOrEmpty(quickSearch));

            AfterBuild(queryBuilder, intermediateQuery.ParameterizedValues);

            return new BuilderResult(WrapQueryInExecutingUserContext(queryBuilder.ToString()), intermediateQuery.ParameterizedValues);
        }

        /// <summary>
        /// Loads allowed fields without any execution of search logic.
        /// </summary>
        /// <returns>Enumeration of entity fields.</returns>
        protected virtual IEnumerable<EntityField> LoadMetadataOnly()
        {
            // Unlike ExecuteQuery, the metadata list also starts with the RecordID key column.
            yield return PrimaryKeyField;

            var staticDefinitions = ColumnEntityFields;

            if (staticDefinitions != null && staticDefinitions.Count > 0)
            {
                foreach (var staticDefinitionElement in staticDefinitions)
                {
                    yield return staticDefinitionElement;
                }
            }
        }

        /// <summary>
        /// Builds queries WITH section. This method can be overridden by descendants.
        /// </summary>
        /// <param name="builder">Query builder.</param>
        /// <param name="query">Intermediate query representation.</param>
        /// <param name="quickSearch">Quick search threshold.</param>
        protected virtual void BuildQuerySetupPart(StringBuilder builder, IntermediateQuery query, string quickSearch)
        {
        }

        /// <summary>
        /// Builds simple query that does not include any Common Table Expressions.
        /// </summary>
        /// <param name="builder">Query builder.</param>
        /// <param name="query">Intermediate query representation.</param>
        /// <param name="isQuickSearchPresent">Quick search threshold. If there is a quick search involved (no empty string)</param>
        protected virtual void BuildSimpleQuery(StringBuilder builder, IntermediateQuery query, bool isQuickSearchPresent)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            builder.AppendLine();
            // The primary key's table name is used as the CTE name, so the alias in FilterCTE and
            // in the final SELECT must match PrimaryKeyField.TableAlias.
            builder.AppendFormat(CultureInfo.InvariantCulture, ";WITH {0} AS (", PrimaryKeyField.TableName);
            builder.AppendLine();
            BuildMainSelect(builder, query, isQuickSearchPresent);
            builder.AppendLine("), FilterCTE AS (");
            builder.AppendFormat("SELECT {1}.* FROM {0} {1}", PrimaryKeyField.TableName, PrimaryKeyField.TableAlias);
            builder.AppendLine();

            BuildWhereStatement(query, builder, null);

            builder.AppendLine(")");
            // The CROSS JOIN attaches the total filtered row count, taken before paging, to every
            // returned row.
            builder.AppendFormat("SELECT {0}.*, RecordCountTable.RecordCount FROM FilterCTE {0} CROSS JOIN (SELECT COUNT(*) AS RecordCount FROM FilterCTE) AS RecordCountTable", PrimaryKeyField.TableAlias);

            BuildOrderByStatement(query, builder);

            builder.AppendLine();
            // Paging values are passed as Int64 parameters added below; Offset and FetchCount come
            // from the intermediate query.
            builder.Append("OFFSET @Offset ROWS FETCH NEXT @Count ROWS ONLY");

            AddOptimizeForUnknownQueryHint(builder);

            // The parameters are added after the SQL text, so a subclass that overrides this
            // method must keep the @Offset and @Count names.
            query.ParameterizedValues.Add(new SqlParameter() { ParameterName = "Offset", DbType = DbType.Int64, Value = query.Offset });
            query.ParameterizedValues.Add(new SqlParameter() { ParameterName = "Count", DbType = DbType.Int64, Value = query.FetchCount });
        }

        /// <summary>
        /// Adds select fields to the query via query builder.
        /// </summary>
        /// <param name="builder">Query builder.</param>
        /// <param name="query">Intermediate query structure containing query definition.</param>
        /// <param name="isQuickSearchPresent">Is quick search threshold defined.</param>
        protected abstract void BuildMainSelect(StringBuilder builder, IntermediateQuery query, bool isQuickSearchPresent);
    }
}
