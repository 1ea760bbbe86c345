using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq; // required to .ToList() on collections
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Visifire.Charts;
using WpfDocumentPreviewer;
using was.duplicatefilefinder;
using System.Timers;

namespace DuplicateSweeper
{
    
    public partial class SearchResults : UserControl
    {
        #region Properties
        List<DuplicateGroup> _DuplicateGroups;

        public List<DuplicateGroup> DuplicateGroups
        {
            get { return _DuplicateGroups; }
            set 
            {
                 _DuplicateGroups = value; 

                 _TotalDuplicateBytes = 0;

                 // The total is summed from the groups, for example groups of 3 MB and 5 MB give 8
                 // MB. It feeds the "All" category and the status line.
                 _DuplicateGroups.ForEach(duplicateGroup => _TotalDuplicateBytes += duplicateGroup.GroupByteSize); // Calculate total duplicate bytes.

                 _DuplicateGroups.ForEach(duplicateGroup =>
                 {
                     // Each file's change notice is routed to its own group. This runs on every
                     // assignment, so assigning the same groups again subscribes them again.
                     duplicateGroup.Files.ForEach(duplicateFile => duplicateFile.PropertyChanged += duplicateGroup.DuplicateFile_PropertyChanged);
                 });

                 // The first assignment after the parameterless constructor creates and binds the
                 // collection. Later assignments clear it in place, so the list box keeps the same
                 // ItemsSource.
                 if (_DuplicateCategories == null)
                 {
                     _DuplicateCategories = new ObservableCollection<DuplicateGroupCategory>();
                     this.duplicateCategoriesListBox.ItemsSource = _DuplicateCategories;
                 }
                 else
                 {
                     _DuplicateCategories.Clear();
                 }

                 LoadChartAndCategDetails();
            }
        }
        long _TotalDuplicateBytes = 0;

        System.Timers.Timer _PrepareChartTimer;

        ObservableCollection<DuplicateGroupCategory> _DuplicateCategories;

        ObservableCollection<DuplicateGroup> _DuplicateGroupsFiltered;

        EventHandler _DeleteButtonClicked;
        /// <summary>
        /// Raised only when at least one file is marked for removal.
        /// </summary>
        internal event EventHandler DeleteRequested
        {
            add { _DeleteButtonClicked += value; }
            remove { _DeleteButtonClicked -= value; }
        }

        EventHandler _ReturnButtonClicked;
        /// <summary>
        /// Raised only from the "Yes" button on the back-to-folders confirm popup.
        /// </summary>
        internal event EventHandler SelectFoldersRequested
        {
            add { _ReturnButtonClicked += value; }
            remove { _ReturnButtonClicked -= value; }
        }

        /// <summary>
        /// Gets whether there is data to display.
        /// </summary>
        internal bool HasGroups
        {
            get
            {
                 // No groups and an empty list both count as nothing to display.
                 if(_DuplicateGroups == null)
                 {
                     return false;
                 }

                 if(_DuplicateGroups.Count > 0)
                 {
                     return true;
                 }

                 return false;
            }
        }

        /// <summary>
        /// The assigned value is ignored. Any assignment re-applies the sort from Preferences.
        /// </summary>
        internal bool ApplySortOrder
        {
            set
            {
                ApplyDuplicateGroupItemSortingPreference();
            }
        }

        bool _IsDeleting;

        /// <summary>
        /// Set true by DeleteDuplicateFiles. It is set back to false by the keep and reset actions
        /// and by file check box clicks.
        /// </summary>
        internal bool IsBusy
        {
            get { return _IsDeleting; }
            set { _IsDeleting = value; }
        }

        Thread _PrepareCategoriesThread;

        SearchResultsTutorialWindow _SearchResultsTutorialWindow;
        #endregion Properties

        #region Window Events
        /// <summary>
        /// Parameterless constructor for Visual Studio designer.
        /// </summary>
        public SearchResults()
        {
            // WPF formats bindings as en-US unless Language is set, so this makes dates and sizes
            // shown in the lists follow the user's culture. It is set before InitializeComponent
            // so the controls built there take it up.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            this.InitializeComponent();

            // Called after InitializeComponent because it touches the detail grid rows and the
            // context menu item.
            this.ApplyPreviewVisibility(Preferences.ShowPreview);

            this.IsBusy = false;
        }

