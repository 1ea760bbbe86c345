using System.Globalization;
using System.Threading;
using Xunit;

namespace DuplicateSweeper.Tests
{
    public class UILanguageTest
    {
        [Fact]
        public void AppliesTheCultureToAThreadAndRevertsToTheStartupCulture()
        {
            Thread thread = Thread.CurrentThread;
            CultureInfo startup = thread.CurrentUICulture;
            // Applying a language also changes the formatting culture, so both cultures are saved
            // here and restored in the finally block.
            CultureInfo formatting = thread.CurrentCulture;
            try
            {
                // With no culture set, nothing is applied and the startup language is read.
                UILanguage.ApplyToThread(thread);
                Assert.Same(startup, thread.CurrentUICulture);
                Assert.Equal(startup.TwoLetterISOLanguageName, UILanguage.TwoLetterISOLanguageName);

                UILanguage.TwoLetterISOLanguageName = "de";
                UILanguage.ApplyToThread(thread);
                Assert.Equal("de", thread.CurrentUICulture.TwoLetterISOLanguageName);
                Assert.Equal("de", thread.CurrentCulture.TwoLetterISOLanguageName);

                UILanguage.RevertThread(thread);
                // Reverting returns the thread to the culture captured at startup, not to the last
                // one applied.
                Assert.Equal(startup, thread.CurrentUICulture);
            }
            finally
            {
                // UILanguage keeps static state, so clearing it stops later tests from inheriting
                // "de".
                UILanguage.CultureInfo = null;
                thread.CurrentCulture = formatting;
                thread.CurrentUICulture = startup;
            }
        }
    }
}
