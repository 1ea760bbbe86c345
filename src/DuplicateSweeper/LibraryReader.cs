using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DuplicateSweeper
{
	/// <summary>
	/// Reader for the library xml files in win7
	/// </summary>
	public static class LibraryReader
	{
		#region Public Methods
		/// <summary>
		/// Gets libraries in win 7
		/// </summary>
		/// <returns></returns>
		public static IList<string> GetLibraries()
		{
			try
			{
				// Searches the Windows folder under roaming application data, recursively, for
				// directories whose names match the pattern; a pattern can't name parent folders.
				var libraryDirectories = Directory.GetDirectories(
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows"),
					"Libraries*",
					SearchOption.AllDirectories);
				foreach (var libraryDirectory in libraryDirectories)
				{
					var libraryFiles = Directory.GetFiles(libraryDirectory, "*.library-ms", SearchOption.TopDirectoryOnly);
					if (libraryFiles?.Length > 0)
					{
						// Only the first matching directory is used. If it holds no .library-ms
						// files, the loop stops and null is returned.
						return libraryFiles.ToList();
					}
					else break;
				}
			}
			catch (UnauthorizedAccessException) { }
			catch (Exception) { }
			// Returns null, not an empty list, when nothing is found or reading fails.
			return null;
		}

		/// <summary>
		/// Reads the library paths.
		/// </summary>
		/// <param name="libraryPath">The library path.</param>
		public static IList<string> ReadLibraryPaths(string libraryPath)
		{
			if (!File.Exists(libraryPath))
			{
				return null;
			}
			try
			{
				var directoryList = new List<string>();
				var lines = File.ReadAllLines(libraryPath);
				bool insideConnector = false;
				foreach (var line in lines)
				{
					// The file is read line by line, so a tag and its value must sit on the same
					// line to be found. Only lines inside a searchConnectorDescription element are
					// examined.
					if (line.Contains("<searchConnectorDescription "))
					{
						insideConnector = true;
						continue;
					}
					if (insideConnector)
					{
						// parse out the file system path
						if (line.Contains("<url>") && !line.Contains("SkyDrive"))
						{
							// Tags are removed as plain text. Whatever is left is kept only if it
							// names an existing directory.
							var folderPath = line.Replace("<url>", "").Replace("</url>", "").Trim();
							if (Directory.Exists(folderPath))
							{
								directoryList.Add(folderPath);
							}
						}
						// stop when you find the close
						if (line.Contains("</searchConnectorDescription"))
						{
							// don't get the other stuff in the library
							insideConnector = false;
						}
					}
				}
				// Returns null, not an empty list, when no usable folder was found.
				return directoryList.Count > 0 ? directoryList : null;
			}
			catch (UnauthorizedAccessException) { }
			catch (IOException) { }
			catch (Exception) { }
			return null;
		}
		#endregion
	}
}