        /// <summary>
        /// Close the results tutorial window.
        /// </summary>
        internal void CloseTutorialWindow()
        {
            if (_SearchResultsTutorialWindow != null)
            {
                _SearchResultsTutorialWindow.Close();
            }
        }

        /// <summary>
        /// Initialize the UI based on the search results.
        /// </summary>
        public SearchResults(DuplicateSearchCompleteEventArgs dscea)
        {
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
            this.InitializeComponent();

            this.ApplyPreviewVisibility(Preferences.ShowPreview);

            _DuplicateGroups = new List<DuplicateGroup>();
            _DuplicateCategories = new ObservableCollection<DuplicateGroupCategory>();
            this.duplicateCategoriesListBox.ItemsSource = _DuplicateCategories;

            // The list from the event args is used as is, so marking files here changes that same
            // list. The total is also taken from the args rather than summed.
            this._DuplicateGroups = dscea.DuplicateGroups;
            _TotalDuplicateBytes = dscea.TotalDuplicateBytes;

            if (Preferences.ShowSearchResultsTutorial)
            {
                ShowSearchResultsTutorial();
            }

            LoadChartAndCategDetails();
        }

        #endregion Window Events

        #region Properties
        /// <summary>
        /// List of the files marked for removal from all duplicate groups.
        /// </summary>
        internal List<DuplicateFileInfo> FilesToDelete
        {
            // A new list is built on every read. It is empty when there are no groups, and files
            // are in group order, then file order.
            get 
            {
                List<DuplicateFileInfo> ldfi = new List<DuplicateFileInfo>();

                if(_DuplicateGroups != null)
                _DuplicateGroups.ForEach(duplicateGroup => ldfi.AddRange(duplicateGroup.Files.Where(duplicateFile => duplicateFile.IsMarkedRemove)));

                return ldfi;
            }
        }
        #endregion Properties

        #region UI Events
        /// <summary>
        /// Display or hide the preview pane.
        /// </summary>
        /// <param name="show"></param>
        internal void ApplyPreviewVisibility(bool show)
        {
            // Star heights of 126 and 300 give the file list about 30% (126/426) and the preview
            // about 70% of the space.
            if (show)
            {
                // Show preview pane below main listing.
                duplicateDetailGrid.RowDefinitions[0].Height = new GridLength(126, GridUnitType.Star);
                duplicateDetailGrid.RowDefinitions[2].Height = new GridLength(300, GridUnitType.Star);

                // This reloads the preview for the current file. The handler does not read its
                // event args, so null is passed.
                this.FileListView_SelectionChanged(this, null);
            }
            else
            {
                // Hide the pane
                duplicateDetailGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Pixel);
            }

            // Keeps the menu check mark in step with the pane.
            this.fileContextMenuShowPreview.IsChecked = show;
        }      

        /// <summary>
        /// Do a keep newer in all groups.
        /// </summary>
        internal void KeepNewestInAllGroups()
        {
             // Requires groups to be set. It acts on every group, whatever category is shown.
             _DuplicateGroups.ForEach(duplicateGroup => KeepNewInCurrentGroup(duplicateGroup));
        }

        /// <summary>
        /// Do a keep old in all the groups.
        /// </summary>
        internal void KeepOldestInAllGroups()
        {
             _DuplicateGroups.ForEach(duplicateGroup => KeepOldInCurrentGroup(duplicateGroup));
        }

        /// <summary>
        /// Do a keep earliest modification in all the groups.
        /// </summary>
        internal void KeepEarliestModifiedInAllGroups()
        {
             _DuplicateGroups.ForEach(duplicateGroup => KeepEarliestModificationInCurrentGroup(duplicateGroup));
        }

