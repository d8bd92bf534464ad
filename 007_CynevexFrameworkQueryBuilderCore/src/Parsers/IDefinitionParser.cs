/*
 * Contract for reading a definition of type T into an IntermediateQuery, one call for the dynamic
 * query and one for result-set manipulation.
 */
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core.Parsers
{
    public interface IDefinitionParser<T>
    {
        void ParseDynamicQueryDefinition(IntermediateQuery query, T queryDefinition, ISearchQueryContext context);

        void ParseResultSetManipulationDefinition(IntermediateQuery query, T manipulationDefinition);
    }
}
