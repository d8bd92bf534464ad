/*
 * Holds the finished output of query building: the SQL text and the SqlParameter objects it refers
 * to. Both are fixed at construction and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Cynevex.Framework.QueryBuilder.Core
{
    public sealed class BuilderResult
    {
        private readonly string _sqlQuery;
        private readonly IEnumerable<SqlParameter> _parameters;

        public BuilderResult(string sqlQuery, IEnumerable<SqlParameter> parameters)
        {
            if (sqlQuery == null)
            {
                throw new ArgumentNullException("sqlQuery");
            }

            // A null parameter list becomes an empty sequence, so Parameters is never null. A null
            // query is rejected instead.
            if (parameters == null)
            {
                parameters = Enumerable.Empty<SqlParameter>();
            }

            _sqlQuery = sqlQuery;
            _parameters = parameters;
        }

        public string SqlQuery
        {
            get { return _sqlQuery; }
        }

        public IEnumerable<SqlParameter> Parameters
        {
            get { return _parameters; }
        }
    }
}
