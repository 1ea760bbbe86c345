using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using DuplicateSweeper.Properties;
using Xunit;

namespace DuplicateSweeper.Tests
{
    /// <summary>
    /// Saves and loads the Preferences with BinaryFormatter, as the App does, and sets every
    /// setting and the thread's culture back afterwards.
    /// </summary>
    public sealed class PreferencesTest : IDisposable
    {
        /// <summary>
        /// Field initialisers run for each test, so the settings from before the test are saved
        /// here and loaded back in Dispose.
        /// </summary>
        readonly MemoryStream _saved = Save();
        readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;

        static MemoryStream Save()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new Preferences());
            stream.Position = 0;
            return stream;
        }

        static void Load(Stream stream)
        {
            new BinaryFormatter().Deserialize(stream);
        }

        public void Dispose()
        {
            Preferences.UITwoLetterISOLanguageName = null;
            // Load applies the stored language to this thread, so the thread's cultures are set
            // back only after it.
            Load(_saved);
            UILanguage.CultureInfo = null;
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
        }

        /// <summary>
        /// Sets every saved setting to one of two sets of values.
        /// </summary>
        static void SetEverySetting(bool first)
        {
            Preferences.ExcludedFileTypes = new List<string> { first ? "tmp" : "bak" };
            Preferences.SortGroupsByTitle = first;
            Preferences.ShowSearchResultsTutorial = !first;
            Preferences.ShowPreview = !first;
            Preferences.UseMaximumSearchFileSize = !first;
            Preferences.SearchMaximumFileSize = first ? 500 : 600;
            Preferences.UseMinimumSearchFileSize = first;
            Preferences.SearchMinimumFileSize = first ? 7 : 8;
            Preferences.SearchForFileTypeOnly = first;
            Preferences.FileTypesToSearchFor = new HashSet<string> { first ? ".jpg" : ".png" };
            Preferences.RemovalPath = first ? "removed" : "moved";
            Preferences.IsRemovalPathDefault = !first;
            Preferences.DeleteEmptyFoldersOnRemoval = first;
            // null stands for no stored language.
            Preferences.UITwoLetterISOLanguageName = first ? "de" : null;
        }

        [Fact]
        public void RoundTripKeepsTheSettings()
        {
            SetEverySetting(true);
            MemoryStream saved = Save();
            // The second set differs in every setting, so a setting the round trip drops keeps a
            // wrong value and fails below.
            SetEverySetting(false);

            Load(saved);

            Assert.Equal(new[] { "tmp" }, Preferences.ExcludedFileTypes);
            Assert.True(Preferences.SortGroupsByTitle);
            Assert.False(Preferences.ShowSearchResultsTutorial);
            Assert.False(Preferences.ShowPreview);
            Assert.False(Preferences.UseMaximumSearchFileSize);
            Assert.Equal(500, Preferences.SearchMaximumFileSize);
            Assert.True(Preferences.UseMinimumSearchFileSize);
            Assert.Equal(7, Preferences.SearchMinimumFileSize);
            Assert.True(Preferences.SearchForFileTypeOnly);
            Assert.Equal(new[] { ".jpg" }, Preferences.FileTypesToSearchFor);
            Assert.Equal("removed", Preferences.RemovalPath);
            Assert.False(Preferences.IsRemovalPathDefault);
            Assert.True(Preferences.DeleteEmptyFoldersOnRemoval);
            Assert.Equal("de", Preferences.UITwoLetterISOLanguageName);
            // The stored language is applied to the thread that loads the preferences.
            Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// A blank path, or any path marked default, loads as the recycle bin text and as default;
        /// "RECYCLE BIN" keeps its text but loads as default; another path not marked default
        /// stays.
        /// </summary>
        [Theory]
        [InlineData(" ", false, null, true)]
        [InlineData("RECYCLE BIN", false, "RECYCLE BIN", true)]
        [InlineData("removed", true, null, true)]
        [InlineData("removed", false, "removed", false)]
        public void LoadingAppliesTheRemovalPathRules(string removalPath, bool isDefault, string expectedPath, bool expectedDefault)
        {
            Preferences.RemovalPath = removalPath;
            Preferences.IsRemovalPathDefault = isDefault;

            Load(Save());

            // null stands for the recycle bin text.
            Assert.Equal(expectedPath ?? Strings.RecycleBin, Preferences.RemovalPath);
            Assert.Equal(expectedDefault, Preferences.IsRemovalPathDefault);
        }
    }
}
