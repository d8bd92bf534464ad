using Dorrevia.MiniScada.Interface;
using Xunit;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Tests
{
    /// <summary>
    /// The translation key of a unit drop-down entry; without translations its name is shown.
    /// </summary>
    public class UnitViewModelTests
    {
        [Fact]
        public void AUnitIsNamedByItsFirstNameWhateverAliasItIsGivenBy()
        {
            Assert.Equal("Percent", new UnitViewModel(null, NovoConUnit.c06_flow_perc).DisplayName);
            Assert.Equal("kW", new UnitViewModel(null, NovoConUnit.ThousandWatts).DisplayName);
            Assert.Equal("mA_4_20", new UnitViewModel(null, NovoConControlSignalType.CurrentControl4_20).DisplayName);
        }
    }
}
