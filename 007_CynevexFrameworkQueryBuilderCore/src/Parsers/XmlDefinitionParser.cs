/*
 * Turns XML query definitions, given as SqlXml, XElement or string, into an IntermediateQuery. A
 * dynamic definition is read, every field key it references is collected, the ISearchQueryContext
 * resolves those keys to EntityFields, and ParseXml then fills the select list, the where tree and
 * the order-by list. A result set manipulation definition is parsed afterwards against the same
 * query. It may reference only fields already in the select list, sets paging, ANDs its own where
 * group onto the existing conditions, and puts its order-by ahead of the original ones. Operand
 * text is turned into typed values from each field's FieldValueType, mostly with the invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core.Parsers
{
    /// <summary>
    /// Parser for parsing query definition from xml.
    /// </summary>
    public class XmlDefinitionParser : IDefinitionParser<SqlXml>, IDefinitionParser<XElement>, IDefinitionParser<string>
    {
        /// <summary>
        /// Element names are created without a namespace, so elements in a namespaced document do
        /// not match them and are treated as absent.
        /// </summary>
        private static readonly XName selectNodeName = XName.Get("select");
        private static readonly XName whereNodeName = XName.Get("where");
        private static readonly XName orderByNodeName = XName.Get("orderby");
        private static readonly XName columnNodeName = XName.Get("column");
        private static readonly XName conditionNodeName = XName.Get("condition");
        private static readonly XName andNodeName = XName.Get("and");
        private static readonly XName orNodeName = XName.Get("or");

        /// <summary>
        /// Attribute names, also namespace-free; "value" doubles as the prefix for the multi-valued
        /// operands of In and NotIn.
        /// </summary>
        private static readonly XName topAttributeName = XName.Get("top");
        private static readonly XName offsetAttributeName = XName.Get("offset");
        private static readonly XName recordNumberAttributeName = XName.Get("recordNumber");
        private static readonly XName keyAttributeName = XName.Get("key");
        private static readonly XName searchConditionAttributeName = XName.Get("searchCondition");
        private static readonly XName valueAttributeName = XName.Get("value");
        private static readonly XName orderAttributeName = XName.Get("order");

        /// <summary>
        /// Parse dynamic query definition as part of dynamic query execution and update <paramref name="query"/> with results.
        /// </summary>
        public virtual void ParseDynamicQueryDefinition(IntermediateQuery query, SqlXml queryDefinition, ISearchQueryContext context)
        {
            // The context is checked before any XML is read, so a missing context fails without
            // parsing work.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var xml = ReadXml(queryDefinition);
            // Keys are collected first so the context is asked only for the fields the definition
            // actually references.
            var keys = ParseFieldKeys(xml);
            // The returned fields are keyed by FieldAlias inside ParseXml, so two fields with the
            // same alias make ToDictionary throw ArgumentException.
            var fields = context.RetrieveEntityFields(keys);

            ParseXml(xml, query, fields);
        }

        /// <summary>
        /// Parse dynamic query definition as part of dynamic query execution and update <paramref name="query"/> with results.
        /// </summary>
        public virtual void ParseDynamicQueryDefinition(IntermediateQuery query, XElement queryDefinition, ISearchQueryContext context)
        {
            // This overload skips ReadXml, so a null definition passes this check and is rejected
            // by ParseFieldKeys as a null root.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var keys = ParseFieldKeys(queryDefinition);
            var fields = context.RetrieveEntityFields(keys);

            ParseXml(queryDefinition, query, fields);
        }

        /// <summary>
        /// Parse dynamic query definition as part of dynamic query execution and update <paramref name="query"/> with results.
        /// </summary>
        public void ParseDynamicQueryDefinition(IntermediateQuery query, string queryDefinition, ISearchQueryContext context)
        {
            // Unlike the SqlXml and XElement overloads, this one is not virtual, so derived
            // parsers cannot replace it.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            var xml = ReadXml(queryDefinition);
            var keys = ParseFieldKeys(xml);
            var fields = context.RetrieveEntityFields(keys);

            ParseXml(xml, query, fields);
        }

        /// <summary>
        /// Parse result set manipulation definition and update <paramref name="query"/> with results.
        /// </summary>
        public virtual void ParseResultSetManipulationDefinition(IntermediateQuery query, SqlXml manipulationDefinition)
        {
            // ReadXml rejects a null definition and rewraps malformed XML, so ParseManipulationXml
            // only sees a parsed root.
            var root = ReadXml(manipulationDefinition);

            ParseManipulationXml(root, query);
        }

        /// <summary>
        /// Parse result set manipulation definition and update <paramref name="query"/> with results.
        /// </summary>
        public virtual void ParseResultSetManipulationDefinition(IntermediateQuery query, XElement manipulationDefinition)
        {
            // No null check here; ParseManipulationXml throws ArgumentNullException for a null
            // root.
            ParseManipulationXml(manipulationDefinition, query);
        }

        /// <summary>
        /// Parse result set manipulation definition and update <paramref name="query"/> with results.
        /// </summary>
        public void ParseResultSetManipulationDefinition(IntermediateQuery query, string manipulationDefinition)
        {
            var xml = ReadXml(manipulationDefinition);

            ParseManipulationXml(xml, query);
        }

        /// <summary>
        /// Reads xml content from <see cref="SqlXml"/>.
        /// </summary>
        protected static XElement ReadXml(SqlXml xml)
        {
            // Null input is rejected up front instead of failing inside CreateReader.
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            try
            {
                // Only the root element is kept; the declaration and any nodes outside the root
                // are discarded.
                var doc = XDocument.Load(xml.CreateReader());

                return doc.Root;
            }
            catch (XmlException ex)
            {
                var exceptionMessage = string.Format(
                    CultureInfo.CurrentCulture,
                    "Error occurs while reading xml. XML: {0}",
                    xml);
                // The original XmlException is kept as the inner exception, so its position
                // details survive the rewrap.
                throw new XmlException(exceptionMessage, ex);
            }
        }

        /// <summary>
        /// Reads xml content from string.
        /// </summary>
        protected static XElement ReadXml(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            try
            {
                // An empty string is not well-formed XML, so Parse throws and the error is
                // rewrapped below with the input text.
                var doc = XDocument.Parse(xml);

                return doc.Root;
            }
            catch (XmlException ex)
            {
                var exceptionMessage = string.Format(
                    CultureInfo.CurrentCulture,
                    "Error occurs while reading xml. XML: {0}",
                    xml);
                throw new XmlException(exceptionMessage, ex);
            }
        }

        /// <summary>
        /// Parse xml and retrieve all field keys specified inside.
        /// </summary>
        protected virtual IEnumerable<string> ParseFieldKeys(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            // 50 is only the starting capacity; the list grows for larger definitions.
            var keys = new List<string>(50);

            // parse columns
            var selectNode = root.Element(selectNodeName);
            if (selectNode != null)
            {
                // Every column at any depth under select is collected, and columns without a key
                // attribute are skipped rather than rejected here.
                keys.AddRange(
                    from descendant in selectNode.Descendants(columnNodeName)
                    select RetrieveElementKey(descendant)
                    into keyAttribute
                    where keyAttribute != null
                    select keyAttribute);
            }

            // parse where part
            var whereNode = root.Element(whereNodeName);
            if (whereNode != null)
            {
                // Only leaf conditions carry field keys; a condition with child elements is a
                // group and contributes its keys through its descendants.
                keys.AddRange(
                    from descendant in whereNode.Descendants(conditionNodeName)
                    where !descendant.HasElements
                    select RetrieveElementKey(descendant)
                    into keyAttribute
                    where keyAttribute != null
                    select keyAttribute);
            }

            // parse orderby part
            var orderNode = root.Element(orderByNodeName);
            if (orderNode != null)
            {
                // Order-by entries are orderby elements nested inside the top-level orderby
                // element, matching what ParseOrderBy reads.
                keys.AddRange(
                    from descendant in orderNode.Descendants(orderByNodeName)
                    where !descendant.HasElements
                    select RetrieveElementKey(descendant)
                    into keyAttribute
                    where keyAttribute != null
                    select keyAttribute);
            }

            // Distinct sends each key once, e.g. a key used in both select and where appears a
            // single time in the request to the context.
            return keys.Distinct().ToList();
        }

        /// <summary>
        /// Main method for working with xml and creating intermediate structures.
        /// </summary>
        protected virtual void ParseXml(XElement root, IntermediateQuery query, IEnumerable<EntityField> entityFields)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // Keys in the XML are matched against FieldAlias; a null field list yields an empty
            // map, so any column then fails as an unknown entity field.
            var fieldMap = entityFields != null ?
                entityFields.ToDictionary(x => x.FieldAlias) :
                new Dictionary<string, EntityField>();
            EntityField selectedField = null;

            // parse select part
            var selectNode = root.Element(selectNodeName);
            // A select part is mandatory even though the where and orderby parts are optional.
            if (selectNode == null)
            {
                throw new ArgumentException("Missing select element");
            }

            // TopRows is only set when top parses as an integer: top="10" sets 10, while a missing
            // or non-numeric top leaves TopRows unchanged.
            var topValue = RetrieveAttributeValue(selectNode, topAttributeName);
            int topRows;
            if (topValue != null && Int32.TryParse(topValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out topRows))
            {
                query.TopRows = topRows;
            }

            // Only direct column children are turned into select elements, in document order, and
            // marked as not coming from a user modification.
            foreach (var column in selectNode.Elements(columnNodeName))
            {
                // A column with no key attribute gives a null key, which makes the dictionary
                // lookup throw ArgumentNullException.
                string key = RetrieveElementKey(column);
                if (fieldMap.TryGetValue(key, out selectedField))
                {
                    query.SelectElements.Add(new SelectElement(selectedField, false));
                }
                else
                {
                    throw new ArgumentException("Failed to create select element: " + column + ". Unknown entity field.");
                }
            }

            // parse where part
            var whereNode = root.Element(whereNodeName);
            if (whereNode != null)
            {
                // Conditions from the definition go straight into the query's root where element
                // with the non-user flag.
                ParseXmlWhereConditions(whereNode.Elements(), query.WhereElement, fieldMap, false);
            }

            // parse orderby part
            var orderNode = root.Element(orderByNodeName);
            if (orderNode != null)
            {
                // Order-by entries are taken from the direct orderby children of the orderby node,
                // in document order.
                ParseOrderBy(orderNode.Elements(orderByNodeName), query.OrderByElements, fieldMap, false);
            }
        }

        /// <summary>
        /// Core of xml parsing - responsible for understanding xml and creating where element in the intermediate query.
        /// </summary>
        protected virtual void ParseXmlWhereConditions(
            IEnumerable<XElement> whereParts,
            InnerConditionElement element,
            Dictionary<string, EntityField> fieldMap,
            bool isUserManipulationStyle)
        {
            // A null sequence is treated as nothing to parse rather than an error.
            if (whereParts == null)
            {
                return;
            }

            if (fieldMap == null)
            {
                throw new ArgumentNullException("fieldMap");
            }

            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            foreach (var whereElement in whereParts)
            {
                // A condition with child elements is a group. For example, a condition holding a
                // condition, an and element and another condition becomes one nested group with
                // three entries.
                if (whereElement.HasElements && whereElement.Name == conditionNodeName)
                {
                    // inner condition
                    var innerCondition = new InnerConditionElement(element, isUserManipulationStyle);
                    // The group is attached before its content is parsed, so it keeps its position
                    // among its siblings and its parent link matches the tree.
                    element.AddWhereElement(innerCondition);

                    // parse it's content
                    ParseXmlWhereConditions(whereElement.Elements(), innerCondition, fieldMap, isUserManipulationStyle);
                }
                else if (whereElement.Name == conditionNodeName)
                {
                    // condition
                    var key = RetrieveElementKey(whereElement);

                    EntityField activeField;
                    if (fieldMap.TryGetValue(key, out activeField))
                    {
                        // parse condition
                        var searchConditionAttribute = RetrieveAttributeValue(whereElement, searchConditionAttributeName);

                        // Only a missing attribute fails here; searchCondition="" passes and
                        // GetFilterType maps it to FilterType.None.
                        if (searchConditionAttribute == null)
                        {
                            throw new ArgumentException("Condition specified without condition type.");
                        }

                        // Filter names are matched case-insensitively, so "in" and "In" both give
                        // FilterType.In.
                        var type = GetFilterType(searchConditionAttribute);

                        // retrieve operands
                        if (type == FilterType.In || type == FilterType.NotIn)
                        {
                            // Every attribute whose name starts with "value" is an operand, e.g.
                            // value1="3" value2="5" gives two operands, in attribute order.
                            var strings = RetrieveMultipleAttributeValues(whereElement, valueAttributeName);

                            // Select is lazy, so DeserializeValue runs only when the sequence is
                            // enumerated, and a bad value throws at that point. All operands use
                            // the field's own type, without the lookup string rule applied to
                            // single values.
                            var result = strings.Select(x => DeserializeValue(x, activeField.ValueType));

                            element.AddWhereElement(new ConditionElement(activeField, type, result, isUserManipulationStyle));
                        }
                        else
                        {
                            var value = RetrieveAttributeValue(whereElement, valueAttributeName);
                            // A missing or empty value attribute becomes a null operand instead of
                            // a deserialization error. A user modification on a field with a lookup
                            // filters on the lookup's display text, so its value stays a string.
                            var valueType = isUserManipulationStyle && activeField.HasLookupDefined ? FieldValueType.String : activeField.ValueType;
                            object deserializedValue = !String.IsNullOrEmpty(value) ? DeserializeValue(value, valueType) : null;

                            element.AddWhereElement(new ConditionElement(activeField, type, deserializedValue, isUserManipulationStyle));
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Failed to create condition element: " + whereElement + ". Unknown entity field.");
                    }
                }
                else if (whereElement.Name == andNodeName)
                {
                    // and
                    element.AddWhereElement(OperatorElement.And);
                }
                else if (whereElement.Name == orNodeName)
                {
                    // or
                    element.AddWhereElement(OperatorElement.Or);
                }
                else
                {
                    // Any other element name under where rejects the whole definition.
                    throw new ArgumentException("Unexpected xml element encountered: " + whereElement);
                }
            }
        }

        /// <summary>
        /// Core of xml parsing for orderby elements.
        /// </summary>
        protected virtual void ParseOrderBy(IEnumerable<XElement> orderByParts, IList<OrderByElement> outputList, Dictionary<string, EntityField> fieldMap, bool isUserManipulationStyle)
        {
            // A null sequence is ignored, matching ParseXmlWhereConditions.
            if (orderByParts == null)
            {
                return;
            }

            if (fieldMap == null)
            {
                throw new ArgumentNullException("fieldMap");
            }

            if (outputList == null)
            {
                throw new ArgumentNullException("outputList");
            }

            EntityField orderedField = null;
            foreach (var orderByElement in orderByParts)
            {
                var key = RetrieveElementKey(orderByElement);

                if (fieldMap.TryGetValue(key, out orderedField))
                {
                    // The order attribute is passed through as raw text, and it is null when
                    // absent; interpreting the direction is left to OrderByElement.
                    outputList.Add(new OrderByElement(orderedField, RetrieveAttributeValue(orderByElement, orderAttributeName), isUserManipulationStyle));
                }
                else
                {
                    throw new ArgumentException("Failed to create order by element: " + orderByElement + ". Unknown entity field.");
                }
            }
        }

        /// <summary>
        /// Parsing of xml, getting information for result set manipulation.
        /// </summary>
        protected virtual void ParseManipulationXml(XElement root, IntermediateQuery query)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            // create map by field aliases
            var fieldMap = new Dictionary<string, EntityField>();
            // Only fields already selected can be filtered or sorted here, so the dynamic
            // definition must be parsed first. Two select elements with the same alias make Add
            // throw.
            foreach (var selectElement in query.SelectElements)
            {
                fieldMap.Add(selectElement.SourceEntity.FieldAlias, selectElement.SourceEntity);
            }

            // parse select part
            var selectNode = root.Element(selectNodeName);
            if (selectNode == null)
            {
                throw new ArgumentException("Missing select element");
            }

            // offset, fetch count
            long rowNumberBegin = -1L;
            long rowNumberEnd = -1L;
            // Both attributes are required: long.TryParse fails on a missing attribute, so
            // offset="20" with no recordNumber throws. This overload parses with the current
            // culture.
            if (!long.TryParse(RetrieveAttributeValue(selectNode, offsetAttributeName), out rowNumberBegin) ||
                !long.TryParse(RetrieveAttributeValue(selectNode, recordNumberAttributeName), out rowNumberEnd))
            {
                throw new ArgumentException("Could not parse offset and fetchCount attribute");
            }

            // parse where part
            var whereNode = root.Element(whereNodeName);
            InnerConditionElement manipulationWhereElement = null;
            if (whereNode != null)
            {
                // The user group points to the root where element as its parent but is attached
                // only later, and only if it ends up non-empty.
                manipulationWhereElement = new InnerConditionElement(query.WhereElement, true);
                ParseXmlWhereConditions(whereNode.Elements(), manipulationWhereElement, fieldMap, true);
            }

            // parse orderby part
            var orderNode = root.Element(orderByNodeName);
            var manipulationOrderByElements = new List<OrderByElement>();
            if (orderNode != null)
            {
                ParseOrderBy(orderNode.Elements(orderByNodeName), manipulationOrderByElements, fieldMap, true);
            }

            // Paging, where and order-by are written to the query only after every part has
            // parsed, so an exception above leaves the query as it was.
            query.Offset = rowNumberBegin;
            query.FetchCount = rowNumberEnd;

            if (manipulationWhereElement != null && !manipulationWhereElement.IsEmpty())
            {
                // And is inserted only when conditions already exist, giving (original conditions)
                // AND (user group); with no original conditions the group stands alone.
                if (!query.WhereElement.IsEmpty())
                {
                    query.WhereElement.AddWhereElement(OperatorElement.And);
                }

                query.WhereElement.AddWhereElement(manipulationWhereElement);
            }

            if (manipulationOrderByElements.Count > 0)
            {
                // User order-by entries come first, followed by original entries not already
                // present with the same alias and field name. For example, original [Name, Id]
                // with user [Id] becomes [Id, Name].
                foreach (var orderByElement in query.OrderByElements)
                {
                    if (!manipulationOrderByElements.Any(x => string.CompareOrdinal(x.SourceEntity.FieldAlias, orderByElement.SourceEntity.FieldAlias) == 0 &&
                        string.CompareOrdinal(x.SourceEntity.FieldName, orderByElement.SourceEntity.FieldName) == 0))
                    {
                        manipulationOrderByElements.Add(orderByElement);
                    }
                }

                // The query's list is cleared and refilled so callers holding that list see the
                // new order; with no user order-by the original list is left untouched.
                query.OrderByElements.Clear();
                foreach (var element in manipulationOrderByElements)
                {
                    query.OrderByElements.Add(element);
                }
            }
        }

        /// <summary>
        /// Returns value of key attribute from <paramref name="element"/>.
        /// </summary>
        protected static string RetrieveElementKey(XElement element)
        {
            return RetrieveAttributeValue(element, keyAttributeName);
        }

        /// <summary>
        /// Returns value of attribute with given name from <paramref name="element"/>.
        /// </summary>
        protected static string RetrieveAttributeValue(XElement element, XName attributeName)
        {
            // A missing attribute yields null, while a present but empty attribute yields an empty
            // string; callers treat these two cases differently.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var attribute = element.Attribute(attributeName);

            return attribute == null ? null : attribute.Value;
        }

        /// <summary>
        /// Returns enumeration of all attributes, which name begin with <paramref name="baseAttributeName"/> name, in order that they are ordered in xml.
        /// </summary>
        protected static IEnumerable<string> RetrieveMultipleAttributeValues(XElement element, XName baseAttributeName)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Prefix matching is ordinal and within the same namespace, so plain "value" and any
            // "valueX" both match. Order follows the XML, so value10 written before value2 stays
            // first.
            var attributes = element.Attributes().Where(x => x.Name.Namespace == baseAttributeName.Namespace &&
                x.Name.LocalName.StartsWith(baseAttributeName.LocalName, StringComparison.Ordinal));

            return attributes.Select(x => x.Value);
        }

        /// <summary>
        /// Parses filter type.
        /// </summary>
        protected static FilterType GetFilterType(string type)
        {
            // Null or empty text means no filter instead of an error.
            if (String.IsNullOrEmpty(type))
            {
                return FilterType.None;
            }

            FilterType parsedType;
            // Matching ignores case. Enum.TryParse also accepts numeric text and returns that
            // number as the enum value.
            if (!Enum.TryParse(type, true, out parsedType))
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Unknown filter type: {0}", type));
            }

            return parsedType;
        }

        /// <summary>
        /// Parses value and returns it as correctly typed object.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Unit of work - parsing value from XML.")]
        protected static object DeserializeValue(string serializedValue, FieldValueType valueType)
        {
            // Each type is parsed with the invariant culture, and failure throws ArgumentException
            // naming the offending text. Callers pass a null value only for String, which returns
            // it unchanged.
            switch (valueType)
            {
                case FieldValueType.String:
                    return serializedValue;
                case FieldValueType.Date:
                case FieldValueType.DateTime:
                    DateTime dateTime;
                    // AssumeLocal keeps the time of text without an offset as written. Text with an
                    // offset is converted to local time, so the Kind is Local. Date and DateTime
                    // share this path, and any time part of a Date value is kept.
                    if (!DateTime.TryParse(serializedValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dateTime))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.DateTime", serializedValue));
                    }

                    return dateTime;
                case FieldValueType.Time:
                    TimeSpan timeSpan;
                    // The invariant culture expects forms such as "01:30:00" or "1.02:00:00" for
                    // one day and two hours.
                    if (!TimeSpan.TryParse(serializedValue, CultureInfo.InvariantCulture, out timeSpan))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.TimeSpan", serializedValue));
                    }

                    return timeSpan;
                case FieldValueType.DateTimeOffset:
                    DateTimeOffset dateTimeOffset;
                    // Text without an offset takes the local time zone offset; text with one, e.g.
                    // "2000-01-01T10:00:00+02:00", keeps it.
                    if (!DateTimeOffset.TryParse(serializedValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeOffset))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.DateTimeOffset", serializedValue));
                    }

                    return dateTimeOffset;
                case FieldValueType.Byte:
                    byte byteValue;
                    // NumberStyles.Integer allows surrounding whitespace and a leading sign but no
                    // separators; "256" is out of range and throws.
                    if (!Byte.TryParse(serializedValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out byteValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Byte", serializedValue));
                    }

                    return byteValue;
                case FieldValueType.Short:
                    short shortValue;
                    if (!Int16.TryParse(serializedValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out shortValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Int16", serializedValue));
                    }

                    return shortValue;
                case FieldValueType.Integer:
                    int intValue;
                    if (!Int32.TryParse(serializedValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Int32", serializedValue));
                    }

                    return intValue;
                case FieldValueType.Long:
                    long longValue;
                    if (!Int64.TryParse(serializedValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Int64", serializedValue));
                    }

                    return longValue;
                case FieldValueType.Single:
                    float floatValue;
                    // NumberStyles.Float allows a decimal point and exponent but no thousands
                    // separator, so "1.5e3" gives 1500 and "1,500" throws.
                    if (!Single.TryParse(serializedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Single", serializedValue));
                    }

                    return floatValue;
                case FieldValueType.Double:
                    double doubleValue;
                    if (!Double.TryParse(serializedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Double", serializedValue));
                    }

                    return doubleValue;
                case FieldValueType.Decimal:
                    decimal decimalValue;
                    if (!Decimal.TryParse(serializedValue, NumberStyles.Float, CultureInfo.InvariantCulture, out decimalValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Decimal", serializedValue));
                    }

                    return decimalValue;
                case FieldValueType.Guid:
                    Guid guidValue;
                    // Guid.TryParse accepts the standard formats, with or without hyphens, braces
                    // or parentheses.
                    if (!Guid.TryParse(serializedValue, out guidValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Guid", serializedValue));
                    }

                    return guidValue;
                case FieldValueType.Bool:
                    bool boolValue;
                    // Only "true" and "false" are accepted, case-insensitively and with
                    // surrounding whitespace; "1" and "0" throw.
                    if (!Boolean.TryParse(serializedValue, out boolValue))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Value {0} cannot be parsed as System.Boolean", serializedValue));
                    }

                    return boolValue;
                default:
                    // Any FieldValueType not listed above is rejected rather than passed through
                    // as text.
                    throw new ArgumentException("Unknown value type encountered.", "valueType");
            }
        }
    }
}
