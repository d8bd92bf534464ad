using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Dorrevia.MiniScada.DataAccess.Translations
{
    /// <summary>
    /// Data access contract for the translation file, as the business logic objects ask for it.
    /// </summary>
    public interface ITranslationFile : Cynevex.Framework.Core.Interfaces.IDataAccessObject
    {
        /// <summary>
        /// Return the all translations for given language
        /// </summary>
        /// <param name="cultureInfo">The culture info</param>
        /// <returns>The dictionary containing all the labels to be translated</returns>
        Dictionary<string, string> GetTranslations(CultureInfo cultureInfo);

        /// <summary>
        /// Returns all languages available in the translation file
        /// </summary>
        /// <returns>Collection od the CultureInfo objects</returns>
        Collection<CultureInfo> GetAllLanguages();
    }
}
