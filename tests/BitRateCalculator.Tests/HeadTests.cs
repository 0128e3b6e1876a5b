using System;
using System.IO;
using BitRateCalculator.Droid;
using BitRateCalculator.Helpers;
using Xunit;

namespace BitRateCalculator.Tests
{
    public class HeadTests
    {
        [Theory]
        [InlineData("en_US", "en-US")]
        [InlineData("en_ES", "en")]
        [InlineData("gsw_CH", "de-CH")]
        [InlineData("xx_YY", "en")]
        public void PhoneLocaleGivesCulture(string locale, string culture)
        {
            // The inline cases cover an exact culture, a region the language lacks ("en_ES" gives
            // "en"), a mapped code ("gsw_CH" gives "de-CH") and an unknown locale falling back to
            // "en".
            Environment.SetEnvironmentVariable("PHONE_LOCALE", locale);
            try
            {
                Assert.Equal(culture, new Localize().GetCurrentCultureInfo().Name);
            }
            finally
            {
                // Cleared in finally so a failing assertion cannot leave the locale set for later
                // tests in the same process.
                Environment.SetEnvironmentVariable("PHONE_LOCALE", null);
            }
        }

        [Fact]
        public void FoldersLieUnderDocumentsOnStorage()
        {
            Phone.Start();
            var folders = new FolderPath_Android();
            string documents = Path.Combine(Phone.Storage, "Documents");

            Assert.Equal(Path.Combine(documents, "BRTResults"), folders.GetFolderPath());
            Assert.Equal(Path.Combine(documents, "tempresults"), folders.GetTempFolderPath());
            // The temp folder must exist after GetTempFolderPath is called, even though nothing
            // created it beforehand.
            Assert.True(Directory.Exists(Path.Combine(documents, "tempresults")));
        }

        [Fact]
        public void LongAlertIsToastCutAt100Characters()
        {
            Phone.Start();

            string toast = Phone.Printed(() => Globals.LongAlert(new string('x', 150)));

            // Together with the next assertion, this pins the cut at exactly 100: a run of 100 'x'
            // is present and a run of 101 is not.
            Assert.Contains(new string('x', 100), toast);
            Assert.DoesNotContain(new string('x', 101), toast);
        }
    }
}
