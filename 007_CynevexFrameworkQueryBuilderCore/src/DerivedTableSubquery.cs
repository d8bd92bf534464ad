/*
 * Pairs a join point with a SQL subquery format string whose {0} DefaultSqlGenerator fills with
 * rendered filter text.
 */
namespace Cynevex.Framework.QueryBuilder.Core
{
    public class DerivedTableSubquery
    {
        public string JoinPoint { get; protected set; }
        public string SqlSubquery { get; protected set; }

        public DerivedTableSubquery(string joinPoint, string sqlSubquery)
        {
            JoinPoint = joinPoint;
            SqlSubquery = sqlSubquery;
        }
    }
}
