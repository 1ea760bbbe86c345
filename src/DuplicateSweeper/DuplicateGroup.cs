using DuplicateSweeper.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using was.duplicatefilefinder;

namespace DuplicateSweeper
{
	/// <summary>
	/// Duplicated Group stores a collection of found duplicates for viewing/comparison
	/// </summary>
	[Serializable]
	public class DuplicateGroup : INotifyPropertyChanged
	{
		#region Private Fields
		/// <summary>
		/// The file type this duplicate group contains
		/// </summary>
		private EGroupFileType _groupFileType;

		/// <summary>
		/// The total size of the group in bytes.
		/// </summary>
		internal long _totalByteSize;

		/// <summary>
		/// The duplicate files
		/// </summary>
		private List<DuplicateFileInfo> _files;

		/// <summary>
		/// True, if all files are marked to remove
		/// </summary>
		private bool _allFilesMarkedRemove;
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the icon for a file with an associated program
		/// </summary>
		public Image Icon
		{
			get
			{
				// The first file's associated icon stands for the whole group. A null or empty
				// list, or any failure while extracting, gives no icon instead of an exception in
				// the binding.
				if (Files?.Count > 0)
				{
					try
					{
						if (Files[0].FileInfo.FullName != null)
						{
							using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(Files[0].FileInfo.FullName))
							{
								return icon.ToBitmap();
							}
						}
					}
					catch (Exception) { }
				}
				return null;
			}
		}

		/// <summary>
		///  Gets the file removal count
		/// </summary>
		public int GroupFileRemoveCount
		{
			get
			{
				if (_files != null &&
					_files.Count > 0)
				{
					// Reading this count also refreshes AllFilesMarkedRemove. The getter therefore
					// raises PropertyChanged for the flag and its tooltip as a side effect.
					var removalCount = _files.Count(p => p.IsMarkedRemove);
					AllFilesMarkedRemove = removalCount == _files.Count;
					return removalCount;
				}
				return 0;
			}
		}

		/// <summary>
		/// Gets or sets if all files are marked for removal
		/// </summary>
		public bool AllFilesMarkedRemove
		{
			get
			{
				return _allFilesMarkedRemove;
			}
			set
			{
				_allFilesMarkedRemove = value;
				// The tooltip is derived from this flag, so both names are raised together to keep
				// the view in step.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AllFilesMarkedRemove"));
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AllFilesMarkedRemoveToolTip"));
			}
		}

		/// <summary>
		///	Gets the tool tip for when all files are marked for removal.
		/// </summary>
		public string AllFilesMarkedRemoveToolTip
		{
			get
			{
				if (!_allFilesMarkedRemove)
				{
					return null;
				}
				return Strings.AllFilesInGroupMarkedForRemoval;
			}
		}

		/// <summary>
		/// The duplicate files within this group
		/// </summary>
		public List<DuplicateFileInfo> Files
		{
			get
			{
				return _files;
			}
			set
			{
				_files = value;
			}
		}

		/// <summary>
		/// The group file type
		/// </summary>
		internal EGroupFileType GroupFileType
		{
			get
			{
				return _groupFileType;
			}
		}

		/// <summary>
		/// Gets the total group byte size in bytes
		/// </summary>
		public long GroupByteSize
		{
			get
			{
				return _totalByteSize;
			}
		}

		/// <summary>
		/// Gets the formatted total group byte size
		/// </summary>
		public string FormattedGroupByteSize
		{
			get
			{
				// The total is a sum of file lengths and so is never negative, which keeps the
				// ulong cast exact.
				return FileHelper.FormatFileSize((ulong)_totalByteSize);
			}
		}

		/// <summary>
		/// Gets the group file count
		/// </summary>
		public int GroupFileCount
		{
			get
			{
				return Files.Count;
			}
		}

		/// <summary>
		/// Gets the title file name
		/// </summary>
		public string TitleFile
		{
			get
			{
				return Files[0].FileInfo.Name;
			}
		}
		#endregion

