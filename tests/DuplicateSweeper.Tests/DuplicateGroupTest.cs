using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DuplicateSweeper.Properties;
using Xunit;

namespace DuplicateSweeper.Tests
{
    public sealed class DuplicateGroupTest : IDisposable
    {
        readonly TempFolder _folder = new TempFolder();

        public void Dispose()
        {
            _folder.Dispose();
        }

        /// <summary>
        /// A group of three copies made and modified in 2002, 2003 and 2001, in that order.
        /// </summary>
        DuplicateGroup GroupOfThree()
        {
            return new DuplicateGroup(new[] { 2002, 2003, 2001 }.Select(year =>
            {
                string path = _folder.Write(year + ".txt", "copy");
                File.SetCreationTime(path, new DateTime(year, 1, 1));
                File.SetLastWriteTime(path, new DateTime(year, 1, 1));
                return new FileInfo(path);
            }).ToList());
        }

        [Fact]
        public void DropsRepeatedAndMissingPathsAndTotalsTheSize()
        {
            string a = _folder.Write("a.txt", "12345");
            string b = _folder.Write("b.txt", "123");

            // The missing file and the second a are dropped; the size is 5 + 3 = 8 bytes.
            var group = new DuplicateGroup(new List<FileInfo> { new FileInfo(a), new FileInfo(Path.Combine(_folder.Root, "missing.txt")), new FileInfo(b), new FileInfo(a) });

            Assert.Equal(new[] { a, b }, group.Files.Select(file => file.FileInfo.FullName));
            Assert.Equal(8, group.GroupByteSize);
        }

        /// <summary>
        /// Index 1 holds 2003 and index 2 holds 2001, so newest and latest modified keep 1, oldest
        /// and earliest keep 2.
        /// </summary>
        [Theory]
        [InlineData(nameof(DuplicateGroup.KeepNewestFile), 1)]
        [InlineData(nameof(DuplicateGroup.KeepOldestFile), 2)]
        [InlineData(nameof(DuplicateGroup.KeepLatestModifiedFile), 1)]
        [InlineData(nameof(DuplicateGroup.KeepEarliestModifiedFile), 2)]
        public void KeepRuleKeepsExactlyOneCopyOfAFullyMarkedGroup(string keepRule, int keptIndex)
        {
            var group = GroupOfThree();
            // Every copy is marked first, so exactly one unmarked copy shows the rule unmarked
            // just the kept one.
            group.Files.ForEach(file => file.IsMarkedRemove = true);

            typeof(DuplicateGroup).GetMethod(keepRule).Invoke(group, null);

            Assert.Equal(Enumerable.Range(0, 3).Select(index => index != keptIndex), group.Files.Select(file => file.IsMarkedRemove));
        }

        [Fact]
        public void CountsTheMarksAndNoticesEachChange()
        {
            var group = GroupOfThree();
            var notices = new List<string>();
            group.PropertyChanged += (sender, e) => notices.Add(e.PropertyName);

            group.Files[0].IsMarkedRemove = true;
            // One mark change gives one notice, for the count only; the tooltip stays null until
            // every file is marked.
            Assert.Equal(new[] { "GroupFileRemoveCount" }, notices);
            Assert.Equal(1, group.GroupFileRemoveCount);
            Assert.Null(group.AllFilesMarkedRemoveToolTip);

            group.Files.ForEach(file => file.IsMarkedRemove = true);
            Assert.Equal(3, group.GroupFileRemoveCount);
            Assert.True(group.AllFilesMarkedRemove);
            Assert.Equal(Strings.AllFilesInGroupMarkedForRemoval, group.AllFilesMarkedRemoveToolTip);

            group.KeepAllFiles();
            Assert.Equal(0, group.GroupFileRemoveCount);
        }
    }
}
