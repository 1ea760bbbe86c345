using System;
using System.IO;
using System.Net;
using System.Text;

internal sealed class WebTextFetcher
{
	public static string FetchText()
	{
		string text = ResourceStrings.xb(34355);
		StringBuilder stringBuilder = new StringBuilder();
		byte[] array = new byte[8192];
		string text2;
		try
		{
			// Any failure, including an HTTP error status, returns null instead of throwing, so
			// callers must treat null as no result.
			using (HttpWebResponse response = (HttpWebResponse)((HttpWebRequest)WebRequest.Create(text)).GetResponse())
			using (Stream responseStream = response.GetResponseStream())
			{
				text2 = null;
				int num;
				do
				{
					num = responseStream.Read(array, 0, array.Length);
					if (num != 0)
					{
						text2 = Encoding.ASCII.GetString(array, 0, num);
						stringBuilder.Append(text2);
					}
				}
				while (num > 0);
			}
		}
		catch (Exception)
		{
			return null;
		}
		return stringBuilder.ToString();
	}
}
