using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Interface for executing dynamic search queries.
    /// </summary>
    public interface IDynamicSearchQuery<T> : ISecurityContext
    {
        /// <summary>
        /// Returns table alias mappings that can be used when constructing dynamic query definitions.
        /// </summary>
        IEnumerable<TableAliasMapping> RetrieveTableAliasMappings();

        /// <summary>
        /// Executes dynamic query defined in param <paramref name="dynamicDefinition"/> by use of quick search <paramref name="quickSearch"/> with result set manipulation by <paramref name="manipulationDefinition"/>.
        /// </summary>
        /// <param name="createNewConnection">Function delegate that is invoked to retrieve database connection. Required argument.</param>
        /// <param name="result">Output argument containing result as a set of columns from query and content of query results.</param>
        /// <param name="dynamicDefinition">Query definition containing SELECT, WHERE and ORDER BY clauses.</param>
        /// <param name="manipulationDefinition">Result set manipulation part of the query definition for retrieving single page of records.</param>
        /// <param name="quickSearch">Quick search parameter for executing search query.</param>
        /// <param name="metadataOnly">Specify wheter query should be executed only for retrieving its metadata (column names and data types) or with complete data.</param>
        void Execute(Func<DbConnection> createNewConnection, DataTable result, T dynamicDefinition, T manipulationDefinition, string quickSearch, bool metadataOnly);
    }
}
