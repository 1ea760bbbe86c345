/*
 * Removes the duplicates marked for removal on a background thread. Each file is either sent to
 * the recycle bin through the shell's SHFileOperation or moved, by copy then delete, into a
 * configured removal folder that mirrors the source layout below the common root of the searched
 * folders. StartRemoveFiles stores the file list and folders in fields, then starts the thread.
 * RemoveFiles reads those fields, checks the cancel flag before each file, and sends progress text
 * and the completion event to the UI thread through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DuplicateSweeper.Properties;
using was.duplicatefilefinder;
using IO = System.IO;
using Label = System.Windows.Controls.Label;

namespace DuplicateSweeper
{
	/// <summary>
	/// Interaction logic for RemoveProgress.xaml
	/// </summary>
	public partial class RemoveProgress : UserControl
	{
		public event RemoveCompleteEventHandler OnRemovalComplete;
		/// <summary>
		/// Cleared by StartRemoveFiles and set by the Cancel button. The removal loop checks it
		/// before each file and passes it on in the completion event.
		/// </summary>
		bool _stopProcessing = false;
		Thread _backgroundThread;
		List<DuplicateFileInfo> _files;
		IEnumerable<SearchFolderEntry> _foldersInSearch;

		[DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Auto)]
		public static extern int SHFileOperation(ref SHFILEOPSTRUCT FileOp);

		/// <summary>
		/// FOF_ALLOWUNDO makes FO_DELETE send the file to the recycle bin rather than delete it for
		/// good, and FOF_NOCONFIRMATION suppresses the shell's prompts.
		/// </summary>
		public const int FO_DELETE = 3;
		public const int FOF_ALLOWUNDO = 0x40;
		public const int FOF_NOCONFIRMATION = 0x0010;

		/// <summary>
		/// Fields are marshaled in declaration order to match the native shell structure, so their
		/// order must not change.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEOPSTRUCT
		{
			public IntPtr hwnd;
			[MarshalAs(UnmanagedType.U4)]
			public int wFunc;
			public string pFrom;
			public string pTo;
			public short fFlags;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fAnyOperationsAborted;
			public IntPtr hNameMappings;
			public string lpszProgressTitle;
		}

		#region Constructor

		public RemoveProgress()
		{
			InitializeComponent();

			try
			{
				// A failure to load the bitmap is swallowed so the control still works without its
				// image.
				this.progressImage.Image = Properties.Resources.ResourceBitmap;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The fields are set before Start so the new thread sees them. Each call starts a new
		/// thread that shares these fields.
		/// </summary>
		public void StartRemoveFiles(List<DuplicateFileInfo> files, IEnumerable<SearchFolderEntry> foldersInSearch)
		{
			_stopProcessing = false;
			_files = files;
			_foldersInSearch = foldersInSearch;
			_backgroundThread = new Thread(RemoveFiles);
			UILanguage.ApplyToThread(_backgroundThread);
			_backgroundThread.Start();
		}

		#endregion

		#region Events

		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			_stopProcessing = true;
		}

		#endregion

		private void RemoveFiles()
		{
			{
				int filesSkipped = 0;
				int filesRemoved = 0;
				IO.DriveInfo[] drives = IO.DriveInfo.GetDrives();
				string rootPath = GetRootPathForResults(_foldersInSearch);
				// Descending order visits a subfolder such as C:\A\B before its parent C:\A, so a
				// subfolder already emptied and deleted no longer keeps the parent from being
				// removed.
				foreach (DuplicateFileInfo duplicateFile in _files.OrderByDescending(x => x.FileInfo.DirectoryName).ThenByDescending(x => x.FileInfo.Name))
				{
					// Cancelling takes effect between files; a file already being moved is
					// finished.
					if (_stopProcessing)
					{
						break;
					}

					if (duplicateFile.IsMarkedRemove)
					{
						bool removedOk = false;
						if (Preferences.IsRemovalPathDefault)
						{
							string driveRoot = IO.Directory.GetDirectoryRoot(duplicateFile.FileInfo.FullName);
							// Drive names are roots such as "E:\", which match GetDirectoryRoot. A share
							// path's root, such as "\\server\share", names no drive.
							if (driveRoot.StartsWith(@"\\") || drives.Any(d => d.Name == driveRoot && (d.DriveType == IO.DriveType.Removable || d.DriveType == IO.DriveType.Network)))
							{
								// Removable drives and network drives or shares have no recycle bin, so
								// the file is skipped.
								Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { labelProgressDescription.Content = string.Format(Strings.FileSkippedFormat, ++filesSkipped); }));
								continue;
							}

							SHFILEOPSTRUCT shf = new SHFILEOPSTRUCT();
							shf.wFunc = FO_DELETE;
							shf.fFlags = FOF_ALLOWUNDO | FOF_NOCONFIRMATION;
							// pFrom is a list of paths ended by an empty entry, so the path is
							// followed by two nulls.
							shf.pFrom = duplicateFile.FileInfo.FullName + '\0' + '\0';
							// A return of 0 means the shell reported success.
							int ret = SHFileOperation(ref shf);
							removedOk = ret == 0;
						}
						else
						{
							try
							{
								// If the removal folder is unset or missing, nothing is moved and
								// removedOk stays false.
								if (!string.IsNullOrWhiteSpace(Preferences.RemovalPath) && IO.Directory.Exists(Preferences.RemovalPath))
								{
									// Example: with root "C:\Data", removal folder "D:\Removed"
									// and a file in "C:\Data\Sub", the target is
									// "D:\Removed\Sub\file.txt". With root "" the whole directory
									// is kept with its colon dropped:
									// "D:\Removed\C\Data\Sub\file.txt". With a null root the file
									// lands directly in the removal folder.
									string destPath = rootPath == null ? IO.Path.Combine(Preferences.RemovalPath, duplicateFile.FileInfo.Name) : IO.Path.Combine(Preferences.RemovalPath, duplicateFile.FileInfo.DirectoryName.Remove(0, rootPath.Length).TrimStart(IO.Path.DirectorySeparatorChar).Replace(":", ""), duplicateFile.FileInfo.Name);

									// If the destination file already exist, add a counter to the end.
									if (IO.File.Exists(destPath))
									{
										// Tries "a-1.txt", "a-2.txt" and so on until a free name
										// is found. The target directory already exists here
										// because a file is in it.
										int counter = 1;
										string fileWithoutExt = IO.Path.GetFileNameWithoutExtension(duplicateFile.FileInfo.Name);
										string extension = IO.Path.GetExtension(duplicateFile.FileInfo.Name);
										// MAX_PATH = 260 char; keep 255 to be safe.
										do
										{
											// Main folder: {basepath}\\{filename}-counter.{ext}
											// Sub folder : {basepath}\\{subpath}\\{filename}-counter.{ext}
											destPath = string.IsNullOrWhiteSpace(rootPath) ? IO.Path.Combine(Preferences.RemovalPath, string.Format("{0}-{1}{2}", fileWithoutExt, counter++, extension))
																						  : IO.Path.Combine(Preferences.RemovalPath, duplicateFile.FileInfo.DirectoryName.Remove(0, rootPath.Length).TrimStart(IO.Path.DirectorySeparatorChar).Replace(":", ""), string.Format("{0}-{1}{2}", fileWithoutExt, counter++, extension));

											// So we don't spin for nothing if path is too damn long.
											if (destPath.Length > 255)
											{
												// Leaving destPath longer than 255 makes the copy
												// step below skip this file.
												break;
											}
										}
										while (IO.File.Exists(destPath));
									}
									else if (destPath.Length <= 255)
									{
										// Verify that destination directory exists, otherwise we will create it as necessary.
										string destDirectory = IO.Path.GetDirectoryName(destPath);
										if (!IO.Directory.Exists(destDirectory))
										{
											IO.Directory.CreateDirectory(destDirectory);
										}

										// If the destination directory does not exist, path is too damn long.
										if (!IO.Directory.Exists(destDirectory))
										{
											// A null destination skips the copy step below.
											destPath = null;
										}
									}

									// Copy and delete original.
									if ((destPath != null) && (destPath.Length <= 255))
									{
										// CopyTo does not overwrite, so an existing target throws
										// into the empty catch and the original is kept. The
										// original is deleted only once both files are seen to
										// exist.
										duplicateFile.FileInfo.CopyTo(destPath);
										if (IO.File.Exists(destPath) && IO.File.Exists(duplicateFile.FileInfo.FullName))
										{
											duplicateFile.FileInfo.Delete();
											removedOk = true;
										}
									}
								}
							}
							catch (Exception)
							{
							}
						}

						// Remove directory if empty.
						if (Preferences.DeleteEmptyFoldersOnRemoval && removedOk)
						{
							// Only the file's own directory is removed, and only when it has no
							// files and no subfolders.
							try
							{
								if (IO.Directory.Exists(duplicateFile.FileInfo.DirectoryName))
								{
									string[] filesInDir = IO.Directory.GetFiles(duplicateFile.FileInfo.DirectoryName);
									if (filesInDir.Length == 0)
									{
										string[] directories = IO.Directory.GetDirectories(duplicateFile.FileInfo.DirectoryName);
										if (directories.Length == 0)
										{
											IO.Directory.Delete(duplicateFile.FileInfo.DirectoryName);
										}
									}
								}
							}
							catch (Exception)
							{
							}
						}

						// Invoke waits for the UI thread, so the counter updates in order. The
						// total shown is every file in the list, including unmarked ones.
						Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { labelProgressDescription.Content = string.Format(Strings.FilesRecycledFormat, removedOk ? ++filesRemoved : filesRemoved, _files.Count); }));
					}
				}
			}

			// Raised on the UI thread whether or not the run was cancelled.
			if (OnRemovalComplete != null)
			{
				this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { OnRemovalComplete(this, new RemoveCompleteEventArgs(_stopProcessing)); }));
			}
		}

		/// <summary>
		/// Figure out the root folder of all supplied folder entries.
		/// </summary>
		/// <param name="paths"></param>
		/// <returns></returns>
		private string GetRootPathForResults(IEnumerable<SearchFolderEntry> paths)
		{
			try
			{
				// A null result makes RemoveFiles place moved files flat in the removal folder.
				// The same happens in default recycle mode, when the removal folder is missing, or
				// when an exception occurs.
				if (paths == null)
				{
					return null;
				}

				if (Preferences.IsRemovalPathDefault)
				{
					return null;
				}

				if (string.IsNullOrWhiteSpace(Preferences.RemovalPath) || !IO.Directory.Exists(Preferences.RemovalPath))
				{
					return null;
				}

				if (paths.Count() == 1)
				{
					return paths.First().FilePath;
				}


				// "" marks that no folder has been seen yet.
				string commonPath = "";
				foreach (SearchFolderEntry sfe in paths)
				{
					if (commonPath == "")
					{
						commonPath = sfe.FilePath;
					}
					else
					{
						// A folder that does not lie within the common path shrinks it to the
						// shared leading segments. For example, "C:\Data\A" and "C:\Data\B" give
						// "C:\Data", and so do "C:\Data\Pic" and "C:\Data\Pictures".
						if (!(sfe.FilePath + IO.Path.DirectorySeparatorChar).StartsWith(commonPath + IO.Path.DirectorySeparatorChar))
						{
							// No root found, only show file listing.
							var newRootPathParts = new List<string>();
							string[] rootPathParts = commonPath.Split(IO.Path.DirectorySeparatorChar);
							string[] newPathParts = sfe.FilePath.Split(IO.Path.DirectorySeparatorChar);
							string[] shortPathParts;
							string[] longPathParts;
							// Comparing only up to the shorter length keeps the index within both
							// arrays.
							if (rootPathParts.Length > newPathParts.Length)
							{
								shortPathParts = newPathParts;
								longPathParts = rootPathParts;
							}
							else
							{
								shortPathParts = rootPathParts;
								longPathParts = newPathParts;
							}

							for (int idx = 0; idx < shortPathParts.Length; idx++)
							{
								if (shortPathParts[idx] != longPathParts[idx])
								{
									break;
								}
								else
								{
									newRootPathParts.Add(shortPathParts[idx]);
								}
							}
							if (newRootPathParts.Count == 0)
							{
								// For example, "C:\A" and "D:\B" share no segment. The "" result
								// makes RemoveFiles keep each file's full directory.
								return "";
							}
							else
							{
								// For example, "C:\X" and "C:\Y" leave the single part "C:", so
								// the root is "C:" without a trailing separator.
								commonPath = string.Join(IO.Path.DirectorySeparatorChar.ToString(), newRootPathParts);
							}
						}
					}
				}

				return commonPath;
			}
			catch (Exception) { }
			return null;
		}
	}
}
