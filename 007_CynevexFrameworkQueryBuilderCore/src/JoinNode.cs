using Cynevex.Framework.QueryBuilder.Core.Helpers;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Defines a context to connect tables in a join
    /// </summary>
    public sealed class JoinNode
    {
        /// <summary>
        /// Creates a default join node
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="tableAlias">The table alias.</param>
        /// <param name="joinedOnTableAlias">The joined on table alias.</param>
        /// <param name="joinClause">The join clause.</param>
        /// <param name="alwaysPresent">if set to <c>true</c> [always present].</param>
        /// <returns>A join node</returns>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public static JoinNode CreateDefaultJoinNode(string tableName, string tableAlias, string joinedOnTableAlias, string joinClause, bool alwaysPresent = false)
        {
            // Each string argument must be non-null and non-empty. Otherwise an ArgumentException
            // naming the parameter is thrown, before either alias is validated.
            if (string.IsNullOrEmpty(tableName)) { throw new ArgumentException("Argument is null or empty.", "tableName"); }
            if (string.IsNullOrEmpty(tableAlias)) { throw new ArgumentException("Argument is null or empty.", "tableAlias"); }
            if (string.IsNullOrEmpty(joinedOnTableAlias)) { throw new ArgumentException("Argument is null or empty.", "joinedOnTableAlias"); }
            if (string.IsNullOrEmpty(joinClause)) { throw new ArgumentException("Argument is null or empty.", "joinClause"); }

            // Both aliases must pass the shared alias validation, because they are the names the
            // generated join refers to.
            QueryBuilderHelper.ValidateAlias(tableAlias);
            QueryBuilderHelper.ValidateAlias(joinedOnTableAlias);

            // A null joined-on column marks this as a default join, since IsCodeListJoin is true
            // only when that column is set.
            return new JoinNode(tableName, tableAlias, joinedOnTableAlias, null, joinClause, alwaysPresent);
        }

        /// <summary>
        /// Creates a join node for code lists joins
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="tableAlias">The table alias.</param>
        /// <param name="joinedOnTableAlias">The joined on table alias.</param>
        /// <param name="joinedOnColumn">The joined on column.</param>
        /// <param name="joinClause">The join clause.</param>
        /// <returns>A join node</returns>
        public static JoinNode CreateCodeListJoinNode(string tableName, string tableAlias, string joinedOnTableAlias, string joinedOnColumn, string joinClause)
        {
            // A code list join also requires the joined-on column. A null or empty column would
            // make it look like a default join.
            if (string.IsNullOrEmpty(tableName)) { throw new ArgumentException("Argument is null or empty.", "tableName"); }
            if (string.IsNullOrEmpty(tableAlias)) { throw new ArgumentException("Argument is null or empty.", "tableAlias"); }
            if (string.IsNullOrEmpty(joinedOnTableAlias)) { throw new ArgumentException("Argument is null or empty.", "joinedOnTableAlias"); }
            if (string.IsNullOrEmpty(joinedOnColumn)) { throw new ArgumentException("Argument is null or empty.", "joinedOnColumn"); }
            if (string.IsNullOrEmpty(joinClause)) { throw new ArgumentException("Argument is null or empty.", "joinClause"); }

            QueryBuilderHelper.ValidateAlias(tableAlias);
            QueryBuilderHelper.ValidateAlias(joinedOnTableAlias);

            // Code list joins are never created as always present. Only default joins can be
            // forced into the join through alwaysPresent.
            return new JoinNode(tableName, tableAlias, joinedOnTableAlias, joinedOnColumn, joinClause, false);
        }

        /// <summary>
        /// Private Constructor.
        /// </summary>
        private JoinNode(string tableName, string tableAlias, string joinedOnTableAlias, string joinedOnColumn, string joinClause, bool alwaysPresent)
        {
            _tableName = tableName;
            _tableAlias = tableAlias;
            _joinedOnTableAlias = joinedOnTableAlias;
            _joinClause = joinClause;
            _alwaysPresent = alwaysPresent;
            _joinedOnColumn = joinedOnColumn;
        }

        #region Member variables

        // E.g. sales.order_detail
        private readonly string _tableName;

        // E.g. t1
        private readonly string _tableAlias;

        // E.g. t2
        private readonly string _joinedOnTableAlias;

        // E.g. cod_a120
        private readonly string _joinedOnColumn;

        // E.g. analysis_codelines_orderdetail_fk
        private readonly string _joinClause;

        // Specifies whether the called-for table must always be present in
        // the join. This is the case when ORDER BY clauses refer to tables.
        private readonly bool _alwaysPresent;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the alias of the table
        /// </summary>
        /// <value>The alias of the table.</value>
        public string TableAlias { get { return _tableAlias; } }

        /// <summary>
        /// Gets the name of the table
        /// </summary>
        /// <value>The name of the table.</value>
        public string TableName { get { return _tableName; } }

        /// <summary>
        /// Alias of the table that this table is joined to
        /// </summary>
        /// <value>The joined on table alias.</value>
        public string JoinedOnTableAlias { get { return _joinedOnTableAlias; } }

        /// <summary>
        /// Column name of the table that this table is joined to (for code list joins).
        /// </summary>
        /// <value>The joined on column.</value>
        public string JoinedOnColumn { get { return _joinedOnColumn; } }

        /// <summary>
        /// The join clause for the join
        /// </summary>
        /// <value>The join clause.</value>
        public string JoinClause { get { return _joinClause; } }

        /// <summary>
        /// Indicates whether the table should always be joined
        /// </summary>
        /// <value><c>true</c> if [always present]; otherwise, <c>false</c>.</value>
        public bool AlwaysPresent { get { return _alwaysPresent; } }

        /// <summary>
        /// Indicates whether this is a code list join
        /// </summary>
        /// <value><c>true</c> if this instance is code list join; otherwise, <c>false</c>.</value>
        public bool IsCodeListJoin { get { return _joinedOnColumn != null; } }

        #endregion

    }
}
