using System;

using Cynevex.Framework.QueryBuilder.Core.Generators;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    /// <summary>
    /// Explicit numeric values keep stored or transmitted filter codes stable; None is zero, the
    /// default for an unset field.
    /// </summary>
    public enum FilterType
    {
        None = 0,
        In = 1,
        NotIn = 2,
        Contains = 3,
        DoesNotContain = 4,
        EndsWith = 5,
        BeginsWith = 6,
        IsBlank = 7,
        IsNotBlank = 8,
        IsChecked = 9,
        IsNotChecked = 10,
        Equals = 11,
        DoesNotEqual = 12,
        GreaterThan = 13,
        GreaterThanEqual = 14,
        SmallerThan = 15,
        SmallerThanEqual = 16
    }

    /// <summary>
    /// Unknown is zero, so an unset value type defaults to Unknown rather than to a real type.
    /// </summary>
    public enum FieldValueType
    {
        Unknown = 0,
        String = 1,
        Date = 2,
        Time = 3,
        DateTime = 4,
        DateTimeOffset = 5,
        Byte = 6,
        Short = 7,
        Integer = 8,
        Long = 9,
        Single = 10,
        Double = 11,
        Decimal = 12,
        Guid = 13,
        Bool = 14
    }
}
