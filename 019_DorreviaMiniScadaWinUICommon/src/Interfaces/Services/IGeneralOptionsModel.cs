namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using Dorrevia.MiniScada.Entities;
    using Dorrevia.MiniScada.Interface;

    /// <summary>
    /// The application options: program language and bus connection settings.
    /// </summary>
    public interface IGeneralOptionsModel
    {
        LanguageCodeListEntity ProgramLanguage { get; set; }

        bool HideConnectionDialog { get; set; }

        int Gates { get; set; }

        int Speed { get; set; }

        int Coding { get; set; }

        int AddressesFrom { get; set; }

        int AddressesTo { get; set; }

        int MaxMaster { get; set; }

        int SourceAddress { get; set; }

        CommunicationProtocol Protocol { get; set; }

        INotification ProgramLanguageChanged { get; }
    }
}
