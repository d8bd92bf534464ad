namespace Dorrevia.MiniScada.BusinessLogic.Devices
{
    /// <summary>
    /// Business logic of the devices on the bus. The namespace is imported by the valve model of
    /// the common UI layer; this class only carries the namespace's documentation.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    internal static class NamespaceDoc
    {
    }
}
