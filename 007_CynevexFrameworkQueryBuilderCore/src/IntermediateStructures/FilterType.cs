/*
 * Lists the filter comparisons a condition can express, from membership and text matching to
 * blank, checked and ordering tests.
 */
namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    public enum FilterType
    {
        /// <summary>
        /// None is zero, so it is the value of any unset FilterType.
        /// </summary>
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
}
