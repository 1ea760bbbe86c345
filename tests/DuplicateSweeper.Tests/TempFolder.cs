using System;
using System.IO;
using Xunit;

// Several tests change the static Preferences and the thread's culture, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DuplicateSweeper.Tests
{
    /// <summary>
    /// A temporary folder for the files a test makes, removed with everything in it.
    /// </summary>
    sealed class TempFolder : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "DuplicateSweeperTests-" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Root);
        }

        /// <summary>
        /// Writes a file below the folder, creating its parent folders, and returns its full path.
        /// </summary>
        public string Write(string relativePath, string content)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
