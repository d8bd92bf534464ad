namespace Cynevex.Framework.Core.Enumerations
{
    #region Using Directives

    using System;

    #endregion Using Directives

    /// <summary>
    /// Directions in which an entity property is mapped.
    /// </summary>
    [Flags]
    public enum EntityPropertyMappingOptions
    {
        /// <summary>
        /// Loaded from the data.
        /// </summary>
        Load = 1,

        /// <summary>
        /// Saved to the data.
        /// </summary>
        Save = 2,

        /// <summary>
        /// Loaded and saved.
        /// </summary>
        InputOutput = Load | Save
    }
}
