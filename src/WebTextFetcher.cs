/*
 * Downloads the body of a fixed URL in 8192-byte chunks and appends each chunk as ASCII text. A
 * failure while requesting or reading returns null, not partial text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

internal sealed class WebTextFetcher
{
	public static string FetchText()
	{
		string url = ResourceStrings.xb(34355);
		StringBuilder stringBuilder = new StringBuilder();
		byte[] buffer = new byte[8192];
		try
		{
			using (HttpWebResponse response = (HttpWebResponse)((HttpWebRequest)WebRequest.Create(url)).GetResponse())
			using (Stream responseStream = response.GetResponseStream())
			{
				int bytesRead;
				do
				{
					bytesRead = responseStream.Read(buffer, 0, buffer.Length);
					if (bytesRead != 0)
					{
						// ASCII is one byte per character, so chunk boundaries never split a
						// character; bytes above 127 decode as '?'.
						stringBuilder.Append(Encoding.ASCII.GetString(buffer, 0, bytesRead));
					}
				}
				while (bytesRead > 0);
			}
		}
		catch (Exception)
		{
			return null;
		}
		return stringBuilder.ToString();
	}
}
