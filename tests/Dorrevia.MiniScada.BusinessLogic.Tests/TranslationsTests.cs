using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Dorrevia.MiniScada.BusinessLogic.Tests
{
    public class TranslationsTests : IDisposable
    {
        public TranslationsTests()
        {
            ProgramFolder.SetToTestOutput();
        }

        public void Dispose()
        {
            ProgramFolder.SetToTestOutput();
        }

        [Fact]
        public async Task EnglishTranslationsAndTheLanguageListComeFromTheTranslationFile()
        {
            using (var translations = new Translations())
            {
                Assert.Equal(new[] { "en-US" }, translations.GetAllLanguages());

                // Start-up asks for en-US, the default language, which is then loaded only once.
                var loaded = await translations.GetTranslationsAsync("en-US");

                var english = Assert.Single(loaded);
                Assert.True(english.IsDefaultLanguage);
                Assert.Equal("NovoCon Configuration Tool", english.Translations["Dorrevia.MiniScada.ApplicationName"]);
                Assert.Equal("English (United States)", english.Translations["Dorrevia.MiniScada.CodeList.Language.en-US"]);
                // A unit drop-down entry and the caption of a message box.
                Assert.Equal("%", english.Translations["Dorrevia.MiniScada.Units.Percent"]);
                Assert.Equal("Firmware upgrade", english.Translations["Firmware upgrade was finished successfully!.Title"]);
            }
        }

        [Fact]
        public async Task MissingTranslationFileIsReported()
        {
            ProgramFolder.Set(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));

            using (var translations = new Translations())
            {
                await Assert.ThrowsAsync<FileNotFoundException>(() => translations.GetTranslationsAsync("en-US"));
            }
        }
    }
}
