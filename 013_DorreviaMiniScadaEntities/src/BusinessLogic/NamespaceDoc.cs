namespace Dorrevia.MiniScada.Entities.BusinessLogic
{
    /// <summary>
    /// Entities that the business logic hands to the program. The namespace is imported by the
    /// program's exception handler; this class only carries the namespace's documentation.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
