using Cynevex.Framework.QueryBuilder.Core.Generators;
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Holds a select element. An element in the SELECT clause
    /// </summary>
    public sealed class SelectElement : IntermediateInstruction
    {
        /// <summary>
        /// Specifies the entity to select
        /// </summary>
        private readonly EntityField _sourceEntity;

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
        /// Initializes a new instance of the <see cref="SelectElement"/> class.
        /// </summary>
        /// <param name="entityField">The entity field.</param>
        /// <param name="userModification">if set to <c>true</c> [user modification].</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public SelectElement(EntityField entityField, bool userModification = false)
            : base(userModification)
        {
            // The entity field is not checked, so a null field is stored and returned by
            // SourceEntity.
            _sourceEntity = entityField;
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(ISqlGenerator visitor)
        {
            // A null visitor is ignored and no exception is thrown. Every element type follows
            // this convention.
            if (visitor == null)
            {
                return;
            }

            visitor.Visit(this);
        }
    }

}
