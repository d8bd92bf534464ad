// Stand-in for Enterprise Library's Data Access block (not served by any registry here): the
// mapper contracts and MapBuilder, which maps the columns of a row to the writable public
// properties of the same names. Only the members that MiniScada calls.
namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Turns parameter values into parameters of a command.
    /// </summary>
    public interface IParameterMapper
    {
        void AssignParameters(DbCommand command, object[] parameterValues);
    }

    /// <summary>
    /// Builds an object from a row.
    /// </summary>
    public interface IRowMapper<TResult>
    {
        TResult MapRow(IDataRecord row);
    }

    /// <summary>
    /// Builds objects from a whole result set.
    /// </summary>
    public interface IResultSetMapper<TResult>
    {
        IEnumerable<TResult> MapSet(IDataReader reader);
    }

    /// <summary>
    /// Starts a row mapper for <typeparamref name="TResult"/>.
    /// </summary>
    public static class MapBuilder<TResult> where TResult : new()
    {
        /// <summary>
        /// Maps every writable public instance property from the column of its name.
        /// </summary>
        public static IMapBuilderContext<TResult> MapAllProperties()
        {
            var context = new MapBuilderContext<TResult>();
            foreach (var property in typeof(TResult).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                context.MapByName(property);
            }

            return context;
        }
    }

    /// <summary>
    /// The property mappings of a row mapper being built.
    /// </summary>
    public interface IMapBuilderContext<TResult>
    {
        IMapBuilderContext<TResult> DoNotMap(PropertyInfo property);

        IMapBuilderContext<TResult> MapByName(PropertyInfo property);

        IMapBuilderContextMap<TResult, TMember> Map<TMember>(Expression<Func<TResult, TMember>> propertySelector);

        IRowMapper<TResult> Build();
    }

    /// <summary>
    /// The mapping of one property being set.
    /// </summary>
    public interface IMapBuilderContextMap<TResult, TMember>
    {
        /// <summary>
        /// The property takes the value that <paramref name="f"/> computes from the row.
        /// </summary>
        IMapBuilderContext<TResult> WithFunc(Func<IDataRecord, TMember> f);
    }

    internal sealed class MapBuilderContext<TResult> : IMapBuilderContext<TResult> where TResult : new()
    {
        private readonly Dictionary<PropertyInfo, Func<IDataRecord, object>> _mappings = new Dictionary<PropertyInfo, Func<IDataRecord, object>>();

        public IMapBuilderContext<TResult> DoNotMap(PropertyInfo property)
        {
            _mappings.Remove(Normalize(property));
            return this;
        }

        public IMapBuilderContext<TResult> MapByName(PropertyInfo property)
        {
            _mappings[Normalize(property)] = row => ColumnValue(row, property.Name, property.PropertyType);
            return this;
        }

        public IMapBuilderContextMap<TResult, TMember> Map<TMember>(Expression<Func<TResult, TMember>> propertySelector)
        {
            var member = propertySelector.Body as MemberExpression;
            var property = member == null ? null : member.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("Argument must be property expression", "propertySelector");
            }

            return new MapBuilderContextMap<TMember>(this, property);
        }

        public IRowMapper<TResult> Build()
        {
            return new PropertyRowMapper(_mappings.ToList());
        }

        /// <summary>
        /// The property as its declaring type sees it, so one property found through a base or a
        /// derived type is one key.
        /// </summary>
        private static PropertyInfo Normalize(PropertyInfo property)
        {
            return property.DeclaringType.GetProperty(property.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? property;
        }

        private static object ColumnValue(IDataRecord row, string column, Type propertyType)
        {
            int ordinal;
            try
            {
                ordinal = row.GetOrdinal(column);
            }
            catch (IndexOutOfRangeException ex)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The result set has no column '{0}' for the property of the same name.", column), ex);
            }

            var value = row.GetValue(ordinal);
            var targetType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (value == null || value == DBNull.Value)
            {
                return propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null ? Activator.CreateInstance(propertyType) : null;
            }

            if (targetType.IsInstanceOfType(value))
            {
                return value;
            }

            if (targetType.IsEnum)
            {
                return Enum.ToObject(targetType, value);
            }

            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }

        private sealed class MapBuilderContextMap<TMember> : IMapBuilderContextMap<TResult, TMember>
        {
            private readonly MapBuilderContext<TResult> _context;
            private readonly PropertyInfo _property;

            public MapBuilderContextMap(MapBuilderContext<TResult> context, PropertyInfo property)
            {
                _context = context;
                _property = property;
            }

            public IMapBuilderContext<TResult> WithFunc(Func<IDataRecord, TMember> f)
            {
                _context._mappings[Normalize(_property)] = row => f(row);
                return _context;
            }
        }

        private sealed class PropertyRowMapper : IRowMapper<TResult>
        {
            private readonly List<KeyValuePair<PropertyInfo, Func<IDataRecord, object>>> _mappings;

            public PropertyRowMapper(List<KeyValuePair<PropertyInfo, Func<IDataRecord, object>>> mappings)
            {
                _mappings = mappings;
            }

            public TResult MapRow(IDataRecord row)
            {
                object result = new TResult();
                foreach (var mapping in _mappings)
                {
                    mapping.Key.SetValue(result, mapping.Value(row), null);
                }

                return (TResult)result;
            }
        }
    }
}
