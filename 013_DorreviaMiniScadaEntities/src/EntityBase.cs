/*
 * Holds one constant, the same namespace string AppCodeListEntities declares, and nothing else.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dorrevia.MiniScada.Entities
{
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    public class EntityBase
    {
        public const string Namespace = "http://schemas.cynevex.si/MiniScada";
    }
}
