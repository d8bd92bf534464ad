namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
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
