using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Cynevex.Framework.QueryBuilder.Core.Generators;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Holds an inner condition element,
    /// can be contained within an outer condition
    /// </summary>
    public sealed class InnerConditionElement : WhereElement
    {
        #region Member variables

        /// <summary>
        /// The query context
        /// </summary>
        private readonly IntermediateQuery _context;

        /// <summary>
        /// Contains the conditions for this query
        /// </summary>
        /// <remarks>
        /// There cannot be two conditions or operators right after each other
        /// </remarks>
        private List<WhereElement> _innerConditions;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the inner conditions (ReadOnly).
        /// </summary>
        /// <value>The inner conditions.</value>
        public ReadOnlyCollection<WhereElement> ReadOnlyInnerConditions
        {
            get
            {
                // This wraps the live list. Later additions through AddWhereElement show up in the
                // returned view, but callers cannot modify the list.
                return InnerConditions.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public IntermediateQuery Context
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Gets the inner conditions.
        /// </summary>
        /// <value>The inner conditions.</value>
        private List<WhereElement> InnerConditions
        {
            get
            {
                if (_innerConditions == null)
                {
                    _innerConditions = new List<WhereElement>();
                }

                return _innerConditions;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InnerConditionElement"/> class.
        /// </summary>
        /// <param name="parent">The parent element.</param>
        /// <param name="userModification">if set to <c>true</c> [user modification].</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public InnerConditionElement(InnerConditionElement parent, bool userModification = false) : base(userModification)
        {
            // A nested group takes its query context from its parent, so a null parent is rejected
            // with an exception.
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            _context = parent.Context;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InnerConditionElement"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public InnerConditionElement(IntermediateQuery context) : base(false)
        {
            _context = context;
        }

        #endregion

        public override void Accept(ISqlGenerator visitor)
        {
            if (visitor == null)
            {
                return;
            }

            visitor.Visit(this);
        }


        /// <summary>
        /// Retrieves the condition elements.
        /// </summary>
        /// <param name="conditionElements">The condition elements.</param>
        public void RetrieveConditionElements(IList<ConditionElement> conditionElements)
        {
            if (conditionElements == null)
            {
                return;
            }

            // The walk goes depth first into nested groups and skips operators. For the tree A AND
            // (B OR C) it yields A, B, C.
            foreach (WhereElement element in InnerConditions)
            {
                ConditionElement currentCondition = element as ConditionElement;

                if (currentCondition != null)
                {
                    conditionElements.Add(currentCondition);
                }
                else
                {
                    InnerConditionElement innerCondition = element as InnerConditionElement;

                    if (innerCondition != null)
                    {
                        innerCondition.RetrieveConditionElements(conditionElements);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a where element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <exception cref="System.ArgumentException">Thrown exception.</exception>
        public void AddWhereElement(WhereElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // The list must alternate condition, operator, condition. Even positions (0, 2, ...)
            // accept a condition or a nested group. Odd positions accept only AND or OR. So with 3
            // items stored, the next item must be a condition.
            if ((InnerConditions.Count % 2 == 0) && !(element is ConditionElement) && !(element is InnerConditionElement))
            {
                throw new ArgumentException("Expected condition element");
            }

            if ((InnerConditions.Count % 2 == 1) && !(element is OperatorElement))
            {
                throw new ArgumentException("Expected operator element");
            }

            // The alternation rule does not stop a list from ending on an operator, such as A AND,
            // so generators must handle a trailing operator.
            InnerConditions.Add(element);
        }

        /// <summary>
        /// Determines whether this instance is empty.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEmpty()
        {
            // This checks the field directly so that the lazy getter does not allocate a list.
            return (_innerConditions == null || _innerConditions.Count == 0);
        }
    }
}
