using Cynevex.Framework.QueryBuilder.Core.Generators;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Holds the WHERE clause element. A base class for
    /// condition, operator or inner condition wherelements
    /// </summary>
    public abstract class WhereElement : IntermediateInstruction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WhereElement"/> class.
        /// </summary>
        /// <param name="userModification">if set to <c>true</c> [user modification].</param>
        protected WhereElement(bool userModification) : base(userModification) { }
    }

}
