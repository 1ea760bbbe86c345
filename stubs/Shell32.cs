// Stand-in for the shell's COM library (Shell32), which the dotnet SDK can't import. Only the
// members that SearchSelection calls to follow a shortcut: the link's Path is the target path that
// the .lnk file records in its LinkInfo (local base path and common path suffix).
using System;
using System.IO;
using System.Text;

namespace Shell32
{
    public class Shell
    {
        public Folder NameSpace(object vDir)
        {
            return new Folder(Convert.ToString(vDir));
        }
    }

    public class Folder
    {
        private readonly string _path;

        public Folder(string path)
        {
            _path = path;
        }

        public FolderItems Items()
        {
            return new FolderItems(_path);
        }
    }

    public class FolderItems
    {
        private readonly string _path;

        public FolderItems(string path)
        {
            _path = path;
        }

        public FolderItem Item(object index)
        {
            return new FolderItem(System.IO.Path.Combine(_path, Convert.ToString(index)));
        }
    }

    public class FolderItem
    {
        private readonly string _path;

        public FolderItem(string path)
        {
            _path = path;
        }

        public object GetLink
        {
            get { return new ShellLinkObject(_path); }
        }
    }

    public class ShellLinkObject
    {
        private const int HasLinkTargetIDList = 0x1;
        private const int HasLinkInfo = 0x2;
        private const int VolumeIDAndLocalBasePath = 0x1;

        private readonly string _linkPath;

        public ShellLinkObject(string linkPath)
        {
            _linkPath = linkPath;
        }

        /// <summary>
        /// The target path recorded in the link's LinkInfo, or an empty string when the link holds
        /// no local path.
        /// </summary>
        public string Path
        {
            get
            {
                byte[] data = File.ReadAllBytes(_linkPath);
                // The header is 0x4C bytes; LinkFlags follow the header size and the class id.
                int flags = BitConverter.ToInt32(data, 0x14);
                int offset = 0x4C;
                if ((flags & HasLinkTargetIDList) != 0)
                {
                    offset += 2 + BitConverter.ToUInt16(data, offset);
                }
                if ((flags & HasLinkInfo) == 0 || (BitConverter.ToInt32(data, offset + 8) & VolumeIDAndLocalBasePath) == 0)
                {
                    return string.Empty;
                }
                return ReadAnsiString(data, offset + BitConverter.ToInt32(data, offset + 16))
                    + ReadAnsiString(data, offset + BitConverter.ToInt32(data, offset + 24));
            }
        }

        private static string ReadAnsiString(byte[] data, int start)
        {
            int end = Array.IndexOf(data, (byte)0, start);
            return Encoding.Default.GetString(data, start, end - start);
        }
    }
}
