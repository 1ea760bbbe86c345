using System;
using System.Collections.Generic;

namespace DuplicateSweeper
{
	/// <summary>
	/// Search is complete event data
	/// </summary>
	public class DuplicateSearchCompleteEventArgs : EventArgs
	{
		#region Public Properties
		/// <summary>
		/// Gets or sets the duplicate groups.
		/// </summary>
		/// <value>
		/// The duplicate groups.
		/// </value>
		public List<DuplicateGroup> DuplicateGroups
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the total duplicate bytes.
		/// </summary>
		/// <value>
		/// The total duplicate bytes.
		/// </value>
		public long TotalDuplicateBytes
		{
			get;
			set;
		}
		#endregion

		#region ctor
		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateSearchCompleteEventArgs"/> class.
		/// </summary>
		/// <param name="groups">The groups.</param>
		/// <param name="totalDuplicateBytes">The duplicate bytes.</param>
		internal DuplicateSearchCompleteEventArgs(List<DuplicateGroup> groups, long totalDuplicateBytes)
		{
			// The list is stored as given, so later changes to it show through these arguments.
			DuplicateGroups = groups;
			// The total comes from the caller and is not recomputed from the groups.
			TotalDuplicateBytes = totalDuplicateBytes;
		}
		#endregion
	}
}
