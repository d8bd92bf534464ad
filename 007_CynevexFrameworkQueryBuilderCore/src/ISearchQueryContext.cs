using System.Collections.Generic;

using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// Context for executing search query.
    /// </summary>
    public interface ISearchQueryContext
    {
        /// <summary>
        /// Retrieves information about entity fields specified by <paramref name="keys"/>.
        /// </summary>
        IEnumerable<EntityField> RetrieveEntityFields(IEnumerable<string> keys);
    }
}