        /// <summary>
        /// Do a keep latest modification in all the groups.
        /// </summary>
        internal void KeepLatestModifiedInAllGroups()
        {
             _DuplicateGroups.ForEach(duplicateGroup => KeepLatestModificationInCurrentGroup(duplicateGroup));
        }


        /// <summary>
        /// Keep all files in all the groups.
        /// </summary>
        internal void KeepAllInAllGroups()
        {
            _DuplicateGroups.ForEach(duplicateGroup => duplicateGroup.KeepAllFiles());

            _IsDeleting = false;
        }

        /// <summary>
        /// Process the delete button clicked.
        /// </summary>
        internal void DeleteDuplicateFiles()
        {
            // No files marked shows the popup and raises no event.
            int iFilesMarkedForRemoval = FilesToDelete.Count;

            if (iFilesMarkedForRemoval == 0)
            {
                popupNoDuplicatesSelected.IsOpen = true;
            }
            else
            {
                // The preview is emptied before handlers run, so it is not pointing at a file they
                // may delete.
                previewControl.FileName = null;

                // Raise the delete button clicked event.
                if (_DeleteButtonClicked != null)
                {
                    _DeleteButtonClicked(this, new EventArgs());
                }

                // Indicate that the app is deleting files now.
                _IsDeleting = true;
            }
        }
        #endregion UI Events

        #region Support Methods

        /// <summary>
        /// Prepare Preview Chart and Category Details
        /// </summary>
        void LoadChartAndCategDetails()
        {
            // The color index is reset so each reload hands out category colors from the start
            // again.
            DuplicateGroupCategory.ResetCategoryColorIndex();

            _PrepareCategoriesThread = new Thread(new ThreadStart(PrepareChartAndCategoryDetails));
            // Text built on the worker thread, such as category titles, then uses the UI language.
            UILanguage.ApplyToThread(_PrepareCategoriesThread);

            // "All" is added on the UI thread before the worker starts, so it is always first.
            // Index 0 at the selection step depends on this.
            _DuplicateCategories.Add(new DuplicateGroupCategory() { TotalDuplicateBytes = _TotalDuplicateBytes, GroupFileType = EGroupFileType.All });

            _PrepareCategoriesThread.Start();
        }

