/*
 * Contract the localized code-list entities use to look up text by key with a fallback, and to
 * subscribe to locale changes through LocaleChanged.
 */
using Dorrevia.MiniScada.Interface;
#pragma warning disable 1591

namespace Dorrevia.MiniScada.Entities
{
    public interface IEntityTranslator
    {
        string GetValue(string key, string defaultValue);
        string GetDefaultValue(string key, string defaultValue);
        INotification LocaleChanged { get; }
    }
}
