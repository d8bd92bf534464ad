using System.Linq;
using Dorrevia.MiniScada.Entities.CodeList;
using Xunit;

namespace Dorrevia.MiniScada.BusinessLogic.Tests
{
    public class CodeListLogicTests
    {
        [Fact]
        public void CodeListsAreBuiltFromThePropertiesFileAndTheTranslationFile()
        {
            ProgramFolder.SetToTestOutput();

            using (var logic = new CodeListLogic())
            {
                AppCodeListEntities lists = logic.GetApplicationCodeLists;

                Assert.Equal("en-US", Assert.Single(lists.Languages).LanguageName);

                // One list for each definition of the property, keyed by its model and version range.
                Assert.Contains(lists.ValveTypes.Keys, range => range.Model == "Energy");
                var valveTypes = lists.ValveTypes.Single(pair => pair.Key.Model == null && pair.Key.MinVersion == null && pair.Key.MaxVersion == "99.99").Value;
                Assert.Equal("DN 20", valveTypes.Single(entry => entry.Id == 3).DisplayName);

                var speeds = lists.ActuatorSpeeds.Single(pair => pair.Key.Model == null).Value;
                Assert.Equal(new[] { "Slow", "Normal", "Fast" }, speeds.Select(entry => entry.DisplayName));

                // The CO6 states are the one definition at register 32811.
                var co6States = Assert.Single(lists.CO6CommandStatuses).Value;
                Assert.Equal("Heating", co6States.Single(entry => entry.Id == 2).DisplayName);
            }
        }
    }
}
