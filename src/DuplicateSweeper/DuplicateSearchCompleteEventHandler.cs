namespace DuplicateSweeper
{
	/// <summary>
	/// MainWindow shows the results, or the no-duplicates screen, from its DuplicateGroups.
	/// </summary>
	public delegate void DuplicateSearchCompleteEventHandler(object sender, DuplicateSearchCompleteEventArgs e);
}
