using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DuplicateSweeper.Properties;
using was.duplicatefilefinder;
using Image = System.Windows.Controls.Image;

namespace DuplicateSweeper
{
	/// <summary>
	/// Interaction logic for SearchProgress.xaml
	/// </summary>
	public partial class SearchProgress : UserControl
	{
		#region Events

		/// <summary>
		/// Fires when the search has been manually cancelled.
		/// </summary>
		internal event EventHandler SearchFinished;
		/// <summary>
		/// Fires when the search has finished going through the specified paths.
		/// </summary>
		public event DuplicateSearchCompleteEventHandler OnSearchComplete;

		#region Event Methods

		private void CancelSearch(object sender, RoutedEventArgs e)
		{
			if (_DuplicateFileFinder != null)
				_DuplicateFileFinder.Stop();

			if (SearchFinished != null)
			{
				// With nothing found, cancelling only raises SearchFinished; otherwise the groups
				// found so far are handed back through OnSearchComplete. Neither fires when
				// SearchFinished has no subscriber.
				if (_DuplicateGroups == null || _DuplicateGroups.Count <= 0)
					SearchFinished(this, new EventArgs());
				else
					OnSearchComplete(this, new DuplicateSearchCompleteEventArgs(_DuplicateGroups, _TotalGroupSize));
			}
			SearchWasCancelled = true;
			_SearchEnded = true;
			_Timer?.Stop();
		}

		#endregion 

		#endregion

		#region Variables

		private bool _SearchWasCancelled;
		// Set on the UI thread when the search completes or is cancelled; the timer then stays stopped.
		private bool _SearchEnded;

		private List<SearchFolderEntry> _FoldersToSearch;
		private DuplicateFileFinder _DuplicateFileFinder;
		private DateTime _StartTimestamp;

		Timer _Timer;
		long _TotalGroupSize;
		private List<DuplicateGroup> _DuplicateGroups;
		#endregion

		#region Constructor

		public SearchProgress()
		{
			InitializeComponent();

			try
			{
				// If the image fails to load, the icon stays empty and the panel still works.
				pictureBoxIcon.Image = DuplicateSweeper.Properties.Resources.ResourceBitmap;
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Properties

		/// 
		/// Gets or sets whether the search was manually cancelled or not.
		/// 
		public bool SearchWasCancelled { get { return _SearchWasCancelled; } set { _SearchWasCancelled = value; } }

		public List<SearchFolderEntry> FoldersToSearch { set { _FoldersToSearch = value; } }

		#endregion

		#region Methods

		/// <summary>
		/// This method begins the search process. It goes through all the specified paths and looks for duplicates.
		/// </summary>
		public void StartSearch()
		{
			_TotalGroupSize = 0;
			// The results text stays hidden until the first duplicate group arrives.
			textBlockDisplayResultsSoFar.Visibility = System.Windows.Visibility.Hidden;

			// DoSearch runs on a pool thread, so finder events arrive off the UI thread and go
			// through Dispatcher.Invoke.
			Task.Factory.StartNew(DoSearch);
			SearchWasCancelled = false;
		}

		/// 
		/// Stops the search if one is in progress.
		/// 
		public void StopSearch()
		{
			if (_DuplicateFileFinder != null)
				_DuplicateFileFinder.Stop();
		}

		#endregion

		#region Methods

		private void DoSearch()
		{
			_DuplicateGroups = new List<DuplicateGroup>();

			// The finder and its handlers are set up once and reused, so later searches don't
			// attach the handlers again.
			if (_DuplicateFileFinder == null)
			{
				_DuplicateFileFinder = new DuplicateFileFinder();
				_DuplicateFileFinder.OnDuplicateFilesFound += DuplicateFileFinder_OnDuplicateFilesFound;
				_DuplicateFileFinder.OnDuplicateProgress += DuplicateFileFinder_OnDuplicateProgress;
				_DuplicateFileFinder.OnDuplicateSearchComplete += DuplicateFileFinder_OnDuplicateSearchComplete;
			}

			_DuplicateFileFinder.IsUsingMaximumFileSize = Preferences.UseMaximumSearchFileSize;
			_DuplicateFileFinder.IsUsingMinimumFileSize = Preferences.UseMinimumSearchFileSize;
			// Negative size limits become 0.
			_DuplicateFileFinder.MaximumFileSize = Preferences.SearchMaximumFileSize > 0 ? Preferences.SearchMaximumFileSize : 0;
			_DuplicateFileFinder.MinimumFileSize = Preferences.SearchMinimumFileSize > 0 ? Preferences.SearchMinimumFileSize : 0;
			_DuplicateFileFinder.SearchForFileTypeOnly = Preferences.SearchForFileTypeOnly;
			// A missing file-type set becomes an empty one.
			_DuplicateFileFinder.FileTypesToSearchFor = Preferences.FileTypesToSearchFor ?? new HashSet<string>();
			_DuplicateFileFinder.ExcludedFileTypes = Preferences.ExcludedFileTypes;
			
			_DuplicateFileFinder.SearchForDuplicatesInDirectories(_FoldersToSearch.Select(e => e.FilePath).ToList());
			_StartTimestamp = DateTime.Now;

			/* Start a timer, which periodically updates the timestamp label. So the user understands the search is still going and hasn't frozen up. */
			_Timer = new Timer();
			_Timer.Interval = 1000;
			_Timer.Elapsed += _Timer_Elapsed;
			_Timer.Start();
		}

		void _Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping the timer while the UI refresh runs keeps ticks from piling up when the UI
			// thread is busy. It starts again on the UI thread, unless the search has ended there.
			_Timer.Stop();
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { RefreshProgressBar(); if (!_SearchEnded) _Timer.Start(); }));
		}

		void DuplicateFileFinder_OnDuplicateSearchComplete(object sender, EventArgs e)
		{
			if (OnSearchComplete != null)
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(SearchCompleted));
		}

		void DuplicateFileFinder_OnDuplicateProgress(object sender, DuplicateFindProgressEventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => labelProgressDescription.Content = e.Description));
		}

		void DuplicateFileFinder_OnDuplicateFilesFound(object sender, DuplicateFilesFoundEventArgs e)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					// Every file in the group counts toward the total, so a group of three 10-byte
					// files adds 30.
					e.DuplicateFiles.ToList().ForEach(i => _TotalGroupSize += i.Length);
					// The list and the total are changed only inside this dispatcher call, on the
					// UI thread, where SearchCompleted and CancelSearch also read them.
					_DuplicateGroups.Add(new DuplicateGroup(e.DuplicateFiles));
					if (textBlockDisplayResultsSoFar.Visibility != Visibility.Visible)
						textBlockDisplayResultsSoFar.Visibility = Visibility.Visible;
				}));
		}

		private void RefreshProgressBar()
		{
			//Get the latest timestamp...
			var currentTimestamp = DateTime.Now;
			//Work out the elapsed
			var elapsed = currentTimestamp.Subtract(_StartTimestamp);

			// Hours come from TotalHours so runs past a day keep counting: 26 h 5 min 3 s shows as
			// 26, 5, 3.
			labelTimer.Content = string.Format(Strings.TimeElapsedFormat, (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds);
		}

		private void SearchCompleted()
		{
			_SearchEnded = true;
			_Timer?.Stop();
			OnSearchComplete(this, new DuplicateSearchCompleteEventArgs(_DuplicateGroups, _TotalGroupSize));
		}

		#endregion

	}
}
