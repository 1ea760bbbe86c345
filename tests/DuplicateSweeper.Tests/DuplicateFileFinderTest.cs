using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using was.duplicatefilefinder;
using Xunit;

namespace DuplicateSweeper.Tests
{
    public class DuplicateFileFinderTest
    {
        /// <summary>
        /// A finder set up from the Preferences, as SearchProgress sets it up.
        /// </summary>
        static DuplicateFileFinder NewFinder()
        {
            return new DuplicateFileFinder
            {
                IsUsingMaximumFileSize = Preferences.UseMaximumSearchFileSize,
                IsUsingMinimumFileSize = Preferences.UseMinimumSearchFileSize,
                MaximumFileSize = Preferences.SearchMaximumFileSize,
                MinimumFileSize = Preferences.SearchMinimumFileSize,
                SearchForFileTypeOnly = Preferences.SearchForFileTypeOnly,
                FileTypesToSearchFor = Preferences.FileTypesToSearchFor,
                ExcludedFileTypes = Preferences.ExcludedFileTypes,
            };
        }

        /// <summary>
        /// Runs a search of the folder and returns the groups found, each as its sorted paths, and
        /// whether the completion followed them.
        /// </summary>
        static List<string[]> Search(DuplicateFileFinder finder, string folder, out bool completed, int waitSeconds = 10)
        {
            var groups = new List<string[]>();
            var complete = new ManualResetEventSlim();
            finder.OnDuplicateFilesFound += (sender, e) => groups.Add(e.DuplicateFiles.Select(file => file.FullName).OrderBy(path => path).ToArray());
            finder.OnDuplicateSearchComplete += (sender, e) => complete.Set();
            // The search runs on another thread; this call returns before it completes.
            finder.SearchForDuplicatesInDirectories(new List<string> { folder });
            // Wait gives false when no completion arrives in time, so completed also catches a
            // search that never finishes.
            completed = complete.Wait(TimeSpan.FromSeconds(waitSeconds));
            // Groups and their paths are sorted, so the asserts do not depend on the order the
            // finder reports them in.
            return groups.OrderBy(group => group[0]).ToList();
        }

        [Fact]
        public void SearchByContentHandsExactlyTheIdenticalFiles()
        {
            using (var folder = new TempFolder())
            {
                string content = new string('a', 500) + "tail";
                // a2.bin sits in a subfolder, so grouping it shows that the search walks
                // subfolders.
                string[] a = { folder.Write("a1.bin", content), folder.Write(Path.Combine("sub", "a2.bin"), content) };
                string[] b = { folder.Write("b1.txt", "same text"), folder.Write("b2.txt", "same text") };
                // The same size and the same first 500 bytes, other bytes after them.
                folder.Write("c.bin", new string('a', 500) + "tall");
                folder.Write("unique.txt", "a file of its own");

                var groups = Search(NewFinder(), folder.Root, out bool completed);

                // c.bin matches a1 in size and in its first 500 bytes, so leaving it out shows
                // that bytes past them are compared.
                Assert.Equal(new[] { a, b }, groups);
                Assert.True(completed);
            }
        }

        [Fact]
        public void SearchByFileNameGroupsSameNamesWithOtherBytes()
        {
            // The finder reads the search type from Preferences itself, since NewFinder does not
            // pass it; finally sets it back for the other tests.
            Preferences.DuplicateSearchType = EDuplicateSearchType.FileName;
            try
            {
                using (var folder = new TempFolder())
                {
                    string[] same = { folder.Write(Path.Combine("one", "same.txt"), "first"), folder.Write(Path.Combine("two", "same.txt"), "second one") };
                    // other.txt has a1's content but another name, so it must stay out of the name
                    // groups.
                    folder.Write("other.txt", "first");

                    var groups = Search(NewFinder(), folder.Root, out bool completed);

                    Assert.Equal(new[] { same }, groups);
                    Assert.True(completed);
                }
            }
            finally
            {
                Preferences.DuplicateSearchType = EDuplicateSearchType.Content;
            }
        }

