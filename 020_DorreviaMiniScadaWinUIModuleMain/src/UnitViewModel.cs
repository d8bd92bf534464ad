#region Using Directives

using System.Linq;
using System.Reflection;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.WinUI.Common;
using Dorrevia.MiniScada.WinUI.Common.Interfaces.Services;

#endregion

namespace Dorrevia.MiniScada.WinUI.Module.Main
{
    /// <summary>
    /// An entry of a unit or status drop-down: the number written to the device and the text
    /// shown for it, translated when the translations hold its key.
    /// </summary>
    public class UnitViewModel : MainUIViewModelBase
    {
        #region Private Fields

        private const string UnitKey = "Dorrevia.MiniScada.Units.";

        #endregion

        #region Constructors

        public UnitViewModel(IServiceLocator serviceLocator, NovoConUnit unit)
            : this(serviceLocator, (int)unit, UnitKey + FirstName(unit))
        {
        }

        public UnitViewModel(IServiceLocator serviceLocator, NovoConControlSignalType signalType)
            : this(serviceLocator, (int)signalType, UnitKey + FirstName(signalType))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitViewModel"/> class. Without a
        /// translation the key is shown, less the unit key prefix.
        /// </summary>
        /// <param name="serviceLocator">The service locator.</param>
        /// <param name="unitId">The number of the unit or status.</param>
        /// <param name="displayKey">The translation key of its text.</param>
        public UnitViewModel(IServiceLocator serviceLocator, int unitId, string displayKey)
            : base(serviceLocator)
        {
            UnitId = unitId;
            string defaultName = displayKey.StartsWith(UnitKey, System.StringComparison.Ordinal) ? displayKey.Substring(UnitKey.Length) : displayKey;
            ITranslationService translationService = serviceLocator == null ? null : serviceLocator.GetService<ITranslationService>();
            DisplayName = translationService == null ? defaultName : translationService.Translate(displayKey, defaultName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The name the enum declares first for the value. Aliases share a value, and the name
        /// ToString picks among them varies, so the key is built from this one.
        /// </summary>
        private static string FirstName(System.Enum value)
        {
            return value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).OrderBy(f => f.MetadataToken).First(f => value.Equals(f.GetValue(null))).Name;
        }

        #endregion

        #region Properties

        public int UnitId { get; private set; }

        public string DisplayName { get; private set; }

        #endregion

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
