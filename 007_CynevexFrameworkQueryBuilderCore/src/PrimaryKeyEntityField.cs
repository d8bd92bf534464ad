/*
 * An EntityField whose alias is always "RecordID", matching
 * QueryBuilderHelper.UniqueRecordIdAlias, with access always granted.
 */
using Cynevex.Framework.QueryBuilder.Core.IntermediateStructures;

namespace Cynevex.Framework.QueryBuilder.Core
{
    public sealed class PrimaryKeyEntityField : EntityField
    {
        public PrimaryKeyEntityField(string fieldName, FieldValueType valueType, string tableAlias, string tableName)
            : base("RecordID", fieldName, valueType, tableAlias, tableName)
        {
        }
    }
}
