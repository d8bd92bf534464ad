/*
 * Fixed table name and alias shared across query building.
 */
namespace Cynevex.Framework.QueryBuilder.Core
{
    public static class StaticSearchQueryConstants
    {
        public const string QueryTableName = "CTE";

        public const string QueryTableAlias = "cte";
    }
}
