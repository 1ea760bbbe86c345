using System;
using System.IO;
using Xunit;

namespace DuplicateSweeper.Tests
{
    public class LibraryReaderTest
    {
        static string LibraryFile(TempFolder folder, string location, string relativePath = "Documents.library-ms")
        {
            // A library file with one folder, location, given as its url.
            return folder.Write(relativePath,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                "<libraryDescription xmlns=\"http://schemas.microsoft.com/windows/2009/library\">\n" +
                "  <searchConnectorDescriptionList>\n" +
                "    <searchConnectorDescription publisher=\"Microsoft\" product=\"Windows\">\n" +
                "      <isDefaultSaveLocation>true</isDefaultSaveLocation>\n" +
                "      <simpleLocation>\n" +
                "        <url>" + location + "</url>\n" +
                "      </simpleLocation>\n" +
                "    </searchConnectorDescription>\n" +
                "  </searchConnectorDescriptionList>\n" +
                "</libraryDescription>\n");
        }

        [Fact]
        public void ReadsTheExistingFolderOfALibraryFile()
        {
            using (var folder = new TempFolder())
            {
                Assert.Equal(new[] { folder.Root }, LibraryReader.ReadLibraryPaths(LibraryFile(folder, folder.Root)));
                // Null, not an empty array, for a missing file and for a library whose only folder
                // is gone.
                Assert.Null(LibraryReader.ReadLibraryPaths(Path.Combine(folder.Root, "missing.library-ms")));
                Assert.Null(LibraryReader.ReadLibraryPaths(LibraryFile(folder, Path.Combine(folder.Root, "gone"))));
            }
        }

        [Fact]
        public void FindsTheLibraryFilesUnderApplicationData()
        {
            // Under Mono the application-data folder is XDG_CONFIG_HOME.
            string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            using (var folder = new TempFolder())
            {
                // The process environment is shared, so the old value is put back in finally.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder.Root);
                try
                {
                    string library = LibraryFile(folder, folder.Root, Path.Combine("Microsoft", "Windows", "Libraries", "Documents.library-ms"));

                    // GetLibraries gives the library files themselves, not the folders they list.
                    Assert.Equal(new[] { library }, LibraryReader.GetLibraries());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
                }
            }
        }
    }
}
