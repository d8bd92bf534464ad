/*
 * Names the two ways conditions join: And, the default, or Or.
 */
using Cynevex.Framework.QueryBuilder.Core.Generators;

namespace Cynevex.Framework.QueryBuilder.Core.IntermediateStructures
{
    public enum OperatorElementType
    {
        And = 0,
        Or = 1
    }
}
