/*
 * Turns query-element trees into SQL text as a visitor. Setup hands over a caller-owned
 * StringBuilder and parameter list, and each Visit overload appends its fragment to that builder.
 * Values never go into the SQL text: each one becomes a SqlParameter, created through
 * QueryBuilderHelper and named from the list's current count, and the text refers to it as @name.
 * Visit(InnerConditionElement) recurses through Accept over an alternating condition/operator
 * list. For derived-table subqueries it briefly redirects output to a nested builder. Protected
 * virtual members let subclasses change formatting, for example ForceStringsToUpper, which wraps
 * string columns and parameters in UPPER().
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Cynevex.Framework.QueryBuilder.Core.Helpers;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using System.Text;
using System.Globalization;
using System.Linq;

namespace Cynevex.Framework.QueryBuilder.Core.Generators
{
    public class DefaultSqlGenerator : ISqlGenerator
    {
        /// <summary>
        /// Column read from a lookup table in place of the field itself. It is used for select
        /// columns, order-by and user-modification conditions when the field has a lookup defined.
        /// </summary>
        protected const string LookupTableDisplayFieldName = "Name";

        /// <summary>
        /// Output target assigned by Setup. Visit(InnerConditionElement) swaps it temporarily for a
        /// nested builder and then restores it.
        /// </summary>
        private StringBuilder _builder;
        /// <summary>
        /// Receives every parameter created. New names are taken from its Count, so it should only
        /// grow while generation runs, otherwise names can repeat.
        /// </summary>
        private IList<SqlParameter> _parameterizedValues;

        /// <summary>
        /// When a subclass returns true, string-typed columns and string-typed parameters are both
        /// wrapped in UPPER(...), so both sides are compared in upper case.
        /// </summary>
        protected virtual bool ForceStringsToUpper
        {
            get { return false; }
        }

        protected StringBuilder Builder
        {
            get { return _builder; }
        }

        protected IList<SqlParameter> Parameters
        {
            get { return _parameterizedValues; }
        }

        #region Constructor

        public DefaultSqlGenerator()
        {
        }

        #endregion

        #region Implementation of IElementVisitor

        /// <summary>
        /// Must be called before any Visit, because the Visit methods use the builder with no null
        /// check. The references are stored, so the caller reads the SQL and parameters from its
        /// own objects afterwards.
        /// </summary>
        public virtual void Setup(StringBuilder builder, IList<SqlParameter> parameterizedValues)
        {
            _builder = builder;
            _parameterizedValues = parameterizedValues;
        }

        /// <summary>
        /// Emits one select-list column. Without access, the column becomes NULL under the same
        /// alias name, so the result keeps its columns.
        /// </summary>
        public virtual void Visit(SelectElement element)
        {
            if (element == null)
            {
                return;
            }
            if (!element.SourceEntity.HasAccess)
            {
                _builder.Append("NULL AS ");
                _builder.Append(element.SourceEntity.FieldAlias
                    ?? (element.SourceEntity.HasLookupDefined ? LookupTableDisplayFieldName : element.SourceEntity.FieldName));
                return;
            }
            if (element.SourceEntity.HasLookupDefined)
            {
                // For example, lookup alias "lk" gives "[lk].Name" rather than the foreign-key
                // column itself.
                _builder.AppendFormat(CultureInfo.InvariantCulture, "[{0}].{1}", element.SourceEntity.LookupTableAlias, LookupTableDisplayFieldName);
            }
            else
            {
                _builder.AppendFormat(CultureInfo.InvariantCulture, "[{0}].{1}", element.SourceEntity.TableAlias, element.SourceEntity.FieldName);
            }
            if (!String.IsNullOrEmpty(element.SourceEntity.FieldAlias))
            {
                _builder.AppendFormat(CultureInfo.InvariantCulture, " AS {0}", element.SourceEntity.FieldAlias);
            }
        }

        public virtual void Visit(InnerConditionElement element)
        {
            if (element == null || element.IsEmpty())
            {
                return;
            }

            var innerConditions = element.ReadOnlyInnerConditions;
            // n conditions need n-1 operators, so a valid list is odd-sized. Three items render as
            // "(c1 AND c2)" and five as "(c1 op c2 op c3)". Two or four items throw.
            if (innerConditions.Count % 2 != 1)
            {
                throw new InvalidOperationException("Invalid element form. Expected form is <condition> <op> <condition> <op> ... <op> <condition>");
            }

            var nestedFilterBuilder = new StringBuilder();
            DerivedTableSubquery derivedTableSubquery = null;

            // Remembered so output can return here after each item, even while _builder points at
            // the nested builder.
            var rootBuilder = _builder;

            _builder.Append("(");
            for (var i = 0; i < innerConditions.Count; i++)
            {
                var skipEmitCondition = false;
                // For each condition, the delegate is asked, by the condition's table alias,
                // whether a derived-table subquery applies. A null answer renders the condition
                // normally.
                if (element.Context.DerivedTableSnippetDelegate != null)
                {
                    var conditionElement = innerConditions[i] as ConditionElement;
                    if (conditionElement != null)
                    {
                        // Utilize the derived table join.
                        derivedTableSubquery = element.Context.DerivedTableSnippetDelegate(conditionElement.SourceEntity.TableAlias);
                        // A FilterType.None condition has no text of its own, so only the subquery
                        // is emitted, with an empty {0}. Without this skip it would reach
                        // FormatFilterPart's default branch and throw.
                        skipEmitCondition = derivedTableSubquery != null && conditionElement.FilterType == FilterType.None;
                    }
                }

                if (!skipEmitCondition)
                {
                    // With a subquery pending, the condition is rendered into the nested builder
                    // so it can be placed inside the subquery text.
                    _builder = (derivedTableSubquery != null) ? nestedFilterBuilder : _builder;

                    innerConditions[i].Accept(this);

                    // Restored before anything else is appended, so the subquery, separators and
                    // operators land in the root output.
                    _builder = rootBuilder;
                }

                // Emit derived table subquery
                if (derivedTableSubquery != null)
                {
                    // SqlSubquery is a composite format string. Literal braces in it must be
                    // doubled, or AppendFormat throws FormatException.
                    _builder.AppendFormat(CultureInfo.InvariantCulture,
                        derivedTableSubquery.SqlSubquery, nestedFilterBuilder.ToString());
                    derivedTableSubquery = null;
                    // Cleared so the next subquery does not inherit this condition's text.
                    nestedFilterBuilder.Length = 0;
                }

                // Items are separated by single spaces with none after the last, so the operator
                // text needs no padding of its own.
                if (i < innerConditions.Count - 1)
                {
                    _builder.Append(" ");
                }
            }
            _builder.Append(")");
        }

        public virtual void Visit(ConditionElement element)
        {
            if (element == null)
            {
                return;
            }
            if (element.FilterType == FilterType.DoesNotContain || element.FilterType == FilterType.DoesNotEqual || element.FilterType == FilterType.NotIn)
            {
                _builder.Append("(");
                FormatColumnPart(element, _builder);
                _builder.Append(" IS NULL OR ");
                FormatColumnPart(element, _builder);
                _builder.Append(" ");
                FormatFilterPart(element, _builder, _parameterizedValues);
                _builder.Append(")");
            }
            else
            {
                FormatColumnPart(element, _builder);
                _builder.Append(" ");
                FormatFilterPart(element, _builder, _parameterizedValues);
            }
        }

        /// <summary>
        /// A field without access renders as the literal NULL. For user-modification conditions on
        /// a lookup field, the lookup table's display column is compared instead, treated as a
        /// string so ForceStringsToUpper can apply.
        /// </summary>
        protected virtual void FormatColumnPart(ConditionElement element, StringBuilder builder)
        {
            if (element == null)
            {
                return;
            }
            if (builder == null)
            {
                return;
            }
            if (!element.SourceEntity.HasAccess)
            {
                builder.Append("NULL");
                return;
            }
            var tableAlias = element.SourceEntity.TableAlias;
            var fieldName = element.SourceEntity.FieldName;
            var fieldValueType = element.SourceEntity.ValueType;

            if (element.IsUserModificationInstruction && element.SourceEntity.HasLookupDefined)
            {
                tableAlias = element.SourceEntity.LookupTableAlias;
                fieldName = LookupTableDisplayFieldName;
                fieldValueType = FieldValueType.String;
            }

            if (fieldValueType == FieldValueType.String && ForceStringsToUpper)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, "UPPER([{0}].{1})", tableAlias, fieldName);
            }
            else
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, "[{0}].{1}", tableAlias, fieldName);
            }
        }


        protected virtual void FormatFilterPart(ConditionElement element, StringBuilder builder, IList<SqlParameter> parameterizedValues)
        {
            if (element == null)
            {
                return;
            }
            if (builder == null)
            {
                return;
            }

            switch (element.FilterType)
            {
                case FilterType.IsBlank:
                    builder.Append("IS NULL");
                    break;
                case FilterType.IsNotBlank:
                    builder.Append("IS NOT NULL");
                    break;
                case FilterType.IsChecked:
                    builder.Append("= 1");
                    break;
                case FilterType.IsNotChecked:
                    builder.Append("= 0");
                    break;
                case FilterType.Contains:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "LIKE ('%'+ {0} +'%')", FormatFilterValuePart(element, true, parameterizedValues));
                    break;
                case FilterType.DoesNotContain:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "NOT LIKE ('%'+ {0} +'%')", FormatFilterValuePart(element, true, parameterizedValues));
                    break;
                case FilterType.EndsWith:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "LIKE ('%'+ {0})", FormatFilterValuePart(element, true, parameterizedValues));
                    break;
                case FilterType.BeginsWith:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "LIKE ({0} +'%')", FormatFilterValuePart(element, true, parameterizedValues));
                    break;
                case FilterType.Equals:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "= {0}", FormatFilterValuePart(element, false, parameterizedValues));
                    break;
                case FilterType.DoesNotEqual:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "!= {0}", FormatFilterValuePart(element, false, parameterizedValues));
                    break;
                case FilterType.GreaterThan:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "> {0}", FormatFilterValuePart(element, false, parameterizedValues));
                    break;
                case FilterType.GreaterThanEqual:
                    builder.AppendFormat(CultureInfo.InvariantCulture, ">= {0}", FormatFilterValuePart(element, false, parameterizedValues));
                    break;
                case FilterType.SmallerThan:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "< {0}", FormatFilterValuePart(element, false, parameterizedValues));
                    break;
                case FilterType.SmallerThanEqual:
                    builder.AppendFormat(CultureInfo.InvariantCulture, "<= {0}", FormatFilterValuePart(element, false, parameterizedValues));
                    break;
                case FilterType.In:
                case FilterType.NotIn:
                    BuildInOrNotInPart(element, builder, parameterizedValues);
                    break;
                default:
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "Filter type {0} does not have where condition implementation", element.FilterType));
            }
        }

        /// <summary>
        /// LIKE filters require a non-null Value, because it is converted with ToString. They are
        /// always typed as String. Lookup user-modification values are also String, and every other
        /// value keeps the field's own type.
        /// </summary>
        protected virtual string FormatFilterValuePart(ConditionElement element, bool escapeValue, IList<SqlParameter> parameterizedValues)
        {
            if (element == null)
            {
                return null;
            }

            var elementType = (escapeValue || (element.IsUserModificationInstruction && element.SourceEntity.HasLookupDefined))
                ? FieldValueType.String : element.SourceEntity.ValueType;
            var elementValue = escapeValue ? QueryBuilderHelper.EscapeStringForUseInLike(element.Value.ToString()) : element.Value;

            // Adds the parameter to the list under its current count, which gives "@3" when three
            // already exist.
            var sqlParameter = QueryBuilderHelper.CreateQueryParameter(elementValue, elementType, parameterizedValues);

            if (elementType == FieldValueType.String && ForceStringsToUpper)
            {
                return String.Format(CultureInfo.InvariantCulture, "UPPER(@{0})", sqlParameter.ParameterName);
            }

            return String.Format(CultureInfo.InvariantCulture, "@{0}", sqlParameter.ParameterName);
        }

        protected virtual void BuildInOrNotInPart(ConditionElement element, StringBuilder builder, IList<SqlParameter> parameterizedValues)
        {
            if (element == null)
            {
                return;
            }
            if (builder == null)
            {
                return;
            }

            if (!element.HasValues)
            {
                throw new ArgumentException("Missing argument list for IN/NOT IN filter.");
            }

            if (element.FilterType == FilterType.In)
            {
                builder.Append("IN ");
            }
            else
            {
                builder.Append("NOT IN ");
            }

            QueryBuilderHelper.GenerateParameterArray(builder, element.Values, element.SourceEntity.ValueType, parameterizedValues);
        }

        /// <summary>
        /// Appends the operator text as-is. The spacing around it comes from
        /// Visit(InnerConditionElement).
        /// </summary>
        public virtual void Visit(OperatorElement element)
        {
            if (element == null)
            {
                return;
            }
            _builder.Append(element.OperatorType);
        }

        /// <summary>
        /// Uses the select alias unless IgnoreAlias is set. Otherwise it uses the lookup display
        /// column or the table column. Only descending order is spelled out, e.g. "t1_Price DESC".
        /// </summary>
        public virtual void Visit(OrderByElement element)
        {
            if (element == null)
            {
                return;
            }
            if (!String.IsNullOrEmpty(element.SourceEntity.FieldAlias) && !element.IgnoreAlias)
            {
                _builder.Append(element.SourceEntity.FieldAlias);
            }
            else if (element.SourceEntity.HasLookupDefined)
            {
                _builder.AppendFormat(CultureInfo.InvariantCulture, "[{0}].{1}", element.SourceEntity.LookupTableAlias, LookupTableDisplayFieldName);
            }
            else
            {
                _builder.AppendFormat(CultureInfo.InvariantCulture, "[{0}].{1}", element.SourceEntity.TableAlias, element.SourceEntity.FieldName);
            }
            if (element.Descending)
            {
                _builder.Append(" DESC");
            }
        }

        #endregion
    }
}
