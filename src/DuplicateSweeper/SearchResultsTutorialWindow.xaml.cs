/*
 * Shows a tutorial window whose checkbox mirrors the saved preference for showing it again, and
 * writes the checkbox back to that preference whenever the window closes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace DuplicateSweeper
{
	/// <summary>
	/// Interaction logic for SearchResultsTutorialWindow.xaml
	/// </summary>
	public partial class SearchResultsTutorialWindow : Window
	{
		private void imagePlayVideo_MouseUp(object sender, MouseButtonEventArgs e)
		{
			System.Diagnostics.Process.Start("https://www.youtube.com/watch?v=GMgoQrRBcC0");
			// Closing here runs Window_Closing, so the preference is saved on this path too.
			Close();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				// Clearing the source releases the embedded browser; any argument or COM error is
				// ignored so closing goes on.
				webBrowserControl.Source = null;
			}
			catch (ArgumentException)
			{
			}
			catch (System.Runtime.InteropServices.COMException)
			{
			}
			finally
			{
				// This sits in finally so the preference is saved even if clearing fails; an unset
				// (null) checkbox counts as false.
				Preferences.ShowSearchResultsTutorial = checkBoxAlwaysShowSearchResultsTutorialWindow.IsChecked == true;
			}
		}

		public SearchResultsTutorialWindow()
		{
			InitializeComponent();
			checkBoxAlwaysShowSearchResultsTutorialWindow.IsChecked = Preferences.ShowSearchResultsTutorial;
		}
	}
}
