/*
 * A code-list entry for a unit, holding an integer id and a display key; its display name is the
 * key itself, with no translation step.
 */
using System.Runtime.Serialization;

namespace Dorrevia.MiniScada.Entities.CodeList
{
    public class UnitCodeListEntity : CodeListEntityBase
    {
        public UnitCodeListEntity(int unitId, string displayKey)
        {
            this.DisplayKey = displayKey;
            this.Id = unitId;
        }
        [DataMember]
        public string DisplayKey { get; set; }

        [DataMember]
        public int? ForeignId { get; set; }

        protected override string GenerateDisplayName()
        {
            return DisplayKey;
        }
    }
}