        [Fact]
        public void FiltersSkipHiddenExcludedOtherTypesAndEmptyFiles()
        {
            using (var folder = new TempFolder())
            {
                string[] kept = { folder.Write("k1.txt", "kept"), folder.Write("k2.txt", "kept") };
                // Hidden by name under Mono, by attribute on Windows.
                File.SetAttributes(folder.Write(".h1.txt", "hidden file"), FileAttributes.Hidden);
                File.SetAttributes(folder.Write(".h2.txt", "hidden file"), FileAttributes.Hidden);
                folder.Write(Path.Combine(".hidden", "x1.txt"), "in a hidden folder");
                folder.Write(Path.Combine(".hidden", "x2.txt"), "in a hidden folder");
                // Hidden only after its files are written, so the files themselves carry no hidden
                // mark.
                new DirectoryInfo(Path.Combine(folder.Root, ".hidden")).Attributes |= FileAttributes.Hidden;
                // "part" is one of the excluded types that Preferences lists without a dot.
                folder.Write("p1.part", "partial download");
                folder.Write("p2.part", "partial download");
                folder.Write("d1.dat", "not a chosen type");
                folder.Write("d2.dat", "not a chosen type");
                folder.Write("e1.txt", "");
                folder.Write("e2.txt", "");

                var finder = NewFinder();
                finder.SearchForFileTypeOnly = true;
                // ".part" is a chosen type, so only the exclusion keeps p1 and p2 out: exclusion
                // wins over the chosen types.
                finder.FileTypesToSearchFor = new HashSet<string> { ".txt", ".part" };

                // The empty e1 and e2 are identical, so leaving them out shows that empty files
                // are skipped.
                Assert.Equal(new[] { kept }, Search(finder, folder.Root, out _));
            }
        }

        [Fact]
        public void SizeBoundsAreStrictAtBothEnds()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("min1.txt", "1234");
                folder.Write("min2.txt", "1234");
                string[] inside = { folder.Write("in1.txt", "123456"), folder.Write("in2.txt", "123456") };
                folder.Write("max1.txt", "12345678");
                folder.Write("max2.txt", "12345678");

                var finder = NewFinder();
                finder.IsUsingMinimumFileSize = true;
                // WriteAllText writes these ASCII digits as one byte each: 4 and 8 bytes sit on
                // the bounds and drop out, 6 bytes stays.
                finder.MinimumFileSize = 4;
                finder.IsUsingMaximumFileSize = true;
                finder.MaximumFileSize = 8;

                Assert.Equal(new[] { inside }, Search(finder, folder.Root, out _));
            }
        }

        [Fact]
        public void ASearchWaitingInAHandlerIsNotJoinedByASecondOne()
        {
            using (var folder = new TempFolder())
            using (var entered = new SemaphoreSlim(0))
            using (var release = new ManualResetEventSlim())
            using (var complete = new ManualResetEventSlim())
            {
                folder.Write("a1.txt", "same");
                folder.Write("a2.txt", "same");
                var finder = NewFinder();
                // Blocks the first search inside its progress report until release is set.
                finder.OnDuplicateProgress += (sender, e) => { entered.Release(); release.Wait(); };
                finder.OnDuplicateSearchComplete += (sender, e) => complete.Set();
                var paths = new List<string> { folder.Root };

                finder.SearchForDuplicatesInDirectories(paths);
                Assert.True(entered.Wait(TimeSpan.FromSeconds(10)));
                // Once the first search waits in its handler, a second request must not start another.
                Thread.Sleep(300);
                finder.SearchForDuplicatesInDirectories(paths);
                // A second search would enter this handler and release the semaphore, so a timeout
                // here means none started.
                bool secondStarted = entered.Wait(TimeSpan.FromSeconds(1));
                release.Set();

                Assert.False(secondStarted);
                // The first search still completes once it is released.
                Assert.True(complete.Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void AfterStopNoCompletionIsRaised()
        {
            using (var folder = new TempFolder())
            {
                folder.Write("a1.txt", "same");
                folder.Write(Path.Combine("sub", "a2.txt"), "same");
                var finder = NewFinder();
                // Stopped at its first progress report, while it walks the folders.
                finder.OnDuplicateProgress += (sender, e) => finder.Stop();

                // A short wait, since no completion is expected and the full timeout would only
                // slow the test.
                var groups = Search(finder, folder.Root, out bool completed, 2);

                Assert.False(completed);
                Assert.Empty(groups);
            }
        }
    }
}
