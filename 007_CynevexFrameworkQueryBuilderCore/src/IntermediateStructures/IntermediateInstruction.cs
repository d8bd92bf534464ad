using Cynevex.Framework.QueryBuilder.Core.Generators;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Implementation of the Visitor pattern for SQL Server filters conversion
    /// </summary>
    public abstract class IntermediateInstruction
    {
        /// <summary>
        /// This is set once at construction. Shared instances such as the AND and OR operators
        /// always report false.
        /// </summary>
        private readonly bool _userModification;

        public abstract void Accept(ISqlGenerator visitor);

        /// <summary>
        /// Gets the source entity.
        /// </summary>
        /// <value>The source entity.</value>
        public virtual EntityField SourceEntity
        {
            // The base returns null. Only subclasses that refer to a field override this, so
            // callers must allow for null, for example for operators and groups.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the is user modification instruction.
        /// If true, this instruction was created as a result of user modification of the report nodes (e.g.
        /// because the user filtered on a column or added a column to the grid)
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is user modification instruction; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserModificationInstruction
        {
            get
            {
                return _userModification;
            }
        }

        /// <summary>
        /// Protected constructor.
        /// </summary>
        /// <param name="userModification">if set to <c>true</c> [user modification].</param>
        protected IntermediateInstruction(bool userModification)
        {
            _userModification = userModification;
        }

    }

}
