namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Xml.Linq;

    #endregion Using Directives

    /// <summary>
    /// Works on settings documents: a Settings root holding &lt;section name="..."&gt; elements
    /// that hold &lt;key name="..."&gt;value&lt;/key&gt; elements. Names compare without regard to
    /// case.
    /// </summary>
    public static class XmlSettings
    {
        #region Public Methods

        /// <summary>
        /// Returns the section of the specified name, added to the root when missing.
        /// </summary>
        public static XElement EnsureSection(XDocument data, string section)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            return Ensure(data.Root, "section", section);
        }

        /// <summary>
        /// Returns the key of the specified name, added to the section when missing.
        /// </summary>
        public static XElement EnsureKey(XElement section, string key)
        {
            if (section == null)
            {
                throw new ArgumentNullException("section");
            }

            return Ensure(section, "key", key);
        }

        /// <summary>
        /// Returns a copy of <paramref name="current"/> that also holds the keys that only
        /// <paramref name="previous"/> has; where both hold a key, the current value wins.
        /// </summary>
        public static XDocument Merge(XDocument current, XDocument previous)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            var result = new XDocument(current);
            if (previous == null || previous.Root == null)
            {
                return result;
            }

            foreach (var section in previous.Root.Elements("section"))
            {
                var target = EnsureSection(result, (string)section.Attribute("name"));
                foreach (var key in section.Elements("key").Where(key => Find(target, "key", (string)key.Attribute("name")) == null))
                {
                    target.Add(new XElement(key));
                }
            }

            return result;
        }

        #endregion Public Methods

        #region Private Methods

        private static XElement Ensure(XElement parent, string elementName, string name)
        {
            var element = Find(parent, elementName, name);
            if (element == null)
            {
                element = new XElement(elementName, new XAttribute("name", name));
                parent.Add(element);
            }

            return element;
        }

        private static XElement Find(XElement parent, string elementName, string name)
        {
            return parent.Elements(elementName).FirstOrDefault(element => string.Equals((string)element.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion Private Methods
    }
}
