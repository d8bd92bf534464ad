namespace Cynevex.Framework.Core.Interfaces
{
    #region Using Directives

    using System.ServiceModel;

    #endregion Using Directives

    /// <summary>
    /// Common contract of the business logic objects, local or reached through WCF.
    /// </summary>
    [ServiceContract]
    public interface IBusinessLogicObject
    {
        /// <summary>
        /// Quick check that the object answers.
        /// </summary>
        [OperationContract]
        bool LooksAlive();

        /// <summary>
        /// Check that the object works.
        /// </summary>
        [OperationContract]
        bool IsAlive();
    }
}
