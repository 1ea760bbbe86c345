using System;
using System.Runtime.InteropServices;
using DuplicateSweeper;

//Interop helper to get a icon of a file. Relies on Shell API, can also return icon for folders (not used). 
internal sealed class NativeMethods
{
	/// <summary>
	/// cbFileInfo must be the marshalled size of SHFILEINFO, and the shell fills psfi in place.
	/// </summary>
	[DllImport("shell32.dll")]
	public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

	/// <summary>
	/// Releases an icon handle, such as the one SHGetFileInfo returns.
	/// </summary>
	[DllImport("user32.dll")]
	public static extern bool DestroyIcon(IntPtr hIcon);
}
