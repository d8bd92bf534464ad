using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core
{
    /// <summary>
    /// This class represents a field of a common table expression.
    /// </summary>
    public class StaticEntityField : EntityField
    {
        /// <summary>
        /// The column name doubles as its alias, and the table alias is fixed to "cte", so the name
        /// must also pass the alias check.
        /// </summary>
        public StaticEntityField(string fieldName, FieldValueType valueType)
            : base(fieldName, fieldName, valueType, "cte", "CTE")
        {
        }
    }
}
