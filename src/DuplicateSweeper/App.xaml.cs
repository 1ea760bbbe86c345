using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;

namespace DuplicateSweeper
{
	/// <summary>
	/// Interaction logic for App.xaml: loads the Preferences, shows the main window, and saves the
	/// Preferences at exit.
	/// </summary>
	public partial class App : Application
	{
		/// <summary>
		/// The one preferences file, in the user's application-data folder.
		/// </summary>
		static readonly string PreferencesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DuplicateSweeper", "Preferences.dat");

		private void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				// The deserialising constructor sets the static settings and applies their rules.
				using (FileStream stream = File.OpenRead(PreferencesPath))
				{
					new BinaryFormatter().Deserialize(stream);
				}
			}
			catch (Exception)
			{
				// A missing or unreadable file leaves the defaults.
			}

			new MainWindow().Show();
		}

		private void Application_Exit(object sender, ExitEventArgs e)
		{
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(PreferencesPath));
				using (FileStream stream = File.Create(PreferencesPath))
				{
					new BinaryFormatter().Serialize(stream, new Preferences());
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
