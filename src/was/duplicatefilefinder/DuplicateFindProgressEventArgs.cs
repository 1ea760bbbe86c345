using System;

namespace was.duplicatefilefinder
{
	public delegate void DuplicateFindProgressEventHandler(object sender, DuplicateFindProgressEventArgs e);

	public delegate void DuplicateFilesFoundEventHandler(object sender, DuplicateFilesFoundEventArgs e);

	/// <summary>
	/// Progress of a duplicate search, as text for the user.
	/// </summary>
	public class DuplicateFindProgressEventArgs : EventArgs
	{
		public DuplicateFindProgressEventArgs(string description)
		{
			Description = description;
		}

		public string Description { get; private set; }
	}
}
