/*
 * Declares the translation contract for business logic: one language's translations as a
 * string-to-string dictionary, the names of all available languages, and an asynchronous call that
 * returns the same language's translations as a collection of LanguageTranslation entities.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Cynevex.Framework.Core.Interfaces;
using Dorrevia.MiniScada.Entities.Settings;

namespace Dorrevia.MiniScada.BusinessLogic
{
    /// <summary>
    /// Extends IBusinessLogicObject, so implementers can be used wherever that framework interface
    /// is expected.
    /// </summary>
    public interface ITranslations : IBusinessLogicObject
    {
        Dictionary<string, string> GetTranslations(string languageName);

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "The method performs a time-consuming operation.")]
        System.Collections.ObjectModel.Collection<string> GetAllLanguages();

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures",
            Justification = "TODO")]
        Task<System.Collections.ObjectModel.Collection<LanguageTranslation>> GetTranslationsAsync(string languageName);
    }
}
