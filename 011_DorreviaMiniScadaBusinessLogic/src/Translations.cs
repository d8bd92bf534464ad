/*
 * Gives callers translation data: the string dictionary for one culture, the names of all
 * available cultures, and an asynchronous list that pairs the requested language with en-US as the
 * default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

using Dorrevia.MiniScada.DataAccess.Translations;
using Dorrevia.MiniScada.Entities.Settings;

namespace Dorrevia.MiniScada.BusinessLogic
{
    /// <summary>
    /// Handles loading of the translations.
    /// </summary>
    public class Translations : BusinessLogicObject, ITranslations
    {

        public Dictionary<string, string> GetTranslations(string languageName)
        {
            // new CultureInfo throws for a null or unknown culture name before the data access is
            // reached.
            return TranslationDataAccess.GetTranslations(new CultureInfo(languageName));
        }

        public Collection<string> GetAllLanguages()
        {
            var r = TranslationDataAccess.GetAllLanguages();

            // Returns culture names such as "en-US", the form that GetTranslations accepts back.
            return new Collection<string>(r.Select(x => x.Name).ToArray());
        }

        public async Task<Collection<LanguageTranslation>> GetTranslationsAsync(string languageName)
        {
            // Runs on the thread pool, so the caller's thread does not wait on the file access.
            var task = Task.Run(() => GetLanguageTranslations(languageName));
            return await task;
        }

        private Collection<LanguageTranslation> GetLanguageTranslations(string languageName)
        {
            var trans = new Collection<LanguageTranslation>();
            try
            {
                // For "en-US" the result holds this one entry, marked as default. Because the
                // comparison is case-sensitive, "en-us" is treated as a non-default language and
                // gets a second en-US entry.
                trans.Add(new LanguageTranslation(GetTranslations(languageName)) { IsDefaultLanguage = (languageName == "en-US"), LanguageName = languageName });

                if (languageName != "en-US")
                    trans.Add(new LanguageTranslation(GetTranslations("en-US")) { IsDefaultLanguage = true, LanguageName = "en-US" });

            }
            catch (Exception ex)
            {
                // Logged here, then rethrown unchanged, so the awaiting caller still gets the
                // original exception.
                Utilities.Logging.Logger.ToLog(ex);
                throw;
            }

            return trans;
        }


    }
}
