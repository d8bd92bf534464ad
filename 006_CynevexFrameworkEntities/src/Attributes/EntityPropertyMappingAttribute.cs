using Cynevex.Framework.Core.Enumerations;
using System;

namespace Cynevex.Framework.Entities.Attributes
{
    /// <summary>
    /// Gets or sets a value that specifies entity's property mapping behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class EntityPropertyMappingAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the EntityPropertyMappingAttribute class.
        /// </summary>
        public EntityPropertyMappingAttribute()
            : this(EntityPropertyMappingOptions.InputOutput)
        {
        }

        /// <summary>
        /// Initializes a new instance of the EntityPropertyMappingAttribute class.
        /// </summary>
        /// <param name="options">Options that specifies property mapping behaviour.</param>
        public EntityPropertyMappingAttribute(EntityPropertyMappingOptions options)
        {
            // The parameterless constructor passes InputOutput, so a bare [EntityPropertyMapping]
            // asks for both directions. Options has a private setter, so it keeps the value given
            // at construction.
            this.Options = options;
        }

        /// <summary>
        /// Gets a value of Options.
        /// </summary>
        public EntityPropertyMappingOptions Options { get; private set; }
    }
}
