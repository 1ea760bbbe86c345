/*
 * Sorts a path into an EGroupFileType by its extension and turns byte counts into readable text.
 * GetFileGroup checks nine extension lists in a fixed order, and FormatFileSize scales by powers
 * of 1024. Every list entry and output format comes from a ResourceStrings.xb lookup.
 */
using System;
using System.IO;
using System.Linq;
using DuplicateSweeper;

internal sealed class FileHelper
{
	/// <summary>
	/// The extension arrays are rebuilt on every call, so the method keeps no state between calls.
	/// </summary>
	public static EGroupFileType GetFileGroup(string path)
	{
        // Entries are compared with the dot-less, lowercased extension, so an entry only matches
        // if it is stored in that form.
        string[] pictureExtensions = new string[]
        {
            ResourceStrings.xb(34380),
            ResourceStrings.xb(34384),
            ResourceStrings.xb(34388),
            ResourceStrings.xb(34392),
            ResourceStrings.xb(34396),
            ResourceStrings.xb(33185),
            ResourceStrings.xb(33190),
            ResourceStrings.xb(33194),
            ResourceStrings.xb(33198)
        };
        string[] musicExtensions = new string[]
        {
            ResourceStrings.xb(33202),
            ResourceStrings.xb(33206),
            ResourceStrings.xb(33210),
            ResourceStrings.xb(33214),
            ResourceStrings.xb(33154),
            ResourceStrings.xb(33158),
            ResourceStrings.xb(33162)
        };
        string[] archiveExtensions = new string[]
        {
            ResourceStrings.xb(33166),
            ResourceStrings.xb(33170),
            ResourceStrings.xb(33174),
            ResourceStrings.xb(33178),
            ResourceStrings.xb(33182),
            ResourceStrings.xb(33250),
            ResourceStrings.xb(33253),
            ResourceStrings.xb(33257)
        };
        string[] movieExtensions = new string[]
        {
            ResourceStrings.xb(33260),
            ResourceStrings.xb(33264),
            ResourceStrings.xb(33268),
            ResourceStrings.xb(33273),
            ResourceStrings.xb(33268),
            ResourceStrings.xb(33278),
            ResourceStrings.xb(33218),
            ResourceStrings.xb(33222),
            ResourceStrings.xb(33226),
            ResourceStrings.xb(33230),
            ResourceStrings.xb(33234),
            ResourceStrings.xb(33238),
            ResourceStrings.xb(33242),
            ResourceStrings.xb(33246),
            ResourceStrings.xb(33059),
            ResourceStrings.xb(33063),
            ResourceStrings.xb(33066),
            ResourceStrings.xb(33070),
            ResourceStrings.xb(33074),
            ResourceStrings.xb(33078),
            ResourceStrings.xb(33082),
            ResourceStrings.xb(33087),
            ResourceStrings.xb(33027),
            ResourceStrings.xb(33031),
            ResourceStrings.xb(33035),
            ResourceStrings.xb(33039),
            ResourceStrings.xb(33043),
            ResourceStrings.xb(33047),
            ResourceStrings.xb(33052),
            ResourceStrings.xb(33121),
            ResourceStrings.xb(33127),
            ResourceStrings.xb(33133),
            ResourceStrings.xb(33137),
            ResourceStrings.xb(33142),
            ResourceStrings.xb(33146),
            ResourceStrings.xb(33149),
            ResourceStrings.xb(33089),
            ResourceStrings.xb(33093),
            ResourceStrings.xb(33099),
            ResourceStrings.xb(33103),
            ResourceStrings.xb(33107)
        };
        string[] documentExtensions = new string[]
        {
            ResourceStrings.xb(33112),
            ResourceStrings.xb(33116),
            ResourceStrings.xb(32928),
            ResourceStrings.xb(32933),
            ResourceStrings.xb(32937),
            ResourceStrings.xb(32942),
            ResourceStrings.xb(32947),
            ResourceStrings.xb(32952),
            ResourceStrings.xb(32956),
            ResourceStrings.xb(32896),
            ResourceStrings.xb(32900)
        };
        string[] executableExtensions = new string[]
        {
            ResourceStrings.xb(32904),
            ResourceStrings.xb(32908),
            ResourceStrings.xb(32912)
        };
        string[] developmentExtensions = new string[]
        {
            ResourceStrings.xb(32916),
            ResourceStrings.xb(32919),
            ResourceStrings.xb(32923),
            ResourceStrings.xb(32925),
            ResourceStrings.xb(32927),
            ResourceStrings.xb(32995),
            ResourceStrings.xb(33000),
            ResourceStrings.xb(33005),
            ResourceStrings.xb(33008),
            ResourceStrings.xb(33012),
            ResourceStrings.xb(33016),
            ResourceStrings.xb(32962),
            ResourceStrings.xb(32970),
            ResourceStrings.xb(32974),
            ResourceStrings.xb(32978),
            ResourceStrings.xb(32987),
            ResourceStrings.xb(32800),
            ResourceStrings.xb(32811),
            ResourceStrings.xb(32818)
        };
        string[] webExtensions = new string[]
        {
            ResourceStrings.xb(32825),
            ResourceStrings.xb(32830),
            ResourceStrings.xb(32770),
            ResourceStrings.xb(32774),
            ResourceStrings.xb(32778),
            ResourceStrings.xb(32782),
            ResourceStrings.xb(32786),
            ResourceStrings.xb(32789),
            ResourceStrings.xb(32792)
        };
        string[] contactExtensions = new string[]
        {
            ResourceStrings.xb(32796),
            ResourceStrings.xb(32864)
        };
        // A null path maps to Other before Path.GetExtension is ever reached.
        if (path == null)
        {
            return EGroupFileType.Other;
        }
        // Path.GetExtension keeps the leading dot, so TrimStart removes it and ToLower makes the
        // match case-insensitive; for example, C:\a\Report.TXT yields txt. A path with no
        // extension yields an empty string, which is then checked like any other.
        string extension = Path.GetExtension(path).TrimStart('.').ToLower();
        // Enumerable.Contains does an exact, linear comparison, and the checks run in this fixed
        // order, so an extension found in several lists is classified by the first of them.
        if (pictureExtensions.Contains(extension))
        {
            return EGroupFileType.Pictures;
        }
        if (musicExtensions.Contains(extension))
        {
            return EGroupFileType.Music;
        }
        if (archiveExtensions.Contains(extension))
        {
            return EGroupFileType.Archives;
        }
        if (movieExtensions.Contains(extension))
        {
            return EGroupFileType.Movies;
        }
        if (documentExtensions.Contains(extension))
        {
            return EGroupFileType.Documents;
        }
        if (executableExtensions.Contains(extension))
        {
            return EGroupFileType.Executables;
        }
        if (developmentExtensions.Contains(extension))
        {
            return EGroupFileType.Development;
        }
        if (webExtensions.Contains(extension))
        {
            return EGroupFileType.Web;
        }
        if (contactExtensions.Contains(extension))
        {
            return EGroupFileType.Contacts;
        }
        // An extension found in none of the lists falls through to Other.
        return EGroupFileType.Other;
    }

