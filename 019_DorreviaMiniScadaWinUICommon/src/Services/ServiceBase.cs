namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    using System;

    /// <summary>
    /// Base for services: the hooks do nothing unless overridden, and Shutdown releases the
    /// service's resources through Dispose.
    /// </summary>
    public abstract class ServiceBase : IService, IDisposable
    {
        #region Properties

        public abstract bool IsInitialized { get; }

        #endregion

        #region Methods - Implementation of IService

        public virtual void SetDependencies(IServiceLocator serviceLocator)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Shutdown()
        {
            Dispose();
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion
    }
}
