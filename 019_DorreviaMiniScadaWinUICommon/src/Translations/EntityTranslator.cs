/*
 * Lets entities fetch translated text through a replaceable translation service and be told when
 * the locale changes. Its own LocaleChanged fires when the service is replaced and whenever the
 * current service reports a locale change, because the setter forwards that service's
 * notification. With no service set, lookups return the supplied default.
 */
using System;
using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities;
using Dorrevia.MiniScada.Utilities.Services;

namespace Dorrevia.MiniScada.WinUI.Common.Translations
{
   public class EntityTranslator : IEntityTranslator
   {
      #region Fields

      private Dorrevia.MiniScada.Utilities.Services.ITranslationService _translationService;
      private readonly Notification _localeChanged = new Notification();

      #endregion

      #region Properties - Implementation of IEntityTranslator

      public ITranslationService TranslationService
      {
         get { return _translationService; }
         set
         {
            // Assigning the same instance rewires nothing and sends no notification.
            if (_translationService == value)
               return;

            if (_translationService != null)
            {
               // Detaching from the old service stops its locale changes from reaching this
               // translator's observers.
               _translationService.LocaleChanged.Unregister<EntityTranslator>(this);
            }

            _translationService = value;
            // Observers are told before the new service's subscription is added, so they refresh
            // against the new service at once.
            NotifyLocaleChanged();

            if (_translationService != null)
            {
               // The handler receives the translator as its argument, so forwarding calls
               // NotifyLocaleChanged on this instance.
               _translationService.LocaleChanged.Register<EntityTranslator>(this, t => t.NotifyLocaleChanged());
            }
         }
      }

      #endregion

      #region Helpers

      private void NotifyLocaleChanged()
      {
         _localeChanged.NotifyObservers();
      }

      #endregion

      #region Virtu

      #region Implementation of IEntityTranslator

      public string GetValue(string key, string defaultValue)
      {
         return (TranslationService != null
                    ? TranslationService.Translate(key, defaultValue)
                    : defaultValue);
      }

      public string GetDefaultValue(string key, string defaultValue)
      {
         return (TranslationService != null
                    ? TranslationService.TranslateDefault(key, defaultValue)
                    : defaultValue);
      }

      public void RegisterObserver<T>(T observer, Action<T> eventHandler) where T : EntityBase
      {
         _localeChanged.Register(observer, eventHandler);
      }

      public void UnregisterObserver<T>(T observer) where T : EntityBase
      {
         _localeChanged.Unregister(observer);
      }

      public INotification LocaleChanged
      {
         get { return _localeChanged; }
      }

      #endregion

      #endregion
   }
}
