using System;
using Cynevex.Framework.QueryBuilder.Core.Generators;
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Holds an  element in the ORDER BY clause
    /// </summary>
    public sealed class OrderByElement : IntermediateInstruction
    {
        /// <summary>
        /// Specifies the entity to order by
        /// </summary>
        private readonly EntityField _sourceEntity;

        /// <summary>
        /// Specifies the order direction
        /// </summary>
        private readonly bool _descending;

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
        /// Gets a value indicating whether this <see cref="OrderByElement"/> is descending.
        /// </summary>
        /// <value><c>true</c> if descending; otherwise, <c>false</c>.</value>
        public bool Descending
        {
            get
            {
                return _descending;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore alias].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [ignore alias]; otherwise, <c>false</c>.
        /// </value>
        public bool IgnoreAlias { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderByElement"/> class.
        /// </summary>
        /// <param name="entityField">The entity field.</param>
        /// <param name="orderDirection">The order direction.</param>
        /// <param name="userModification"><c>true</c> when the user modified the order by, <c>false</c> otherwise.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "This code will not be consumed in such a way that this will cause problems.")]
        public OrderByElement(EntityField entityField, string orderDirection, bool userModification = false)
            : base(userModification)
        {
            _sourceEntity = entityField;

            bool desc = false;

            // Only DESC, in any case, sorts descending. Null, empty text, ASC or any other text
            // gives ascending order.
            if ("DESC".Equals(orderDirection, StringComparison.OrdinalIgnoreCase))
            {
                desc = true;
            }

            _descending = desc;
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
