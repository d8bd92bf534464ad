namespace Dorrevia.MiniScada.WinUI.Common.Services
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Windows;
    using Dorrevia.MiniScada.Interface;
    using Dorrevia.MiniScada.Utilities;
    using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;

    #endregion

    /// <summary>
    /// Interaction service provides means of visual notification of users when
    /// a long operation is underway.
    /// </summary>
    public class InteractionService : ServiceBase, IInteractionService
    {
        #region Fields

        /// <summary>
        /// Service is initialized.
        /// </summary>
        private bool _IsInitialized = false;

        /// <summary>
        /// Amount of long operations that are running.
        /// </summary>
        private Int32 _longOperationCount;

        /// <summary>
        /// Event that is raised when a long operation is about to start.
        /// </summary>
        private Notification _beforeLongOperationBegin = new Notification();

        /// <summary>
        /// Event that is raised when a long operation has ended.
        /// </summary>
        private Notification _afterLongOperationEnded = new Notification();

        #endregion

        #region Properties

        /// <summary>
        /// Gets result of IsInitialized.
        /// </summary>
        public override bool IsInitialized
        {
            get { return _IsInitialized; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Override from Service
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _IsInitialized = true;
        }

        /// <summary>
        /// Raises the <see cref="E:BeforeLongOperationBegin"/> event.
        /// </summary>
        private void NotifyBeforeLongOperationBegin()
        {
            _beforeLongOperationBegin.NotifyObservers();
        }

        /// <summary>
        /// Raises the <see cref="E:AfterLongOperationEnded"/> event.
        /// </summary>
        private void NotifyAfterLongOperationEnded()
        {
            _afterLongOperationEnded.NotifyObservers();
        }

        /// <summary>
        /// Notifies the system that a potentially long opertation is about to start.
        /// </summary>
        public void BeginLongOperation()
        {
            // Observers are notified only on the change from zero running operations to one.
            // Nested calls just raise the count.
            if (_longOperationCount == 0)
            {
                NotifyBeforeLongOperationBegin();
            }

            _longOperationCount++;
        }

        /// <summary>
        /// Notifies the system that a potentially long operation has ended.
        /// </summary>
        public void EndLongOperation()
        {
            // The end notification fires only when the last outstanding operation ends, and it
            // fires before the count drops to zero.
            if (_longOperationCount == 1)
            {
                NotifyAfterLongOperationEnded();
            }

            // The count never goes below zero, so an unmatched End call does nothing.
            if (_longOperationCount > 0)
            {
                _longOperationCount--;
            }
        }

        /// <summary>
        /// Event that is raised when a long operation is about to begin.
        /// </summary>
        public INotification LongOperationStarting
        {
            get { return _beforeLongOperationBegin; }
        }

        /// <summary>
        /// Event that is raised when a long operation has ended.
        /// </summary>
        public INotification LongOperationEnded
        {
            get { return _afterLongOperationEnded; }
        }

        /// <summary>
        /// Disposes.
        /// </summary>
        /// <param name="disposing">True, disposing; False, finalising.</param>
        protected override void Dispose(Boolean disposing)
        {
            // Observer lists are cleared only on explicit disposal, never from the finalizer.
            if (disposing)
            {
                _afterLongOperationEnded.Clear();
                _beforeLongOperationBegin.Clear();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
