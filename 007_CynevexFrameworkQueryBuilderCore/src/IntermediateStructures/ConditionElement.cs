using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cynevex.Framework.QueryBuilder.Core.Generators;
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// A condition element in the WHERE clause
    /// </summary>
    public sealed class ConditionElement : WhereElement
    {
        #region Member variables

        /// <summary>
        /// Specifies the entity to compare
        /// </summary>
        private readonly EntityField _sourceEntity;

        /// <summary>
        /// Specifies the operator
        /// </summary>
        private readonly FilterType _filterType;

        /// <summary>
        /// Contains the value(s)
        /// </summary>
        private readonly IList<object> _values;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the source entity.
        /// </summary>
        /// <value>The source entity.</value>
        public override EntityField SourceEntity
        {
            get
            {
                return _sourceEntity;
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                // An empty value list gives null here instead of throwing an exception, so
                // single-value filters read as null when no value was given.
                if (_values.Count == 0)
                {
                    return null;
                }

                return _values[0];
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public IEnumerable<object> Values
        {
            get
            {
                return _values;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has values.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has values; otherwise, <c>false</c>.
        /// </value>
        public bool HasValues
        {
            get
            {
                return _values.Count > 0;
            }
        }

        /// <summary>
        /// Gets the type of the filter.
        /// </summary>
        /// <value>The type of the filter.</value>
        public FilterType FilterType
        {
            get
            {
                return _filterType;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionElement"/> class.
        /// </summary>
        /// <param name="entityField">The entity field.</param>
        /// <param name="filterType">Type of the filter.</param>
        /// <param name="value">The value.</param>
        /// <param name="userModification">if set to <c>true</c> [user modification].</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public ConditionElement(EntityField entityField, FilterType filterType, object value, bool userModification = false)
            : base(userModification)
        {
            _sourceEntity = entityField;
            _filterType = filterType;
            // A null value gives an empty list, not a list holding null, so HasValues is false.
            _values = value != null ? new ReadOnlyCollection<object>(new[] { value }) : new ReadOnlyCollection<object>(new object[0]);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionElement"/> class.
        /// </summary>
        /// <param name="entityField">The entity field.</param>
        /// <param name="filterType">Type of the filter.</param>
        /// <param name="values">The values.</param>
        /// <param name="userModification"><c>true</c> when the user changed the condition, <c>false</c> otherwise.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public ConditionElement(EntityField entityField, FilterType filterType, IEnumerable<object> values, bool userModification = false)
            : base(userModification)
        {
            _sourceEntity = entityField;
            _filterType = filterType;
            // The values are copied into a new list, so later changes to the caller's sequence do
            // not affect this condition. A null sequence gives no values. Null items inside a
            // non-null sequence are kept.
            _values = values != null ? new ReadOnlyCollection<object>(new List<object>(values)) : new ReadOnlyCollection<object>(new object[0]);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(ISqlGenerator visitor)
        {
            if (visitor == null)
            {
                return;
            }

            visitor.Visit(this);
        }
    }
}
