using System.IO;
using Xunit;

namespace DuplicateSweeper.Tests
{
    public class LibraryReaderTest
    {
        static string LibraryFile(TempFolder folder, string location)
        {
            return folder.Write("Documents.library-ms",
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
                Assert.Null(LibraryReader.ReadLibraryPaths(Path.Combine(folder.Root, "missing.library-ms")));
                Assert.Null(LibraryReader.ReadLibraryPaths(LibraryFile(folder, Path.Combine(folder.Root, "gone"))));
            }
        }
    }
}
