namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;

    #endregion Using Directives

    /// <summary>
    /// Helper class
    /// </summary>
    public sealed class Helper
    {
        #region Constructors and Destructors

        private Helper() 
        { 
        }

        #endregion Constructors and Destructors

        #region Methods

        /// <summary>
        /// Gets the TryParse method of the specified type and invokes it.
        /// </summary>
        /// <typeparam name="T">Type to parse</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>parsed value</returns>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "TryParse", Justification = "TryParse is a method")]
        public static T SaveParse<T>(string value)
        {
            T result;
            result = default(T);
            Type type = typeof(T);

            // Looks up a public TryParse(string, out T). Types without one, such as string, fail
            // here with InvalidOperationException.
            MethodInfo tryParse = type.GetMethod("TryParse", new[] { typeof(string), typeof(T).MakeByRefType() });
            if (tryParse == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Type doesn't implement TryParse(string, ref {0}).", type));
            }

            // Parse in the invariant culture, as InvariantToString writes; TryParse itself reads
            // the current culture.
            object[] callParams = new object[] { value, result };
                
            // The caller's culture is saved and put back in finally, even if Invoke throws, so the
            // thread is not left in the invariant culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            bool success;
            try
            {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                success = (bool)tryParse.Invoke(
                                            type,
                                            BindingFlags.InvokeMethod,
                                            null,
                                            callParams,
                                            CultureInfo.InvariantCulture);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            if (success)
            {
                // Reflection writes the out argument back into callParams[1], so the parsed value
                // has to be read from the array.
                result = (T)callParams[1];
            }
            else
            {
                // Failure throws rather than returning default(T). Example: SaveParse<int>("1,5")
                // throws, because integer parsing accepts no group separator.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Parsing type '{0}' form '{1}' failed.", type, value));
            }

            return result;
        }

        /// <summary>
        /// Gets the string from value, by calling ToString() with CulturInfo.InveriantCulture
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>invariant string</returns>
        public static string InvariantToString(object value)
        {
            // Null is rejected up front, so a string is always returned for any non-null value.
            if(value == null)
            {
                throw new ArgumentNullException("value", "InvarianToString cannot be called for null value");
            }

            // Invariant     
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Forces the cast.
        /// </summary>
        /// <typeparam name="T">new type</typeparam>
        /// <param name="value">The value.</param>
        /// <returns>new type</returns>
        public static T ForceCast<T>(object value)
        {
            // Throws InvalidCastException when value is not a T. Null gives null for reference
            // types and throws NullReferenceException when unboxed to a value type.
            return (T)value;
        }

        #endregion Methods
    }
}
