/*
 * Checks for a newer release by joining the assembly's major and minor version numbers into a
 * string and comparing it, as a double, with the text WebTextFetcher returns. A null fetch or any
 * exception yields false.
 */
using System;
using System.Reflection;


namespace DuplicateSweeper
{
	public class UpdateComparison
	{
		public static bool UpdateAvailable(Assembly assem)
		{
            try
            {
                string installedVersion = assem.GetName().Version.Major.ToString() + ResourceStrings.xb(34371) + string.Format(ResourceStrings.xb(34373), assem.GetName().Version.Minor);
                string availableVersion = WebTextFetcher.FetchText();
                if (availableVersion == null)
                {
                    return false;
                }
                if (Convert.ToDouble(availableVersion) > Convert.ToDouble(installedVersion))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
		}
	}
}
