using Cynevex.Framework.QueryBuilder.Core.Generators;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Holds an operator element in a where clause
    /// </summary>
    public sealed class OperatorElement : WhereElement
    {
        #region Declarations

        /// <summary>
        /// Holds an AND operator
        /// </summary>
        /// <remarks>
        /// Only two possible operator combinations needed, AND or OR. Use these statically instead of creating a new operator each time
        /// </remarks>
        private static readonly OperatorElement _operatorAND = new OperatorElement(OperatorElementType.And);

        /// <summary>
        /// Holds an OR operator
        /// </summary>
        /// <remarks>
        /// Only two possible operator combinations needed, AND or OR. Use these statically instead of creating a new operator each time
        /// </remarks>
        private static readonly OperatorElement _operatorOR = new OperatorElement(OperatorElementType.Or);

        #endregion

        #region Member variables

        /// <summary>
        /// Holds the type of operator
        /// </summary>
        private readonly OperatorElementType _operatorType;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the AND OperatorElement
        /// </summary>
        /// <value>The and.</value>
        public static OperatorElement And
        {
            get
            {
                return _operatorAND;
            }
        }

        /// <summary>
        /// Returns the OR OperatorElement
        /// </summary>
        /// <value>The or.</value>
        public static OperatorElement Or
        {
            get
            {
                return _operatorOR;
            }
        }

        /// <summary>
        /// Returns the type of this OperatorElement (either And or Or)
        /// </summary>
        /// <value>The type of the operator.</value>
        public OperatorElementType OperatorType
        {
            get
            {
                return _operatorType;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a new OperatorElement, private to control the two instances of this object
        /// </summary>
        /// <param name="type">The type.</param>
        private OperatorElement(OperatorElementType type)
            : base(false)
        {
            // Operators are never marked as user modifications, because the two instances are
            // shared by every query.
            _operatorType = type;
        }

        #endregion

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
