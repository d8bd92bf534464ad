using System;

using System.Data.Common;
using System.Data;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Interface for executing static search queries.
    /// </summary>
    public interface IStaticSearchQuery<T> : ISecurityContext
    {
        /// <summary>
        /// Executes static query defined in param <paramref name="manipulationDefinition"/> by use of quick search <paramref name="quickSearch"/>.
        /// </summary>
        /// <param name="createNewConnection">Function delegate that is invoked to retrieve database connection. Required argument.</param>
        /// <param name="result">Output argument containing result as a set of columns from query and content of query results.</param>
        /// <param name="manipulationDefinition">Definition containing query text with placeholders.</param>
        /// <param name="quickSearch">Quick search parameter for executing search query.</param>
        /// <param name="metadataOnly">Specify wheter query should be executed only for retrieving its metadata (column names and data types) or with complete data.</param>
        void Execute(Func<DbConnection> createNewConnection, DataTable result, T manipulationDefinition, string quickSearch, bool metadataOnly);
    }
}
