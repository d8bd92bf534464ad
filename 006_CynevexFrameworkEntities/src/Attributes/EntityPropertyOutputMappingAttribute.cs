using System;

namespace Cynevex.Framework.Entities.Attributes
{
    /// <summary>
    /// Gets or sets a value that specifies entity's property output mapping behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class EntityPropertyOutputMappingAttribute : Attribute
    {
        /// <summary>
        /// Defines whether to skip mapping entities into an untyped dataset.
        /// </summary>
        private bool _skipMapping;

        /// <summary>
        /// Initializes a new instance of the EntityPropertyOutputMappingAttribute class.
        /// </summary>
        /// <param name="skipMapping">Defines whether to skip mapping entities into an untyped dataset.</param>
        public EntityPropertyOutputMappingAttribute(bool skipMapping)
        {
            // The value is fixed here and has no setter. EntityBase.State carries true, which
            // marks it to be skipped when entities are mapped out into an untyped dataset.
            this._skipMapping = skipMapping;
        }

        /// <summary>
        /// Gets a value of _skipMapping.
        /// </summary>
        public bool SkipMapping
        {
            get { return this._skipMapping; }
        }
    }
}
