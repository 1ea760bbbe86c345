namespace DuplicateSweeper
{
	/// <summary>
	/// The file type categories that duplicate groups are sorted into.
	/// </summary>
	public enum EGroupFileType
	{
		All,
		Archives,
		Contacts,
		Development,
		Documents,
		Executables,
		Movies,
		Music,
		Other,
		Pictures,
		Web
	}
}
