using System;
using System.Runtime.InteropServices;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// The shell calls ShellFileIcons makes, and the system image list it takes icons from.
    /// </summary>
    public static class Shell32
    {
        public const int MAX_PATH = 260;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        private const int ILD_TRANSPARENT = 0x00000001;

        private static Guid IID_IImageList = new Guid("46EB5926-582E-4017-9FDF-E8998DAA0950");

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [Flags]
        public enum SHGFI : uint
        {
            SmallIcon = 0x000000001,
            SHGFI_USEFILEATTRIBUTES = 0x000000010,
            SHGFI_ICON = 0x000000100,
            SHGFI_SYSICONINDEX = 0x000004000
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

        [DllImport("shell32.dll")]
        private static extern int SHGetImageList(int iImageList, ref Guid riid, out IntPtr ppv);

        [DllImport("comctl32.dll")]
        private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

        /// <summary>
        /// The icon at the given index of the system image list of the given size (SHIL_LARGE 0,
        /// SHIL_SMALL 1, SHIL_EXTRALARGE 2, SHIL_SYSSMALL 3, SHIL_JUMBO 4). The caller destroys it.
        /// </summary>
        public static IntPtr GetIcon(int index, int size)
        {
            SHGetImageList(size, ref IID_IImageList, out IntPtr imageList);
            return ImageList_GetIcon(imageList, index, ILD_TRANSPARENT);
        }

        /// <summary>
        /// The system image list index of the icon of an existing file or folder.
        /// </summary>
        public static int GetIconIndexForPath(string path)
        {
            var shinfo = new SHFILEINFO();
            SHGetFileInfo(path, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI.SHGFI_SYSICONINDEX);
            return shinfo.iIcon;
        }

        /// <summary>
        /// The system image list index of the icon of a file type (".doc"); the file need not exist.
        /// </summary>
        public static int GetIconIndexForExtension(string extension)
        {
            var shinfo = new SHFILEINFO();
            SHGetFileInfo(extension, FILE_ATTRIBUTE_NORMAL, ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI.SHGFI_SYSICONINDEX | SHGFI.SHGFI_USEFILEATTRIBUTES);
            return shinfo.iIcon;
        }
    }
}
