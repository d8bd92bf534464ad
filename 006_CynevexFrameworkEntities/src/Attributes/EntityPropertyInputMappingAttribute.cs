using System;

namespace Cynevex.Framework.Entities.Attributes
{
    /// <summary>
    /// Gets or sets a value that specifies entity's property input mapping behaviour.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class EntityPropertyInputMappingAttribute : Attribute
    {
        /// <summary>
        /// Defines whether to skip mapping input values from an untyped dataset.
        /// </summary>
        private bool _skipMapping;

        /// <summary>
        /// Initializes a new instance of the EntityPropertyInputMappingAttribute class.
        /// </summary>
        /// <param name="skipMapping">Defines whether to skip mapping input values from an untyped dataset.</param>
        public EntityPropertyInputMappingAttribute(bool skipMapping)
        {
            // The value is fixed here and has no setter. EntityBase.State carries true, which
            // marks it to be skipped when input values are mapped from an untyped dataset.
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