	/// <summary>
	/// Divides by the largest power of 1024 that the size reaches (1024, 1024 squared or 1024
	/// cubed), doing the division in float. For 1536 bytes the third branch gives 1536 / 1024 =
	/// 1.5, which is passed to the format from ResourceStrings.xb(32834).
	/// </summary>
	public static string FormatFileSize(ulong size)
	{
        string formattedSize;
        // Zero gets its own fixed string and never reaches the raw-bytes branch.
        if (size == 0uL)
        {
            return ResourceStrings.xb(32872);
        }
        // 1073741824 is 1024 cubed.
        if (size >= 1073741824uL)
        {
            // The literal is 1073741824 in exponent form and, as a power of two, is exact in
            // float. Casting the size to float keeps about seven significant digits, which is
            // enough for display.
            formattedSize = string.Format(ResourceStrings.xb(32877), (float)size / 1.07374182E+09f);
        }
        else if (size >= 1048576uL)
        {
            formattedSize = string.Format(ResourceStrings.xb(32889), (float)size / 1048576f);
        }
        else if (size >= 1024uL)
        {
            formattedSize = string.Format(ResourceStrings.xb(32834), (float)size / 1024f);
        }
        else
        {
            // Below 1024 the raw integer is printed without division; for example, 512 becomes 512
            // followed by the suffix from ResourceStrings.xb(32843).
            formattedSize = Convert.ToString(size) + ResourceStrings.xb(32843);
        }
        return formattedSize;
    }
}
