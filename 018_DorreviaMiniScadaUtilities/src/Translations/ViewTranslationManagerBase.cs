using System;
using Dorrevia.MiniScada.Utilities.Services;

namespace Dorrevia.MiniScada.Utilities.Translations
{
  /// <summary>
  /// Hands the texts of one view on from a translation service and tells the view's
  /// TranslateExtensions when the language changed, so they rewrite their targets.
  /// </summary>
  public abstract class ViewTranslationManagerBase
  {
    private ITranslationService _translationService;

    public event EventHandler LocaleChanged;

    /// <summary>
    /// Setting a service raises LocaleChanged at once, so texts provided before it came get
    /// translated; later language changes of the service raise it again.
    /// </summary>
    public ITranslationService TranslationService
    {
      get
      {
        return _translationService;
      }
      set
      {
        if (_translationService == value)
        {
          return;
        }

        if (_translationService != null)
        {
          _translationService.LocaleChanged.Unregister<ViewTranslationManagerBase>(this);
        }

        _translationService = value;

        if (_translationService != null)
        {
          _translationService.LocaleChanged.Register<ViewTranslationManagerBase>(this, m => m.OnLocaleChanged());
        }

        OnLocaleChanged();
      }
    }

    /// <summary>
    /// Without a service the default value is returned.
    /// </summary>
    public string Translate(string key, string defaultValue)
    {
      return _translationService != null ? _translationService.Translate(key, defaultValue) : defaultValue;
    }

    protected void OnLocaleChanged()
    {
      EventHandler handler = LocaleChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }
  }
}
