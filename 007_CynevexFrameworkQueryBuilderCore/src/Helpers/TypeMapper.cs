/*
 * Keeps one table linking each FieldValueType to its DbType, its CLR type and its SqlDbType,
 * indexed once into a dictionary. Each lookup by FieldValueType throws ArgumentException for a
 * type with no entry, including FieldValueType.Unknown. A separate switch maps SQL Server numeric
 * type codes back to FieldValueType, returning Unknown rather than throwing for codes it does not
 * list. Adding a type therefore means touching both the table and the switch.
 */
using System;
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Data.SqlClient;

namespace Cynevex.Framework.QueryBuilder.Core.Helpers
{
    //NOTE: When adding a new types... ust modify the List<TypeMapEntry> declaration AND TypeMapper.GetTypeFromSqlServerType.

    public static class TypeMapper
    {
        /// <summary>
        /// Each FieldValueType may appear once only. A duplicate makes ToDictionary throw during
        /// static initialization, and every member of the class then fails. Date and DateTime share
        /// the CLR type DateTime, so the CLR type alone cannot identify an entry.
        /// </summary>
        private static readonly ReadOnlyCollection<TypeMapEntry> _entries = new ReadOnlyCollection<TypeMapEntry>(new List<TypeMapEntry>
        {
            new TypeMapEntry(FieldValueType.Guid, DbType.Guid, typeof(Guid), SqlDbType.UniqueIdentifier),
            new TypeMapEntry(FieldValueType.Date, DbType.Date, typeof(DateTime), SqlDbType.Date),
            new TypeMapEntry(FieldValueType.Time, DbType.Time, typeof(TimeSpan), SqlDbType.Time),
            new TypeMapEntry(FieldValueType.DateTime, DbType.DateTime2, typeof(DateTime), SqlDbType.DateTime2),
            new TypeMapEntry(FieldValueType.DateTimeOffset, DbType.DateTimeOffset, typeof(DateTimeOffset), SqlDbType.DateTimeOffset),
            new TypeMapEntry(FieldValueType.Byte, DbType.Byte, typeof(byte), SqlDbType.TinyInt),
            new TypeMapEntry(FieldValueType.Short, DbType.Int16, typeof(short), SqlDbType.SmallInt),
            new TypeMapEntry(FieldValueType.Integer, DbType.Int32, typeof(int), SqlDbType.Int),
            new TypeMapEntry(FieldValueType.Long, DbType.Int64, typeof(long), SqlDbType.BigInt),
            new TypeMapEntry(FieldValueType.Single, DbType.Single, typeof(float), SqlDbType.Real),
            new TypeMapEntry(FieldValueType.Double, DbType.Double, typeof(double), SqlDbType.Float),
            new TypeMapEntry(FieldValueType.Bool, DbType.Boolean, typeof(bool),  SqlDbType.Bit),
            new TypeMapEntry(FieldValueType.Decimal, DbType.Decimal, typeof(decimal), SqlDbType.Decimal),
            new TypeMapEntry(FieldValueType.String, DbType.String, typeof(string), SqlDbType.NVarChar),
        });

        /// <summary>
        /// Must stay declared after _entries, because static initializers run in textual order and
        /// _entries would otherwise still be null here.
        /// </summary>
        private static readonly IDictionary<FieldValueType, TypeMapEntry> _mapper =
            _entries.ToDictionary(x => x.ValueType);

        /// <summary>
        /// This is the DbType given to every SqlParameter created by QueryBuilderHelper. For
        /// example, String maps to DbType.String.
        /// </summary>
        public static DbType GetDatabaseType(FieldValueType type)
        {
            TypeMapEntry entry;
            if (!_mapper.TryGetValue(type, out entry))
            {
                throw new ArgumentException("There exists no mapping for type " + type, "type");
            }
            return entry.DatabaseType;
        }

        /// <summary>
        /// Returns the CLR type from the same table. Unmapped types throw as in the other lookups.
        /// </summary>
        public static Type GetClrType(FieldValueType type)
        {
            TypeMapEntry entry;
            if (!_mapper.TryGetValue(type, out entry))
            {
                throw new ArgumentException("There exists no mapping for type " + type, "type");
            }
            return entry.ClrType;
        }

        /// <summary>
        /// Returns the SqlDbType from the same table. Unmapped types throw ArgumentException.
        /// </summary>
        public static SqlDbType GetSqlServerType(FieldValueType type)
        {
            TypeMapEntry entry;
            if (!_mapper.TryGetValue(type, out entry))
            {
                throw new ArgumentException("There exists no mapping for type " + type, "type");
            }
            return entry.SqlServerDatabaseType;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Simple switch statement.")]
        public static FieldValueType GetTypeFromSqlServerType(int sqlServerType)
        {
            switch (sqlServerType)
            {
                case 36: // UniqueIdentifier
                    return FieldValueType.Guid;
                case 40: // Date
                    return FieldValueType.Date;
                case 41: // Time (and TimeSpan i guess)
                    return FieldValueType.Time;
                case 42: // DateTime2
                case 61: // Old DateTime type, not sure if we need to handle it as well.
                    return FieldValueType.DateTime;
                case 43: // DateTimeOffset
                    return FieldValueType.DateTimeOffset;
                case 48: // Byte
                    return FieldValueType.Byte;
                case 52: // Short (int16)
                    return FieldValueType.Short;
                case 56: // Integer (int32)
                    return FieldValueType.Integer;
                case 59: // Single
                    return FieldValueType.Single;
                case 62: // Double
                    return FieldValueType.Double;
                case 104: // Bool
                    return FieldValueType.Bool;
                case 60: // Money
                case 106: // Decimal
                case 108: // Numeric
                case 122: // SmallMoney
                    return FieldValueType.Decimal;
                case 127: // Long (int64)
                    return FieldValueType.Long;
                case 167: // VarChar
                case 175: // Char
                case 231: // NVarChar
                case 239: // NChar
                case 256:
                    return FieldValueType.String;
                default:
                    return FieldValueType.Unknown;
            }
        }

        /// <summary>
        /// Upper-cases the enum name with no length or precision, e.g. NVarChar gives "NVARCHAR"
        /// and DateTime2 gives "DATETIME2".
        /// </summary>
        public static string GetSqlServerTypeAsString(FieldValueType type)
        {
            TypeMapEntry entry;
            if (!_mapper.TryGetValue(type, out entry))
            {
                throw new ArgumentException("There exists no mapping for type " + type, "type");
            }
            return entry.SqlServerDatabaseType.ToString().ToUpperInvariant();
        }
    }
}
