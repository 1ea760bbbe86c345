/*
 * Raises NewScanRequested from its OnNewScan handler so subscribers can start another scan.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DuplicateSweeper
{
	public partial class SearchNoDuplicatesFound : UserControl
	{
		internal event EventHandler NewScanRequested;

		public SearchNoDuplicatesFound()
		{
			InitializeComponent();
		}

		void OnNewScan(object sender, RoutedEventArgs e)
		{
			// With no subscribers the event is null, and invoking it would throw.
			if (NewScanRequested != null)
				NewScanRequested(this, new EventArgs());
		}
	}
}
