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
                int Major = assem.GetName().Version.Major;
                string text = Major.ToString() + ResourceStrings.xb(34371) + string.Format(ResourceStrings.xb(34373), assem.GetName().Version.Minor);
                string text2 = WebTextFetcher.FetchText();
                if (text2 == null)
                {
                    return false;
                }
                // Both strings are parsed with the current culture's number format. A parse error
                // falls into the catch and reports no update.
                double num = Convert.ToDouble(text2);
                double num2 = Convert.ToDouble(text);
                if (num > num2)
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
