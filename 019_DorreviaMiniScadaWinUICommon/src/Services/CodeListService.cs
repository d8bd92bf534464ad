namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    using Dorrevia.MiniScada.Entities.CodeList;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;

    /// <summary>
    /// Hands out the code lists that start-up loaded; they may be null when loading failed.
    /// </summary>
    public class CodeListService : ServiceBase, ICodeListService
    {
        private readonly AppCodeListEntities _applicationCodeLists;
        private bool _isInitialized;

        public CodeListService(AppCodeListEntities applicationCodeLists)
        {
            _applicationCodeLists = applicationCodeLists;
        }

        public AppCodeListEntities ApplicationCodeLists
        {
            get { return _applicationCodeLists; }
        }

        public override bool IsInitialized
        {
            get { return _isInitialized; }
        }

        public override void Initialize()
        {
            base.Initialize();
            _isInitialized = true;
        }
    }
}
