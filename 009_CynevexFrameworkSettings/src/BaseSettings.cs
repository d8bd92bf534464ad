/*
 * Keeps settings in an XML document whose root holds "section" elements with "key" children, both
 * matched by their "name" attribute ignoring case. GetSetting reads the text of the first matching
 * key; when it is absent, it stores the default through SetSetting and returns it. Otherwise it
 * converts the text to a Guid, a string, or through Helper.SaveParse. SetSetting turns the value
 * into text with Helper.InvariantToString and writes it only when it differs, creating the section
 * and key through XmlSettings. A document must be loaded, through the xml constructor or SetXml,
 * before either call. After Dispose, Data throws.
 */
#define CODE_ANALYSIS

using System;
using System.Linq;
using System.Xml.Linq;

using Cynevex.Framework.Core.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace Cynevex.Framework.Settings
{
    public class BaseSettings : IDisposable
    {
        /// <summary>
        /// Stays null with the parameterless constructor until SetXml runs, and is set back to null
        /// by Dispose.
        /// </summary>
        private XDocument _data;
        private bool _disposed;
        public BaseSettings()
        {
        }

        public BaseSettings(string xml)
        {
            _data = XDocument.Parse(xml);
        }

        protected XDocument Data
        {
            get
            {
                if (_data == null)
                {
                    throw new InvalidOperationException("No settings are loaded");
                }

                return _data;
            }
        }

        public void SetXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                _data = XDocument.Parse(xml);
            }
            else
            {
                // A null or empty string still gives a usable root, so SetSetting has somewhere to
                // add sections.
                _data = new XDocument(new XElement("Settings"));
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "GetSetting", Justification = "It's the name of the method")]
        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "TryParse", Justification = "It's the name of the method")]
        public T GetSetting<T>(string section, string key, T defaultValue)
        {
            try
            {
                var res = defaultValue;
                // Only the first section whose name matches is searched. If it lacks the key, the
                // result is null even when a later section of the same name has it. A section or
                // key without a name attribute makes this query throw.
                var stringValue = Data.Root.Elements("section")
                    .Where(sectionElement => string.Compare(sectionElement.Attribute("name").Value, section
                        , StringComparison.OrdinalIgnoreCase) == 0)
                    .Select(sectionElement => sectionElement
                        .Elements("key")
                        .Where(keyElement => string.Compare(keyElement.Attribute("name")
                            .Value, key, StringComparison.OrdinalIgnoreCase) == 0)
                        .Select(keyElement => keyElement.Value)
                        .FirstOrDefault()
                    )
                    .FirstOrDefault();
                // Setting not found, store the default value for next time
                if (stringValue == null)
                {
                    // A read that misses therefore changes the document. ToString afterwards
                    // includes the defaulted key.
                    SetSetting(section, key, defaultValue);
                    return defaultValue;
                }

                if (typeof(T) == typeof(Guid))
                {
                    return Helper.ForceCast<T>(new Guid(stringValue));
                }

                if (typeof(T) == typeof(string))
                {
                    return Helper.ForceCast<T>(stringValue);
                }

                if (stringValue != null)
                {
                    res = Helper.SaveParse<T>(stringValue);
                }


                return res;
            }
            catch (Exception ex)
            {
                // Every failure is wrapped here, including a missing document, missing name
                // attributes, text that is not a valid Guid and errors from the default write.
                throw new InvalidOperationException(@"GetSetting<T> only supports Guid, string and types that implement TryParse.
                    if you are using one of the allowed types check inner exception.", ex);
            }
        }

        public void SetSetting<T>(string section, string key, T value)
        {
            var stringValue = Helper.InvariantToString(value);
            var existingValue = Data.Root.Elements("section")
                .Where(sectionElement => string.Compare(sectionElement.Attribute("name").Value, section
                    , StringComparison.OrdinalIgnoreCase) == 0)
                .Select(sectionElement => sectionElement
                    .Elements("key")
                    .Where(keyElement => string.Compare(keyElement.Attribute("name")
                        .Value, key, StringComparison.OrdinalIgnoreCase) == 0)
                    .Select(keyElement => keyElement.Value)
                    .FirstOrDefault()
                )
                .FirstOrDefault();
            // A missing key gives null here, so a write happens unless the new text is also null.
            if (existingValue != stringValue)
            {
                var element = XmlSettings.EnsureKey(XmlSettings.EnsureSection(Data, section), key);
                element.Value = stringValue;
            }
        }

        public override string ToString()
        {
            return Data.ToString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the first call clears the document. Later calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose managed objects and set to null
                    _data = null;
                }

                _disposed = true;
            }
        }
    }
}
