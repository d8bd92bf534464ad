namespace Cynevex.Framework.Core.Attributes
{
    #region Using Directives

    using System;

    #endregion Using Directives

    /// <summary>
    /// The OverrideSecurityAttribute decorates methods in order to bypass security checks
    /// [OverrideSecurity("DbSecurityAttribute","CheckActionPermitted")]
    ///  
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class OverrideSecurityAttribute : Attribute
    {
        #region Methods

        /// <summary>
        /// Creates an instance of the OverrideSecurityAttribute class.
        /// </summary>
        /// <param name="justification">The justification.</param>
        public OverrideSecurityAttribute(string justification)
        {
            // Stored as given, and null or empty is accepted because nothing checks it.
            // AllowMultiple is false, so a method carries at most one justification.
            _justification = justification;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets the Justification.
        /// </summary>
        public string Justification
        {
            get
            {
                return _justification;
            }
        }

        #endregion Properties

        #region Fields

        private string _justification;

        #endregion Fields
    }
}
