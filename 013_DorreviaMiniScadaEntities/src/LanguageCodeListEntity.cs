/*
 * Describes one application language built from a CultureInfo: its LCID as Id, its culture name,
 * and, for a specific culture, its parent's name. Matches compares these names with a culture, and
 * the display name is the translated code-list text for the culture name.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Dorrevia.MiniScada.Entities
{
    [DataContract]
    public class LanguageCodeListEntity : LocalizedCodeListEntityBase
    {
        [DataMember]
        public string LanguageName { get; set; }
        [DataMember]
        public string NeutralLanguageName { get; set; }

        /// <summary>
        /// For a specific culture such as en-US, NeutralLanguageName becomes the parent's name, en.
        /// For a neutral culture it stays null.
        /// </summary>
        public static LanguageCodeListEntity Create(CultureInfo info)
        {
            if (info == null) throw new ArgumentNullException("info");
            return new LanguageCodeListEntity
            {
                Id = info.LCID,
                LanguageName = info.Name,
                NeutralLanguageName = !(info.IsNeutralCulture)  
                                      ? info.Parent.Name 
                                      : null,
            };
        }

        /// <summary>
        /// With compareNeutral set and a neutral name stored, the en-US entry matches the culture
        /// en. Otherwise it matches only en-US itself. Both comparisons ignore case, and a null
        /// culture never matches.
        /// </summary>
        public bool Matches(CultureInfo info, bool compareNeutral)
        {
            if(info == null) return false;
            else if(compareNeutral && NeutralLanguageName != null)
                return String.Equals(NeutralLanguageName, info.Name,
                       StringComparison.OrdinalIgnoreCase);

            else return String.Equals(LanguageName, info.Name,
                        StringComparison.OrdinalIgnoreCase);
        }

        protected override string GenerateDisplayName()
        {
            return GetCodeListTranslation("Language", LanguageName);
        }
    }
}
