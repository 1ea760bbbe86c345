/*
 * Holds one searched folder's path and icon. RemoveProgress reads FilePath to work out the common
 * root of the search.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace DuplicateSweeper
{
	[Serializable]
	public class SearchFolderEntry
	{
		#region Properties

		public string FilePath
		{
			get;
			set;
		}

		public Image Icon
		{
			get;
			set;
		}

		#endregion

		#region Constructors

		public SearchFolderEntry()
		{
		}

		public SearchFolderEntry(string fileName)
		{
			this.FilePath = fileName;
		}

		#endregion
	}
}
