namespace DuplicateSweeper
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
	using Shell32;
	using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    /// <summary>
    /// Lets the user choose the folders to search.
    /// </summary>
    public partial class SearchSelection : UserControl
    {
        /// <summary>
        /// Event raised when user clicks search (is valid).
        /// </summary>
        internal event EventHandler SearchRequested;

        /// <summary>
        /// The folders to search property.
        /// </summary>
        private ObservableCollection<SearchFolderEntry> _FoldersToSearch;

        /// <summary>
        /// The search criteria modified.
        /// </summary>
        private bool _SearchCriteriaModified;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchSelection"/> class.
        /// </summary>
        public SearchSelection ()
        {
            this.InitializeComponent();

            // Bind the list of folders to the listbox.
            this.FoldersToSearch = new ObservableCollection <SearchFolderEntry>();
            this.listBoxSelectedFolders.ItemsSource = this.FoldersToSearch;

            // Set the path of each folder in tag property.
            this.checkBoxDesktop.Tag = new SearchFolderEntry (Environment.GetFolderPath (Environment.SpecialFolder.Desktop));
            this.checkBoxFavorites.Tag = new SearchFolderEntry (Environment.GetFolderPath (Environment.SpecialFolder.Favorites));
            this.checkBoxMyDocuments.Tag = new SearchFolderEntry (Environment.GetFolderPath (Environment.SpecialFolder.Personal));
            this.checkBoxMyMusic.Tag = new SearchFolderEntry (Environment.GetFolderPath (Environment.SpecialFolder.MyMusic));
            this.checkBoxMyPictures.Tag = new SearchFolderEntry (Environment.GetFolderPath (Environment.SpecialFolder.MyPictures));
            // Environment.SpecialFolder has no Contacts member, so this path is built from an
            // expanded resource string plus a "Contacts" segment.
            this.checkBoxMyContacts.Tag = new SearchFolderEntry (Environment.ExpandEnvironmentVariables (ResourceStrings.xb (34640)) + Path.DirectorySeparatorChar + "Contacts");
            
            // Hide the My Contacts checkbox if the My Contacts folder doesn't exist.
            if (!Directory.Exists ((this.checkBoxMyContacts.Tag as SearchFolderEntry).FilePath))
            {
                checkBoxMyContacts.Visibility = Visibility.Collapsed;
            }

            // Try to find libraries for each checkbox.
            IList <string> libs = LibraryReader.GetLibraries ();

            // Without libraries each box keeps the single known-folder entry set above.
            if (libs != null)
            {
                foreach (string lib in libs)
                {
                    // These checks are separate ifs, not else-ifs. A library name matching two
                    // keys configures both boxes.
                    if (lib.Contains (ResourceStrings.xb (34479)))
                    {
                        // My documents
                        this.SetLibrary (this.checkBoxMyDocuments, lib);
                    }

                    if (lib.Contains (ResourceStrings.xb (34491)))
                    {
                        // My music
                        this.SetLibrary (this.checkBoxMyMusic, lib);
                    }

                    if (lib.Contains (ResourceStrings.xb (34435)))
                    {
                        // My pictures
                        this.SetLibrary (this.checkBoxMyPictures, lib);
                    }

                    if (lib.Contains (ResourceStrings.xb (34446)))
                    {
                        // My videos
                        this.SetLibrary (this.checkBoxMyVideos, lib);

                        // The videos box starts collapsed. It is shown only when its library gave
                        // at least one location.
                        if (this.checkBoxMyVideos.Tag != null)
                        {
                            this.checkBoxMyVideos.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method used by constructor to configure library checkbox.
        /// </summary>
        /// <param name="windowsFolderCheckbox"> The windows folder checkbox. </param>
        /// <param name="lib"> The library path. </param>
        private void SetLibrary(CheckBox windowsFolderCheckbox, string lib)
        {
            IList <string> libPaths = LibraryReader.ReadLibraryPaths (lib);
            // With no library locations the Tag stays as it was: the constructor's single entry,
            // or null for the videos box.
            if (libPaths == null || libPaths.Count == 0) return;

            // Keep the folder the checkbox already pointed to.
            if (windowsFolderCheckbox.Tag != null)
            {
                string existingPath = ((SearchFolderEntry)windowsFolderCheckbox.Tag).FilePath;

                // Keeps the known-folder path alongside the library's locations, so ticking the
                // box still covers it. Contains prevents a duplicate entry.
                if (!libPaths.Contains (existingPath))
                {
                    libPaths.Add (existingPath);
                }
            }

            List <SearchFolderEntry> entries = new List <SearchFolderEntry>();

            foreach (string path in libPaths)
            {
                entries.Add (new SearchFolderEntry (path));
            }

            // From here the Tag holds a List rather than a single SearchFolderEntry. Every reader
            // of Tag checks for both exact types.
            windowsFolderCheckbox.Tag = entries;
        }

        /// <summary>
        /// The folders to search property.
        /// </summary>
        public ObservableCollection <SearchFolderEntry> FoldersToSearch
        {
            get
            {
                return _FoldersToSearch;
            }

            set
            {
                _FoldersToSearch = value;
            }
        }

        /// <summary>
        /// The search criteria modified property.
        /// </summary>
        public bool SearchCriteriaModified
        {
            get
            {
                return _SearchCriteriaModified;
            }

            set
            {
                _SearchCriteriaModified = value;
            }
        }

        /// <summary>
        /// Clears the queries list after a duplicate search is completed.
        /// </summary>
        internal void ClearSelection()
        {
            this.FoldersToSearch.Clear(); this.SearchCriteriaModified = true;

            // Every child of the panel must be a CheckBox, or the cast in foreach throws. Setting
            // IsChecked here raises no Click, so the list is not touched again.
            foreach (CheckBox box in this.stackPanelLibraries.Children)
            {
                box.IsChecked = false;
            }
        }

        /// <summary>
        /// Adds initial selected folders to underlying list.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void SearchSelectionDragDropFileDrop(object sender, DragEventArgs e)
        {
            // With autoConvert false, data that isn't a file drop comes back as null and is
            // ignored.
            var fileList = (string[])e.Data.GetData (DataFormats.FileDrop, false);

            if (fileList == null)
            {
                return;
            }

            var first = fileList[0];

            foreach (var file in fileList)
            {
                // Only the first dropped item may show the already-included message, so a
                // multi-item drop gives no message per item.
                TryAddFolder (file, file == first);
            }
        }

        /// <summary>
        /// Handles <see cref="SearchSelection"/> drag over event.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void SearchSelectionDragOver(object sender, DragEventArgs e)
        {
            // Only file drops are accepted. Anything else shows the no-drop cursor.
            if (e.Data.GetDataPresent (DataFormats.FileDrop, false) == true)
            {
                e.Effects = DragDropEffects.All;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The search click.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void SearchClick (object sender, RoutedEventArgs e)
        {
            // Check that the user has added at least one query.
            if (this.FoldersToSearch == null || this.FoldersToSearch.Count == 0)
            {
                // Tell user that they must specify at least one folder.
                this.popupNoFoldersAdded.IsOpen = true;

                return;
            }

            // Raised only when at least one folder is listed.
            if (this.SearchRequested != null)
            {
                this.SearchRequested.Invoke (this, new EventArgs());    
            }
        }

        /// <summary>
        /// The select folder button click.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void SelectFolderButtonClick(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Browsing is the case where the already-included message is shown.
                this.TryAddFolder(dialog.SelectedPath, true);
            }
        }

        /// <summary>
        /// Removes selected from underlying list.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void RemoveSelectedButtonClick(object sender, RoutedEventArgs e)
        {
            // Check that the list of queries exists.
            if (this.FoldersToSearch == null) return;

            // Store a seperate list.
            var selected = this.listBoxSelectedFolders.SelectedItems.Cast <SearchFolderEntry>().ToList();

            // Remove each element from the selection underlying list.
            selected.ForEach (entry => this.FoldersToSearch.Remove (entry));

            // Un-tick the libraries of the removed folders.
            foreach (var checkbox in this.stackPanelLibraries.Children.Cast <CheckBox>().Where (cb =>
                {
                    // A box is unticked when its single path, or any of its library paths, equals
                    // a removed folder by exact string.
                    if (cb.Tag == null)
                    {
                        return false;
                    }

                    // Collect selected entries.
                    if (cb.Tag.GetType() == typeof(SearchFolderEntry))
                    {
                        if (selected.Any (folder => folder.FilePath == ((SearchFolderEntry)cb.Tag).FilePath))
                        {
                            return true;
                        }
                    }

                    if (cb.Tag.GetType() == typeof(List <SearchFolderEntry>))
                    {
                        return selected.Any (folder => 
                        {
                            return (cb.Tag as List <SearchFolderEntry> ).Any (folder2 => folder.FilePath == folder2.FilePath);
                        });
                    }

                    return false;
                }))
            {
                checkbox.IsChecked = false;
            }

            // Flag that the search criteria changed.
            this.SearchCriteriaModified = true;
        }

        /// <summary>
        /// The lib checkbox checked unchecked.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void LibCheckboxCheckedUnchecked(object sender, RoutedEventArgs e)
        {
            this.SearchCriteriaModified = true;

            // OriginalSource is the clicked CheckBox. A box with a null Tag changes nothing but
            // the modified flag.
            CheckBox checkbox = e.OriginalSource as CheckBox;

            if (checkbox != null)
            {
                if (checkbox.Tag != null)
                {
                    if (checkbox.Tag.GetType () == typeof(SearchFolderEntry))
                    {
                        SearchFolderEntry sfe = checkbox.Tag as SearchFolderEntry;

                        HandleLibrary (checkbox, sfe);

                        return;
                    }
                    else if (checkbox.Tag.GetType () == typeof(List <SearchFolderEntry>))
                    {
                        List <SearchFolderEntry> sfes = checkbox.Tag as List <SearchFolderEntry> ;

                        // Each library location is added or removed in turn. Conflicts stay silent
                        // because TryAddFolder gets false.
                        foreach (SearchFolderEntry sfe in sfes)
                        {
                            HandleLibrary (checkbox, sfe);
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The handle library.
        /// </summary>
        /// <param name="checkBoxLibrary"> The <see cref="CheckBox"/>. </param>
        /// <param name="folder"> The folder. </param>
        private void HandleLibrary(CheckBox checkBoxLibrary, SearchFolderEntry folder)
        {
            if (folder == null)
            {
                return;
            }

            // Check if the specified library is checked.
            if (checkBoxLibrary.IsChecked == true)
            {
                this.TryAddFolder (folder.FilePath, false);
            }
            else
            {
                // Unticking removes only an entry with exactly this path. A parent folder that
                // already covers it stays listed.
                var subfolders = FoldersToSearch.Where (q => q.FilePath == folder.FilePath).ToList ();

                if (FoldersToSearch.Count () > 0 && subfolders.Count () > 0)
                {
                    this.FoldersToSearch.Remove (subfolders.First ());
                }
            }
        }

        /// <summary>
        /// Handles <see cref="SearchSelection"/> key up event allowing delete key to remove selected folders.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void FolderSelectionKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // The handler ignores its arguments, so any sender and fresh args do.
                this.RemoveSelectedButtonClick(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Checks that the folder to be added is not a subfolder of some folder.
        /// </summary>
        /// <param name="path"> The path. </param>
        /// <param name="showMessageBox"> Whether to tell the user when the folder is already included. </param>
        /// <returns> Whether the folder is valid to be added (and added if so). </returns>
        internal bool TryAddFolder(string path, bool showMessageBox)
        {
            // Reject system folders.
            try
            {
                // Errors reading attributes (bad or missing path) are swallowed. The
                // Directory.Exists check below then decides.
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                if ((directoryInfo.Attributes & FileAttributes.System) == FileAttributes.System)
                {
                    System.Windows.MessageBox.Show(DuplicateSweeper.Properties.Strings.SystemDriveSelectedDescription, DuplicateSweeper.Properties.Strings.SystemDriveSelectedTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }
            catch(Exception)
            {
            }

            // If it is a shortcut the link is followed.
			try
			{
				// A shortcut is replaced by its target, so the checks below apply to the target. A
				// FileLoadException rejects the item.
				if (Path.GetExtension (path) == ".lnk")
				{
					Shell shell = new Shell ();
					string folder = Path.GetFullPath (path);
					// The Shell namespace takes the parent directory and the file name separately.
					// GetFullPath makes a relative path absolute first.
					FolderItem folderItem = shell.NameSpace (Path.GetDirectoryName (folder)).Items ().Item (Path.GetFileName (folder));
					ShellLinkObject link = (ShellLinkObject)folderItem.GetLink;
					path = link.Path;
				}
			}
			catch (FileLoadException)
			{
				return false;
			}

			// Check that this pathname is valid.
			if (!Directory.Exists (path))
			{
				return false;
			}

            // Create new folder entry.
            var entry = new SearchFolderEntry();

            entry.FilePath = path;

            // Create new struct to hold icon.
            SHFILEINFO shinfo = new SHFILEINFO();

            // Retrieve the icon associated with the folder (SHGFI_ICON).
            NativeMethods.SHGetFileInfo (path, 0, ref shinfo, (uint)Marshal.SizeOf (shinfo), 0x100u);

            // Retrieve the system's icon for this file type.
            try
            {
                // If SHGetFileInfo found no icon the handle is zero and FromHandle throws. The
                // entry is then added without an icon.
                entry.Icon = System.Drawing.Icon.FromHandle (shinfo.hIcon).ToBitmap ();
            }
            catch (Exception)
            {
                // Unable to load icon.
            }
            finally
            {
                // The bitmap is a copy; the shell's icon handle is released.
                NativeMethods.DestroyIcon (shinfo.hIcon);
            }

            // Check that the file is not already added.
            if (FoldersToSearch.Any (c => c.FilePath == path))
            {
                // Duplicates are rejected silently, even when showMessageBox is true.
                return false;
            }

            // Reject subfolders.

            // Find all folders that already contain this entry.
            var subfolders = FoldersToSearch.Where (c => this.IsSubfolder (path, c.FilePath));

            // Check if the new folder is a subfolder of another folder.
            if (subfolders.Count() > 0)
            {
                if (showMessageBox)
                {
                    System.Windows.MessageBox.Show (String.Format (DuplicateSweeper.Properties.Strings.FolderAlreadyIncludedFormat, subfolders.ElementAt (0).FilePath), DuplicateSweeper.Properties.Strings.FolderAlreadyIncludedTitle);
                }

                return false;
            }

            // Remove subfolders.
            // Remove all subfolders of the new item.
            FoldersToSearch.Where (c => this.IsSubfolder (c.FilePath, path)).ToList ().ForEach (c => FoldersToSearch.Remove (c));

            // Add to list of folders to query.
            this.FoldersToSearch.Add (entry);

            // Ticks every box whose folder or library location equals the added path, so a browsed
            // or dropped known folder shows as ticked. Setting IsChecked from code raises no
            // Click, so HandleLibrary is not re-entered.
            List <CheckBox> children = this.stackPanelLibraries.Children.Cast <CheckBox>().Where (cb =>
                {
                    if (cb.Tag == null)
                    {
                        return false;
                    }

                    if (cb.Tag.GetType() == typeof(SearchFolderEntry))
                    {
                        if ((cb.Tag as SearchFolderEntry).FilePath == entry.FilePath)
                        {
                            return true;
                        }
                    }

                    if (cb.Tag.GetType() == typeof(List <SearchFolderEntry>))
                    {
                        if ((cb.Tag as List <SearchFolderEntry> ).Count(library => library.FilePath == entry.FilePath) > 0)
                        {
                            return true;
                        }
                    }

                    return false;
                }).ToList();

            foreach (var child in children)
            {
                child.IsChecked = true;
            }

            // Update the start button.
            this.SearchCriteriaModified = true;

            return true;
        }

        /// <summary>
        /// Checks whether the specified folder is a subfolder of another folder.
        /// </summary>
        /// <param name="path"> The path of a folder. </param>
        /// <param name="parentPath"> The path of a different folder. </param>
        /// <returns> True is <paramref name="path"/> is the path of a subfolder of <paramref name="parentPath"/>; otherwise, false. </returns>
        private bool IsSubfolder(string path, string parentPath)
        {
            // Compares whole segments, not raw text. parentPath must have fewer segments, and path
            // must start with parentPath plus one separator. Example: "C:\Data\Photos" (3 segments)
            // under "C:\Data" (2) gives prefix "C:\Data\", so true. "C:\Database\x" fails that
            // prefix, so false. A root such as "C:\" counts as the one segment "C:".
            string[] pathFolders = path.Split(new[] { Path.DirectorySeparatorChar });
            string parentFolder = parentPath.TrimEnd(Path.DirectorySeparatorChar);

            if (parentFolder.Split(new[] { Path.DirectorySeparatorChar }).Length < pathFolders.Length)
            {
                string parentPrefix = parentFolder + Path.DirectorySeparatorChar;
                return path.StartsWith(parentPrefix);
            }

            return false;
        }

        /// <summary>
        /// Closes the popup of no folders selected.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The e. </param>
        private void ClosePopupClick(object sender, MouseButtonEventArgs e)
        {
            // Disable the popup.
            this.popupNoFoldersAdded.IsOpen = false;
        }
    }
}
