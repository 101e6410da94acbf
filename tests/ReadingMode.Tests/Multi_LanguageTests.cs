/*
 * Checks that Multi_Language.setLanguageIndex turns the current UI culture into languageIndex.
 * Each of eight cultures maps to its position in a fixed list, and any other culture maps to 0.
 */
using System.Globalization;
using Xunit;

namespace ReadingMode.Tests
{
    public class Multi_LanguageTests
    {
        [Fact]
        public void SetLanguageIndexMapsTheEightCulturesAndFallsBackToEnglish()
        {
            // CurrentUICulture is changed for the running thread, so the finally block puts it
            // back for later tests.
            CultureInfo saved = CultureInfo.CurrentUICulture;
            string[] cultures = { "en-US", "zh-TW", "zh-CN", "ja-JP", "fr-FR", "de-DE", "it-IT", "es-ES" };
            try
            {
                for (int i = 0; i < cultures.Length; i++)
                {
                    CultureInfo.CurrentUICulture = new CultureInfo(cultures[i]);
                    Multi_Language.setLanguageIndex();
                    Assert.Equal(i, Multi_Language.languageIndex);
                }

                // fr-CA expects 0 even though fr-FR maps to 4, so sharing a language is not enough
                // to match.
                CultureInfo.CurrentUICulture = new CultureInfo("fr-CA");
                Multi_Language.setLanguageIndex();
                Assert.Equal(0, Multi_Language.languageIndex);
            }
            finally
            {
                CultureInfo.CurrentUICulture = saved;
            }
        }
    }
}
