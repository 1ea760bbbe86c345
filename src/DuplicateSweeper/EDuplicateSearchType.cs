namespace DuplicateSweeper
{
	/// <summary>
	/// What makes two files duplicates: their content, or their file name.
	/// </summary>
	public enum EDuplicateSearchType
	{
		Content,
		FileName
	}
}
