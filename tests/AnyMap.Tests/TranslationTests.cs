/*
 * Checks the text table behind L: loading a culture replaces both the named properties and the
 * lookups through T, keys without a translation keep their English wording, a region with no texts
 * of its own uses its language's texts, and T formats its arguments into the text it finds.
 */
using Elverex.AnyMap;
using Xunit;

namespace AnyMap.Tests
{
    public class TranslationTests : AppTest
    {
        public TranslationTests(AppFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void GermanTextsLoadAndEnglishComesBack()
        {
            L.Load("de-DE");
            Assert.Equal(("Einstellungen", "JA, BITTE", "Deutsche Sprache BETA"), (L.Settings, L.YES_PLEASE, L.German_language_BETA));
            Assert.Equal("Metrisch", L.T("Metric"));
            // The last entry of the file is loaded too.
            Assert.Equal("Track wird aufgezeichnet", L.T("Track recording in progress"));
            // What has no translation stays English.
            Assert.Equal(("Download", "Map summary"), (L.Download, L.T("Map summary")));

            // Loading en-GB has to bring every English text back, so nothing from the German load
            // remains.
            L.Load("en-GB");
            Assert.Equal(("Settings", "Metric"), (L.Settings, L.T("Metric")));
        }

        [Fact]
        public void ARegionWithoutItsOwnTextsTakesItsLanguage()
        {
            L.Load("de-AT");
            Assert.Equal("Einstellungen", L.Settings);
            // fr-FR has no texts here, so loading it after de-AT brings back the English wording.
            L.Load("fr-FR");
            Assert.Equal("Settings", L.Settings);
        }

        [Fact]
        public void AValueIsPutIntoTheText()
        {
            Assert.Equal("3 tracks", L.T("{0} tracks", "3"));
            // A lone opening brace is not a valid format string, so T lets the FormatException
            // through instead of returning the text.
            Assert.Throws<System.FormatException>(() => L.T("{ tracks", "3"));
        }
    }
}
