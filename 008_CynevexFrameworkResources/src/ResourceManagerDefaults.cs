/*
 * Exposes a shared default language value from a type whose private constructor blocks
 * instantiation.
 */
namespace Cynevex.Framework.Resources
{

    public sealed class ResourceManagerDefaults
    {
        #region Public Constants

        public static readonly string DefaultLanguage = string.Empty;

        #endregion

        #region Construction

        private ResourceManagerDefaults()
        {
        }

        #endregion
    }
}
