namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using Dorrevia.MiniScada.Entities.CodeList;

    /// <summary>
    /// The code lists loaded at start-up.
    /// </summary>
    public interface ICodeListService : IService
    {
        AppCodeListEntities ApplicationCodeLists { get; }
    }
}
