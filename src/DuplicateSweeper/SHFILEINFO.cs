using System;
using System.Runtime.InteropServices;

namespace DuplicateSweeper
{
	/// <summary>
	/// The shell's file information, filled by NativeMethods.SHGetFileInfo. Its default ANSI layout
	/// matches that import's default character set.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SHFILEINFO
	{
		public IntPtr hIcon;
		public int iIcon;
		public uint dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
		public string szTypeName;
	}
}
