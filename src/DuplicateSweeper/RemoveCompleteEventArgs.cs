using System;

namespace DuplicateSweeper
{
	public delegate void RemoveCompleteEventHandler(object sender, RemoveCompleteEventArgs e);

	/// <summary>
	/// Removal is complete event data
	/// </summary>
	public class RemoveCompleteEventArgs : EventArgs
	{
		/// <param name="cancelled">Whether the user cancelled the removal.</param>
		public RemoveCompleteEventArgs(bool cancelled)
		{
			Cancelled = cancelled;
		}

		public bool Cancelled { get; private set; }
	}
}
