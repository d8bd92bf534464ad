/*
 * Static helpers used while generating SQL. They create SqlParameters whose names come from the
 * parameter list's current size, render IN value lists, check aliases against an alphanumeric
 * pattern, and escape LIKE wildcards. Every parameter these helpers create is added to the
 * caller's list.
 */
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cynevex.Framework.QueryBuilder.Core.Helpers
{
    public static class QueryBuilderHelper
    {
        public const string QuickSearchParameterName = "QuickSearch";
        public const string UniqueRecordIdAlias = "RecordID";

        /// <summary>
        /// ASCII letters and digits only, and at least one character, so underscores, spaces and
        /// brackets are rejected. A null alias makes IsMatch throw ArgumentNullException.
        /// </summary>
        private static readonly Regex ValidAliasRegex =
            new Regex("^[a-zA-Z0-9]+$", RegexOptions.CultureInvariant);

        public static SqlParameter CreateQueryParameter(object value, FieldValueType valueType, IList<SqlParameter> parameterList)
        {
            if (parameterList == null)
            {
                throw new ArgumentNullException("parameterList");
            }
            return CreateQueryParameter(value, valueType, parameterList.Count.ToString(CultureInfo.InvariantCulture), parameterList);
        }

        /// <summary>
        /// An unmapped valueType makes TypeMapper throw before anything is added to the list.
        /// </summary>
        public static SqlParameter CreateQueryParameter(object value, FieldValueType valueType, string parameterName, IList<SqlParameter> parameterList)
        {
            if (parameterList == null)
            {
                throw new ArgumentNullException("parameterList");
            }

            var mappedType = TypeMapper.GetDatabaseType(valueType);
            var sqlParameter = new SqlParameter
            {
                ParameterName = parameterName,
                DbType = mappedType,
                Value = value
            };
            parameterList.Add(sqlParameter);

            return sqlParameter;
        }

        public static void GenerateParameterArray(StringBuilder builder, IEnumerable<object> values,
            FieldValueType valueType, IList<SqlParameter> parameterizedValues)
        {
            if (builder == null)
            {
                throw new ArgumentNullException("builder");
            }

            if (parameterizedValues == null)
            {
                throw new ArgumentNullException("parameterizedValues");
            }

            // Null or empty values append nothing, not even parentheses, and add no parameters.
            if (values == null || !values.Any())
            {
                return;
            }

            var databaseType = TypeMapper.GetDatabaseType(valueType);
            builder.Append("(");

            var isFirst = true;
            foreach (var value in values)
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    builder.Append(",");
                }

                var sqlParam = new SqlParameter
                {
                    ParameterName = parameterizedValues.Count.ToString(CultureInfo.InvariantCulture),
                    DbType = databaseType,
                    Value = value
                };

                parameterizedValues.Add(sqlParam);

                builder.AppendFormat(CultureInfo.InvariantCulture, "@{0}", sqlParam.ParameterName);
            }

            builder.Append(")");
        }

        public static void ValidateAlias(string alias)
        {
            if (!ValidAliasRegex.IsMatch(alias))
            {
                throw new ArgumentException("Argument does not conform to alias specification. Only alpha numeric characters are allowed.", "alias");
            }
        }

        /// <summary>
        /// Brackets [, _ and % so SQL Server LIKE matches them literally, e.g. "a_b%" becomes
        /// "a[_]b[%]". Null or empty input is returned unchanged.
        /// </summary>
        public static string EscapeStringForUseInLike(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            var builder = new StringBuilder();

            foreach (var c in value)
            {
                if (c == '[')
                {
                    builder.Append("[[]");
                }
                else if (c == '_')
                {
                    builder.Append("[_]");
                }
                else if (c == '%')
                {
                    builder.Append("[%]");
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }
    }
}
