namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    /// <summary>
    /// The service that tells observers when long operations start and end.
    /// </summary>
    public interface IInteractionService : IService
    {
    }
}
