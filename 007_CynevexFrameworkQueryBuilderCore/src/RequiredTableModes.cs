using System;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Identifies required tables.
    /// </summary>
    [Flags]
    public enum RequiredTableModes
    {
        /// <summary>
        /// No aliases of tables required, skip join statements development.
        /// </summary>
        None = 0,

        /// <summary>
        /// Mark join tables to cover select part of query.
        /// </summary>
        Select = 1,

        /// <summary>
        /// Mark join tables to cover where part of query.
        /// </summary>
        Where = 2,

        /// <summary>
        /// Mark join tables to cover orderby part of query.
        /// </summary>
        OrderBy = 4,

        /// <summary>
        /// Define all joins.
        /// </summary>
        All = Select | Where | OrderBy
    }
}