        /// <summary>
        /// Prepare the Charts and Categories from the data.
        /// </summary>
        void PrepareChartAndCategoryDetails()
        {
            // Groups are bucketed by file type, and each category totals its groups' bytes. For
            // example, image groups of 2 MB and 1 MB give an image category of 3 MB.
            var duplicateGroupCategoryQuery = from duplicateGroup in _DuplicateGroups
                                              group duplicateGroup by duplicateGroup.GroupFileType into duplicateGroupType
                                              select duplicateGroupType;

            // Prepare filtered groups from the search results.
            List<DuplicateGroupCategory> _DuplicateCategories_Temp = new List<DuplicateGroupCategory>();

            foreach (var duplicateGroupType in duplicateGroupCategoryQuery)
            {
                // A LINQ group is never empty, so First() always has an element.
                DuplicateGroupCategory duplicateGroupCategory = new DuplicateGroupCategory()
                {
                    GroupFileType = duplicateGroupType.First().GroupFileType,
                };

                duplicateGroupType.ToList().ForEach(duplicateGroup => duplicateGroupCategory.TotalDuplicateBytes += duplicateGroup.GroupByteSize);

                _DuplicateCategories_Temp.Add(duplicateGroupCategory);
            }

            // Prepare the rest.
            int intTotalDuplicatesCount = _DuplicateGroups.Sum(g => g.GroupFileCount);

            // Largest categories come first. They are appended after "All", which stays on top.
            _DuplicateCategories_Temp = _DuplicateCategories_Temp.OrderByDescending(c => c.TotalDuplicateBytes).ToList(); // Order by largest categories first.

            #region Dispatch Code
            // Observable collections bound to controls must be changed on the UI thread. Invoke
            // also blocks the worker until this block has run.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                _DuplicateCategories_Temp.ForEach(duplicateGroupCategory => _DuplicateCategories.Add(duplicateGroupCategory));

                // The filtered collection must exist before the category selection below. That
                // selection fires DuplicateCategoriesListBox_SelectionChanged, which clears and
                // fills it.
                _DuplicateGroupsFiltered = new ObservableCollection<DuplicateGroup>();

                this.duplicateGroupListBox.ItemsSource = _DuplicateGroupsFiltered;

                // Selecting "All" fills the group list through the selection handler. Only then
                // does index 0 on the group list have an item.
                this.duplicateCategoriesListBox.SelectedIndex = 0;
                this.duplicateGroupListBox.SelectedIndex = 0;

                labelStatus.Content = String.Format(Properties.Strings.FoundDuplicatesTakingDiskSpaceFormat, intTotalDuplicatesCount, FileHelper.FormatFileSize((ulong)_TotalDuplicateBytes));

                // The chart is filled one second later from a timer thread. The handler stops the
                // timer, so it runs only once.
                _PrepareChartTimer = new System.Timers.Timer(1000);
                _PrepareChartTimer.Elapsed += new ElapsedEventHandler(PrepareChart);
                _PrepareChartTimer.Start();
            }));
            #endregion Dispatch Code
        }

        /// <summary>
        /// Prepare the chart.
        /// </summary>
        void PrepareChart(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread every interval until stopped. It is
            // stopped first so the chart is set only once.
            _PrepareChartTimer.Stop();

            // The query is deferred. It is enumerated when the chart reads DataSource inside the
            // Invoke below, so the collection is read on the UI thread. "All" is left out so the
            // pie shows only the real categories.
            var query = from duplicateGroupCategory in _DuplicateCategories
                        where duplicateGroupCategory.GroupFileType != EGroupFileType.All
                        select new { Label = duplicateGroupCategory.Title, YValue = duplicateGroupCategory.TotalDuplicateBytes, CategorySolidColorBrush = duplicateGroupCategory.CategorySolidColorBrush };

            #region Dispatch Code
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                this.chartDataSeries.LabelStyle = LabelStyles.Inside;
                this.chartDataSeries.DataSource = query;
            }));
            #endregion Dispatch Code
        }

        /// <summary>
        /// Group was changed.
        /// </summary>
        private void DuplicateCategoriesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Object selectedListBoxItem = (sender as ListBox).SelectedItem;

            if (selectedListBoxItem != null)
            {
                // Clear the preview.
                this.previewControl.FileName = null;

                // Prepare duplicate group.
                var duplicateGroupFilteredQuery = from duplicateGroup in _DuplicateGroups select duplicateGroup;

                // With the extended selection, SelectedItem is only the first selected category.
                // "All" shows every group.
                if ((selectedListBoxItem as DuplicateGroupCategory).GroupFileType != EGroupFileType.All)
                {
                    duplicateGroupFilteredQuery = duplicateGroupFilteredQuery.Where(duplicateGroup => duplicateGroup.GroupFileType == (selectedListBoxItem as DuplicateGroupCategory).GroupFileType);
                }

                // _DuplicateGroupsFiltered is created in PrepareChartAndCategoryDetails. This
                // handler relies on that having run before the first selection.
                _DuplicateGroupsFiltered.Clear();

                if (duplicateGroupFilteredQuery != null)
                {
                    // Display the filtered duplicate groups.
                    duplicateGroupFilteredQuery.ToList().ForEach(duplicateGroup => _DuplicateGroupsFiltered.Add(duplicateGroup));
                }

                // Apply sorting.
                this.ApplyDuplicateGroupItemSortingPreference();

                // Selecting the first group lets duplicateGroupListBox_SelectionChanged pick the
                // first file, so the preview is filled.
                if(this.duplicateGroupListBox.Items.Count > 0)
                {
                    this.duplicateGroupListBox.SelectedIndex = 0; 
                }
            }
        }
       

        /// <summary>
        /// Apply sorting to the duplicate group listing
        /// </summary>
        void ApplyDuplicateGroupItemSortingPreference()
        {
            // The default view is shared with duplicateGroupListBox because it uses the same
            // collection. Sorting it reorders what the list shows.
            ICollectionView duplicateGroupCV = CollectionViewSource.GetDefaultView(this._DuplicateGroupsFiltered);

            if (duplicateGroupCV != null)
            {
                // Cleared first so that switching the preference replaces the sort rather than
                // adding to it.
                duplicateGroupCV.SortDescriptions.Clear();

                if (Preferences.SortGroupsByTitle)
                {
                    // The sort property name comes from the string resources. It has to match a
                    // DuplicateGroup property name.
                    duplicateGroupCV.SortDescriptions.Add(new SortDescription(Properties.Strings.Title, ListSortDirection.Ascending));
                }
                else
                {
                    duplicateGroupCV.SortDescriptions.Add(new SortDescription(Properties.Strings.Size, ListSortDirection.Descending));
                }
            }
        }

        /// <summary>
        /// Handle selction changed event for the duplicate group listbox.
        /// </summary>
        void duplicateGroupListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set first file in listing selected, so that preview is always correctly populated.
            if (this.fileListView.Items.Count > 0)
            { this.fileListView.SelectedIndex = 0; }
        }

        /// <summary>
        /// Gets whether the group belongs to one of the selected categories.
        /// </summary>
        bool IsGroupInSelectedCategories(DuplicateGroup duplicateGroup)
        {
            // Categories allow multiple selection. A group matches if its own type is selected,
            // and all groups match when "All" is among the selection.
            IEnumerable<DuplicateGroupCategory> selectedCategories = duplicateCategoriesListBox.SelectedItems.Cast<DuplicateGroupCategory>();

            return selectedCategories.Any(duplicateGroupCategory => duplicateGroupCategory.GroupFileType == duplicateGroup.GroupFileType)
                || selectedCategories.Any(duplicateGroupCategory => duplicateGroupCategory.GroupFileType == EGroupFileType.All);
        }

        /// <summary>
        /// Keep all the newer files in all groups.
        /// </summary>
        void ContextGroupsKeepNewest_Click(object sender, RoutedEventArgs e)
        {
            // Group menu actions apply only to the groups selected in the group list.
            foreach (var selectedGroup in duplicateGroupListBox.SelectedItems)
            {
                KeepNewInCurrentGroup(selectedGroup as DuplicateGroup);
            }
        }

        /// <summary>
        /// Keep all the older files in all groups.
        /// </summary>
        void ContextGroupsKeepOldest_Click(object sender, RoutedEventArgs e)
        {
            foreach (var selectedGroup in duplicateGroupListBox.SelectedItems)
            {
                KeepOldInCurrentGroup(selectedGroup as DuplicateGroup);
            }
        }

        /// <summary>
        /// Keep Earliest Modification in all groups.
        /// </summary>
        void ContextGroupsKeepEarliestModificationFiles_Click(object sender, RoutedEventArgs e)
        {
            foreach (var selectedGroup in duplicateGroupListBox.SelectedItems)
            {
                KeepEarliestModificationInCurrentGroup(selectedGroup as DuplicateGroup);
            }
        }

        /// <summary>
        /// Keep Latest Modification in all groups.
        /// </summary>
        void ContextGroupsKeepLatestModificationFiles_Click(object sender, RoutedEventArgs e)
        {
            foreach (var selectedGroup in duplicateGroupListBox.SelectedItems)
            {
                KeepLatestModificationInCurrentGroup(selectedGroup as DuplicateGroup);
            }
        }

        /// <summary>
        /// Remove all group selections.
        /// </summary>
        void ContextGroupsResetDuplicateSelection_Click(object sender, RoutedEventArgs e)
        {
            if (duplicateCategoriesListBox.SelectedItems.Count > 0)
            {
                foreach (var selectedGroup in duplicateGroupListBox.SelectedItems)
                {
                    (selectedGroup as DuplicateGroup).KeepAllFiles();
                }
            }

            _IsDeleting = false;
        }

        /// <summary>
        /// Keep the newer files in the groups of the selected categories.
        /// </summary>
        void ContextCategoriesKeepNewest_Click(object sender, RoutedEventArgs e)
        {
            // This goes over all groups, not only the filtered list. With no category selected,
            // nothing is changed. The top "Keep Newest" button uses this handler too.
            foreach (DuplicateGroup duplicateGroup in _DuplicateGroups.Where(IsGroupInSelectedCategories))
            {
                KeepNewInCurrentGroup(duplicateGroup);
            }
        }

        /// <summary>
        /// Keep the older files in the groups of the selected categories.
        /// </summary>
        void ContextCategoriesKeepOldest_Click(object sender, RoutedEventArgs e)
        {
            foreach (DuplicateGroup duplicateGroup in _DuplicateGroups.Where(IsGroupInSelectedCategories))
            {
                KeepOldInCurrentGroup(duplicateGroup);
            }

            _IsDeleting = false;
        }

        /// <summary>
        /// Keep Earliest Modification in the groups of the selected categories.
        /// </summary>
        void ContextCategoriesKeepEarliestModificationFiles_Click(object sender, RoutedEventArgs e)
        {
            foreach (DuplicateGroup duplicateGroup in _DuplicateGroups.Where(IsGroupInSelectedCategories))
            {
                KeepEarliestModificationInCurrentGroup(duplicateGroup);
            }
        }

        /// <summary>
        /// Keep Latest Modification in the groups of the selected categories.
        /// </summary>
        void ContextCategoriesKeepLatestModificationFiles_Click(object sender, RoutedEventArgs e)
        {
            foreach (DuplicateGroup duplicateGroup in _DuplicateGroups.Where(IsGroupInSelectedCategories))
            {
                KeepLatestModificationInCurrentGroup(duplicateGroup);
            }

            _IsDeleting = false;
        }

        /// <summary>
        /// Remove all selections in the groups of the selected categories.
        /// </summary>
        void ContextCategoriesResetDuplicateSelection_Click(object sender, RoutedEventArgs e)
        {
            foreach (DuplicateGroup duplicateGroup in _DuplicateGroups.Where(IsGroupInSelectedCategories))
            {
                duplicateGroup.KeepAllFiles();
            }

            _IsDeleting = false;
        }

        /// <summary>
        /// Handle selection changed on the file listbox.
        /// </summary>
        void FileListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Show preview only if the preview pane is available.
            if (Preferences.ShowPreview)
            {
                DuplicateFileInfo duplicateFileInfo;

                // Only a file item updates the preview. Clearing the selection leaves the previous
                // file shown.
                if ((duplicateFileInfo = this.fileListView.SelectedItem as DuplicateFileInfo) != null)
                {
                    this.previewControl.FileName = duplicateFileInfo.FileInfo.FullName;
                }
            }
        }

        /// <summary>
        /// Handler for the "Showinexplorer" context menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FileContextMenuShowInExplorer_Click(object sender, RoutedEventArgs e)
        {
            if (this.fileListView.SelectedItems.Count > 0)
            {
                foreach (DuplicateFileInfo duplicateFileInfo in this.fileListView.SelectedItems)
                {
                    // The path is quoted so paths with spaces reach Explorer whole. "/select,"
                    // opens the folder with the file highlighted, and one Explorer window opens
                    // per selected file.
                    string filepath = "\"" + duplicateFileInfo.FileInfo.FullName + "\"";

                    try
                    {
                        Process.Start("explorer.exe", string.Format("/select, {0}", filepath));
                    }
                    catch (Exception)
                    {
                        // App ran but does not exist.
                    }
                }
            }
        }

        /// <summary>
        /// Keep Newest.
        /// </summary>
        void KeepNewInCurrentGroup(DuplicateGroup duplicateGroup)
        {
            duplicateGroup.KeepNewestFile();

            // Enabled buttons.
            this._IsDeleting = false;
        }

        /// <summary>
        /// Keep oldest.
        /// </summary>
        void KeepOldInCurrentGroup(DuplicateGroup duplicateGroup)
        {
            duplicateGroup.KeepOldestFile();

            // Enable buttons.
            this._IsDeleting = false;
        }

        /// <summary>
        /// Keep earliest modification
        /// </summary>
        void KeepEarliestModificationInCurrentGroup(DuplicateGroup duplicateGroup)
        {
            duplicateGroup.KeepEarliestModifiedFile();

            // Enable buttons.
            this._IsDeleting = false;
        }

        /// <summary>
        /// Keep latest modification
        /// </summary>
        void KeepLatestModificationInCurrentGroup(DuplicateGroup duplicateGroup)
        {
            duplicateGroup.KeepLatestModifiedFile();

            // Enable buttons.
            this._IsDeleting = false;
        }

        /// <summary>
        /// Handle click of the delete duplicate files button.
        /// </summary>
        void ButtonDeleteDuplicateFiles_Click(object sender, RoutedEventArgs e)
        {
            DeleteDuplicateFiles();
        }

        /// <summary>
        /// Handle click of file context menu "Show preview" item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ContextMenuShowPreview_Click(object sender, RoutedEventArgs e)
        {
            // Toggle the value that will instruct the duplicates found window to display previews or not.
            Preferences.ShowPreview = !Preferences.ShowPreview;

            ApplyPreviewVisibility(Preferences.ShowPreview);
        }

        /// <summary>
        /// Handler for mouse up on the yellow close button within the popup.
        /// </summary>
        void ImageClosePopup_MouseUp(object sender, MouseButtonEventArgs e)
        {
            popupNoDuplicatesSelected.IsOpen = false;
        }

        /// <summary>
        /// Handler for mouse up on the to-select-search-folders button on results.
        /// </summary>
        void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Back only asks for confirmation. SelectFoldersRequested is raised from the popup's
            // "Yes" button.
            popupConfirmBackToSelectSearchFolders.IsOpen = true;
        }

        /// <summary>
        /// Open the selected files directly.
        /// </summary>
        void FileContextMenuOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.fileListView.SelectedItems.Count > 0)
                {
                    foreach (DuplicateFileInfo duplicateFileInfo in this.fileListView.SelectedItems)
                    {
                        try
                        {
                            // A bare path is opened by the shell with the program associated with
                            // the file type.
                            Process.Start(duplicateFileInfo.FileInfo.FullName);
                        }
                        catch (Exception)
                        {
                            // App ran but does not exist.
                        }
                   }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handle duble click by opening the file directly.
        /// </summary>
        void FileListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click opens every selected file, not only the clicked one.
            FileContextMenuOpen_Click(null, null);
        }


        /// <summary>
        /// Handle click of "Play Video" button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void buttonSeeVideoTutorial_Click(object sender, RoutedEventArgs e)
        {
            // Close the popup.
            popupNoDuplicatesSelected.IsOpen = false;

            // Open the tutorial window.
            ShowSearchResultsTutorial();
        }

        /// <summary>
        /// Handle mouse up on video tutorial play button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void imagePlayVideo_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ShowSearchResultsTutorial();
        }

        /// <summary>
        /// Show video tutorial for search results and review page.
        /// </summary>
        void ShowSearchResultsTutorial()
        {
            // A new window is made on each call. Only the latest is kept, so CloseTutorialWindow
            // closes just that one.
            _SearchResultsTutorialWindow = new SearchResultsTutorialWindow();
            _SearchResultsTutorialWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _SearchResultsTutorialWindow.Show();
        }

        /// <summary>
        /// Handle click on a file check box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            this.IsBusy = false;
        }

        /// <summary>
        /// Handle mouse up on "yellow" close button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void imageClosePopupMouseUpBackConfirm_MouseUp(object sender, MouseButtonEventArgs e)
        {
            popupConfirmBackToSelectSearchFolders.IsOpen = false;
        }

        /// <summary>
        /// Handle click of "Yes" button on back-to-select-folders confirm popup..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonConfirmBackToSelectFolders_Click(object sender, RoutedEventArgs e)
        {   
            if (this._ReturnButtonClicked != null)
            {
                this._ReturnButtonClicked(this, new EventArgs());
            }
        }

        #endregion Support Methods
    }
}