		#region ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateGroup"/> class.
		/// </summary>
		/// <param name="files">The files.</param>
		public DuplicateGroup(List<FileInfo> files)
		{
			// Repeated paths are dropped before sizes are summed, so a file listed twice is
			// counted once.
			var filesNoDupes = GetFileListRemoveDuplicateFiles(files);
			if (filesNoDupes.Count == 0)
			{
				// When no listed file still exists, _files stays null and the size stays 0. Files,
				// GroupFileCount and TitleFile then have no list to work on.
				return;
			}
			// The group's type is taken from the first surviving file only.
			_groupFileType = FileHelper.GetFileGroup(filesNoDupes[0].FullName);
			_files = new List<DuplicateFileInfo>();

			foreach (var file in filesNoDupes)
			{
				_totalByteSize += file.Length;
				var df = new DuplicateFileInfo(file);
				// Any change on a child file is re-raised as a change of this group's removal
				// count.
				df.PropertyChanged += DuplicateFile_PropertyChanged;
				_files.Add(df);
            }
        }

		/// <summary>
		/// Gets the file list remove duplicate files. There was a problem where this list could contain a file more than once.
		/// </summary>
		/// <param name="files">The files.</param>
		/// <returns></returns>
		private List<FileInfo> GetFileListRemoveDuplicateFiles(List<FileInfo> files)
		{
			var filelist = new List<FileInfo>();
			try
			{
				var set = new HashSet<string>();
				foreach (var fi in files ?? new List<FileInfo>(0))
				{
					// Keying on the lower-cased full path makes paths that differ only by case
					// count as one file. The path is recorded before Exists is checked, so a
					// missing file is dropped along with any later copy of its path.
					var fileName = fi.FullName?.ToLower();
					if (fileName != null &&
						set.Add(fileName) &&
						fi.Exists)
					{
						filelist.Add(fi);
					}
				}
			}
			catch (Exception) { }
			// On any exception, the files collected up to that point are returned.
			return filelist;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Keeps the newest file, deletes the other files
		/// </summary>
		public void KeepNewestFile()
		{
			if (_files != null)
			{
				// OrderBy is stable, so files with equal times keep their list order, and the
				// earliest of them is the one kept.
				SetRemoveFlagsByOrder(_files.OrderByDescending(p => p.FileInfo.CreationTime));
				ClearMarksWhenAllMarked();
			}
		}

		/// <summary>
		/// Keeps the oldest file, deletes the other files
		/// </summary>
		public void KeepOldestFile()
		{
			if (_files != null)
			{
				SetRemoveFlagsByOrder(_files.OrderBy(p => p.FileInfo.CreationTime));
				ClearMarksWhenAllMarked();
			}
		}

		/// <summary>
		/// Keeps the latest modified file
		/// </summary>
		public void KeepLatestModifiedFile()
		{
			if (_files != null)
			{
				SetRemoveFlagsByOrder(_files.OrderByDescending(p => p.FileInfo.LastWriteTime));
				ClearMarksWhenAllMarked();
			}
		}

		/// <summary>
		/// Keeps the earliest modified file
		/// </summary>
		public void KeepEarliestModifiedFile()
		{
			if (_files != null)
			{
				SetRemoveFlagsByOrder(_files.OrderBy(p => p.FileInfo.LastWriteTime));
				ClearMarksWhenAllMarked();
			}
		}

		/// <summary>
		/// Sets the remove flags.
		/// </summary>
		/// <param name="list">The list.</param>
		private void SetRemoveFlagsByOrder(IEnumerable<DuplicateFileInfo> list)
		{
			// True once one file has been kept. The first file in the given order is kept and
			// every later one is marked. For example, the order C, A, B keeps C and marks A and B.
			// An empty sequence changes nothing.
			bool oneKept = false;
			foreach (var file in list)
			{
				if (oneKept)
				{
					file.IsMarkedRemove = true;
					continue;
				}
				file.IsMarkedRemove = false;
				oneKept = true;
            }
		}

		/// <summary>
		/// Keeps all files.
		/// </summary>
		public void KeepAllFiles()
		{
			// No file is marked after this, so the all-marked check is not needed.
			_files?.ForEach(p => p.IsMarkedRemove = false);
		}

		/// <summary>
		/// Clears the remove marks when every file is marked for removal.
		/// </summary>
		private void ClearMarksWhenAllMarked()
		{
			// A group must never end with every copy marked. If it does, all marks are cleared
			// rather than one copy being kept.
			if (_files != null && _files.All(p => p.IsMarkedRemove))
			{
				_files.ForEach(p => p.IsMarkedRemove = false);
			}
		}

		/// <summary>
		/// The child file has changed, so signal that the group's removal count changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		public void DuplicateFile_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the count is raised, whatever property changed. When the view re-reads the
			// count, its getter also updates AllFilesMarkedRemove.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GroupFileRemoveCount"));
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
	}
}
