using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DuplicateSweeper
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml: shows one screen at a time and joins their events.
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// One selection screen lives as long as the window, so the chosen folders stay between
		/// searches.
		/// </summary>
		readonly SearchSelection _SearchSelection = new SearchSelection();
		SearchProgress _SearchProgress;
		SearchResults _SearchResults;

		public MainWindow()
		{
			InitializeComponent();

			_SearchSelection.SearchRequested += SearchSelection_SearchRequested;
			Content = _SearchSelection;
		}

		void ShowSearchSelection(object sender, EventArgs e)
		{
			Content = _SearchSelection;
		}

		void SearchSelection_SearchRequested(object sender, EventArgs e)
		{
			_SearchProgress = new SearchProgress();
			// A copy, so editing the selection during a search leaves the running search's folders
			// as they are.
			_SearchProgress.FoldersToSearch = _SearchSelection.FoldersToSearch.ToList();
			_SearchProgress.OnSearchComplete += SearchProgress_OnSearchComplete;
			// Raised when the search is cancelled with nothing found.
			_SearchProgress.SearchFinished += ShowSearchSelection;
			Content = _SearchProgress;
			_SearchProgress.StartSearch();
		}

		void SearchProgress_OnSearchComplete(object sender, DuplicateSearchCompleteEventArgs e)
		{
			// A null or an empty list both lead to the no-duplicates screen.
			if (e.DuplicateGroups != null && e.DuplicateGroups.Count > 0)
			{
				_SearchResults = new SearchResults(e);
				_SearchResults.DeleteRequested += SearchResults_DeleteRequested;
				_SearchResults.SelectFoldersRequested += SearchResults_SelectFoldersRequested;
				Content = _SearchResults;
			}
			else
			{
				var searchNoDuplicatesFound = new SearchNoDuplicatesFound();
				searchNoDuplicatesFound.NewScanRequested += ShowSearchSelection;
				Content = searchNoDuplicatesFound;
			}
		}

		void SearchResults_DeleteRequested(object sender, EventArgs e)
		{
			var removeProgress = new RemoveProgress();
			removeProgress.OnRemovalComplete += RemoveProgress_OnRemovalComplete;
			Content = removeProgress;
			removeProgress.StartRemoveFiles(_SearchResults.FilesToDelete, _SearchSelection.FoldersToSearch);
		}

		void RemoveProgress_OnRemovalComplete(object sender, RemoveCompleteEventArgs e)
		{
			_SearchSelection.ClearSelection();
			Content = _SearchSelection;
		}

		void SearchResults_SelectFoldersRequested(object sender, EventArgs e)
		{
			// The results screen is left without being rebuilt; the next search makes a new one.
			_SearchResults.CloseTutorialWindow();
			Content = _SearchSelection;
		}

		void Window_Closing(object sender, CancelEventArgs e)
		{
			// Either may still be null when the window closes before any search or before any
			// results.
			_SearchProgress?.StopSearch();
			_SearchResults?.CloseTutorialWindow();
		}
	}
}
