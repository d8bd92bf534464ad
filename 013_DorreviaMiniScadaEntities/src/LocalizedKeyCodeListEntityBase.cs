/*
 * Localized entries whose key is made from the subclass's EntityKey and a settable DisplayKey.
 * Generating the display name also stores the translator's default text in DisplayNameDefault.
 */
using System.Runtime.Serialization;

namespace Dorrevia.MiniScada.Entities
{
    [DataContract]
    public abstract class LocalizedKeyCodeListEntityBase : LocalizedCodeListEntityBase
    {
        const string CodeListEntityNameSuffix = "TextCodeListEntityBase";

        protected abstract string EntityKey { get; }

        public string DisplayKey { get; set; }
        public string DisplayNameDefault { get; private set; }

        /// <summary>
        /// Sealed, so every subclass fills DisplayNameDefault as a side effect of Translate. With
        /// no translator, both values equal the key.
        /// </summary>
        protected sealed override string GenerateDisplayName()
        {
            DisplayNameDefault = GetDefaultCodeListTranslation(EntityKey, 
                                                        DisplayKey);
            return GetCodeListTranslation(EntityKey, DisplayKey);
        }
   }

}
