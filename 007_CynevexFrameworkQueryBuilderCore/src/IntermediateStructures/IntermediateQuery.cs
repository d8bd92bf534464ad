using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Cynevex.Framework.QueryBuilder.Core.Generators;
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Contains an intermediate query representation containing convenient code
    /// for manipulating a query
    /// </summary>
    public sealed class IntermediateQuery
    {
        #region Member variables

        /// <summary>
        /// The maximum number of rows to return
        /// </summary>
        private int? _topRows;

        /// <summary>
        /// Holds the items included in the SELECT clause
        /// </summary>
        private IList<SelectElement> _selectElements;

        /// <summary>
        /// Holds the WHERE clause
        /// </summary>
        private InnerConditionElement _whereElement;

        /// <summary>
        /// Holds the ORDER BY clause
        /// </summary>
        private List<OrderByElement> _orderByElements;

        /// <summary>
        /// Holds the parameterised values
        /// </summary>
        private List<SqlParameter> _parameterizedValues;

        /// <summary>
        /// This stays null when the parameterless constructor is used, so consumers must check for
        /// null before calling it.
        /// </summary>
        private readonly Func<string, DerivedTableSubquery> _derivedTableSnippetDelegate;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the max number of rows result set
        /// </summary>
        /// <value>The max number of rows result set.</value>
        public int? TopRows
        {
            get
            {
                return _topRows;
            }

            set
            {
                // Only positive values are stored. Null, zero or a negative value leaves the
                // previous limit unchanged rather than clearing it, so once TopRows is set it
                // cannot be reset to null.
                if (value.HasValue && value > 0)
                {
                    _topRows = value;
                }
            }
        }

        /// <summary>
        /// The number of rows to skip in the query (for paging).
        /// </summary>
        /// <value>The offset.</value>
        public long Offset { get; set; }

        /// <summary>
        /// The number of rows to include in the page.
        /// </summary>
        /// <value>The number of rows.</value>
        public long FetchCount { get; set; }

        /// <summary>
        /// Gets the select elements
        /// </summary>
        /// <value>The select elements.</value>
        public IList<SelectElement> SelectElements
        {
            get
            {
                // The collections are created lazily on first access, so these getters never
                // return null. Reading one also allocates it.
                if (_selectElements == null)
                {
                    _selectElements = new List<SelectElement>();
                }

                return _selectElements;
            }
        }

        /// <summary>
        /// Gets the WHERE clause.
        /// </summary>
        /// <value>The where element.</value>
        public InnerConditionElement WhereElement
        {
            get
            {
                // The root WHERE element is bound to this query as its context. Nested conditions
                // inherit that context from their parent.
                if (_whereElement == null)
                {
                    _whereElement = new InnerConditionElement(this);
                }

                return _whereElement;
            }
        }

        /// <summary>
        /// Gets the ORDER BY clause
        /// </summary>
        /// <value>The order by elements.</value>
        public IList<OrderByElement> OrderByElements
        {
            get
            {
                if (_orderByElements == null)
                {
                    _orderByElements = new List<OrderByElement>();
                }

                return _orderByElements;
            }
        }

        /// <summary>
        /// Returns a list of the parameterized values
        /// </summary>
        /// <value>The parameterized values.</value>
        public IList<SqlParameter> ParameterizedValues
        {
            get
            {
                if (_parameterizedValues == null)
                {
                    _parameterizedValues = new List<SqlParameter>();
                }

                return _parameterizedValues;
            }
        }

        public Func<string, DerivedTableSubquery> DerivedTableSnippetDelegate
        {
            get { return _derivedTableSnippetDelegate; }
        }

        #endregion

        #region Constructor(s)

        public IntermediateQuery()
        {
            _derivedTableSnippetDelegate = null;
        }

        public IntermediateQuery(Func<string, DerivedTableSubquery> derivedTableSnippetDelegate)
        {
            _derivedTableSnippetDelegate = derivedTableSnippetDelegate;
        }

        #endregion

        /// <summary>
        /// This returns every condition in the WHERE tree, including those in nested groups,
        /// flattened in tree order. Operators and grouping are dropped. It returns an empty
        /// sequence when there is no filter, and it creates the WHERE element if it does not exist
        /// yet.
        /// </summary>
        public IEnumerable<ConditionElement> RetrieveConditionElements()
        {
            List<ConditionElement> conditionElements = new List<ConditionElement>();
            WhereElement.RetrieveConditionElements(conditionElements);

            return conditionElements;
        }

    }

}
