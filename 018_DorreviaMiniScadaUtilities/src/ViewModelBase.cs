namespace Dorrevia.MiniScada.Utilities
{
    using System;

    // Local
    using Dorrevia.MiniScada.Utilities.Services;

    /// <summary>View model base provides base implementation for all the view models used in the application.</summary>
    /// <seealso cref="Dorrevia.Framework.Wpf.ViewModelBase"/>
    public abstract class ViewModelBase : Dorrevia.Framework.Wpf.ViewModelBase
    {
        /// <summary>Whether this instance has been disposed or not.</summary>
        private bool _disposed;
        /// <summary>
        /// Whether the view model is actively loading its contents or not. This can be used to disable/enable the view accordingly to the
        /// state of the view model.
        /// </summary>
        private int _loadingData;
        /// <summary>A reference to the translation service to use within the view model instance.</summary>
        private ITranslationService _translationService;

        /// <summary>Prevents a default instance of the ViewModelBase class from being created.</summary>
        protected ViewModelBase()
        {
        }

        /// <summary>Finalizes an instance of the ViewModelBase class.</summary>
        ~ViewModelBase()
        {
            // Call the overloaded Dispose method with the parameter as false.
            this.Dispose(false);
        }

        /// <summary>Whether the view model is actively loading its contents or not. This can be used to disable/enable the view accordingly to the
        ///          state of the view model.</summary>
        /// <value><see langword="true"/> if this instance is loading data; otherwise, <see langword="false"/>.</value>
        protected bool IsLoadingData
        {
            get
            {
                // This is a counter rather than a flag, so nested BeginLoadData/EndLoadData pairs
                // work. Two begins and one end leave 1, which still reads as loading. A surplus
                // end makes it negative, which also reads as loading.
                return this._loadingData != 0;
            }
        }

        /// <summary>Gets or sets the reference to the translation service to use within the view model instance.</summary>
        /// <value>The translation service.</value>
        protected ITranslationService TranslationService
        {
            get
            {
                return this._translationService;
            }

            set
            {
                // Assigning the same service again does nothing, so the handler is never
                // registered twice.
                if (this._translationService == value)
                {
                    return;
                }

                if (this._translationService != null)
                {
                    // Unregister from the old service first so it no longer calls back into this
                    // view model.
                    this._translationService.LocaleChanged.Unregister<ViewModelBase>(this);
                }

                this._translationService = value;

                if (this._translationService == null)
                {
                    return;
                }

                // Translate at once so the text matches the new service's current locale without
                // waiting for a change.
                this.Translate();
                // The callback receives the view model as an argument instead of capturing it.
                this._translationService.LocaleChanged.Register<ViewModelBase>(this, vm => vm.OnTranslationServiceLocaleChanged());
            }
        }

        /// <summary>Whether the view model is translating its contents or not. This can be used to enable/disable animation effects or such like.</summary>
        /// <value><see langword="true"/> if this instance is translating; otherwise, <see langword="false"/>.</value>
        protected bool IsTranslating { get; set; }

        /// <summary>Performs the dispose job for the current instance.</summary>
        public void Dispose()
        {
            // Call the overloaded Dispose method with the parameter as true.
            this.Dispose(true);

            // Prevent the finalizer from being called - object has already been cleaned up.
            GC.SuppressFinalize(this);
        }

        /// <summary>The translate.</summary>
        /// <remarks>To be overridden.</remarks>
        protected virtual void Translate()
        {
        }

        /// <summary>The stop loading data.</summary>
        protected void EndLoadData()
        {
            this._loadingData--;
        }

        /// <summary>The start loading data.</summary>
        protected void BeginLoadData()
        {
            // Every call must be matched by exactly one EndLoadData.
            this._loadingData++;
        }

        /// <summary>Called when the translation service locale has been changed.</summary>
        private void OnTranslationServiceLocaleChanged()
        {
            // IsTranslating is set only for locale changes, not for the first Translate when the
            // service is assigned.
            this.IsTranslating = true;
            this.Translate();
            this.IsTranslating = false;
        }

        /// <summary>Performs the actual dispose job for the current instance based on the given parameters.</summary>
        /// <param name="disposing">The disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (this._disposed)
            {
                return;
            }

            // The service is unregistered only on explicit disposal. On the finalizer path, other
            // managed objects may already be finalized.
            if (disposing)
            {
                // Dispose the object only once.
                if (this._translationService != null)
                {
                    this._translationService.LocaleChanged.Unregister<ViewModelBase>(this);
                    this._translationService = null;
                }
            }

            this._disposed = true;
        }
    }
}
