/*
 * Turns an EGroupFileType value into its display name from the Strings resources, which
 * DuplicateGroupCategory uses as its Title whenever its GroupFileType is set.
 */
using DuplicateSweeper.Properties;

namespace DuplicateSweeper
{
	/// <summary>
	/// Gets the description value for the file type enumerator based on culture / language
	/// </summary>
	public static class GroupFileTypeName
	{
		#region Public Methods
		public static string ForValue(EGroupFileType value)
		{
			switch (value)
			{
				case EGroupFileType.All:
					return Strings.All;
				case EGroupFileType.Archives:
					return Strings.Archives;
				case EGroupFileType.Contacts:
					return Strings.Contacts;
				case EGroupFileType.Development:
					return Strings.Development;
				case EGroupFileType.Documents:
					return Strings.Documents;
				case EGroupFileType.Executables:
					return Strings.Executables;
				case EGroupFileType.Movies:
					return Strings.Movies;
				case EGroupFileType.Music:
					return Strings.Music;
				case EGroupFileType.Other:
					return Strings.Other;
				case EGroupFileType.Pictures:
					return Strings.Pictures;
				case EGroupFileType.Web:
					return Strings.Web;
			}
			// Any value not named by a case, such as an integer cast to the enum, falls back to
			// the same name as Other.
			return Strings.Other;
		}
		#endregion
	}
}
