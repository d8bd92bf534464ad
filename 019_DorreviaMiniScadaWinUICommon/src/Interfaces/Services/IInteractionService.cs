namespace Dorrevia.MiniScada.WinUI.Common.Interfaces.Services
{
    using Dorrevia.MiniScada.Interface;

    /// <summary>
    /// Tells observers when long operations start and end.
    /// </summary>
    public interface IInteractionService : IService
    {
        void BeginLongOperation();

        void EndLongOperation();

        INotification LongOperationStarting { get; }

        INotification LongOperationEnded { get; }
    }
}
