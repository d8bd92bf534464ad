/*
 * Base for code-list entries whose display name comes from a translator. Setting Translator moves
 * the locale-change subscription from the old translator to the new one and recomputes the display
 * name at once; each later locale change runs Translate again. Translate passes the subclass's
 * GenerateDisplayName result through SubstituteParameters and stores it in DisplayName. The key
 * helpers build keys under a fixed prefix and fall back to the key itself.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace Dorrevia.MiniScada.Entities
{
    [DataContract]
    public abstract class LocalizedCodeListEntityBase : CodeListEntityBase
    {
        const string CodelistKeyPrefix = "Dorrevia.MiniScada.CodeList";

        private IEntityTranslator _translator;
        public IEntityTranslator Translator
        {
            get { return _translator; }
            set
            {
                // The subscription on the old translator is dropped before the field is
                // overwritten, because the old reference is lost after the assignment.
                if(_translator != null)  
                {
                    _translator.LocaleChanged.Unregister<LocalizedCodeListEntityBase>(this);
                }
                _translator = value;
                if (_translator != null)
                {
                    _translator.LocaleChanged.Register<LocalizedCodeListEntityBase>(this, e => e.Translate());
                }
                // This runs even when the new value is null, so clearing the translator resets
                // DisplayName to what the helpers return without a translator, which is the raw
                // key.
                Translate();
            }
        }

        /// <summary>
        /// Hook for subclasses to fill placeholders in the generated name; the base returns the
        /// name unchanged.
        /// </summary>
        protected virtual string SubstituteParameters(string displayName)
        {
            return displayName;
        }

        protected virtual void Translate()
        {
            DisplayName = SubstituteParameters(GenerateDisplayName());
        }

        /// <summary>
        /// Key format is "Dorrevia.MiniScada.CodeList.{entity}.{value}", for example
        /// "Dorrevia.MiniScada.CodeList.Language.en-US". The key itself is returned when no
        /// translator is set and is passed as the fallback when the translator has no entry.
        /// </summary>
        protected string GetCodeListTranslation(string entity, string value)
        {
            string localKey = String.Format(CultureInfo.InvariantCulture,
                                   "{0}.{1}.{2}", CodelistKeyPrefix, entity, value);
            return (Translator != null) 
                                    ? Translator.GetValue(localKey, localKey) 
                                    : localKey;
        }

        /// <summary>
        /// Builds the same key as GetCodeListTranslation(entity, value) but asks the translator's
        /// GetDefaultValue instead. With no translator it also returns the key.
        /// </summary>
        protected string GetDefaultCodeListTranslation(string entity, string value)
        {
            string localKey = String.Format(CultureInfo.InvariantCulture,
                                   "{0}.{1}.{2}", CodelistKeyPrefix, entity, value);
            return (Translator != null)
                                    ? Translator.GetDefaultValue(localKey, localKey)
                                    : localKey;
        }

        /// <summary>
        /// Key for a whole entity without a value, for example
        /// "Dorrevia.MiniScada.CodeList.Language".
        /// </summary>
        protected string GetCodeListTranslation(string entity)
        {
            string localKey = String.Format(CultureInfo.InvariantCulture,
                                   "{0}.{1}", CodelistKeyPrefix, entity);
            return (Translator != null)
                                    ? Translator.GetValue(localKey, localKey)
                                    : localKey;
        }
    }
}
