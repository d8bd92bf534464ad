namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    /// <summary>
    /// The translation service as the service locator holds it; views and view models use it
    /// through the translation interface of the utilities.
    /// </summary>
    public interface ITranslationService : IService, Dorrevia.MiniScada.Utilities.Services.ITranslationService
    {
    }
}
