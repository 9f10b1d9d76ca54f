using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// Utility to extract and maintain Icons for use by ListViews.  Since we depend on the Shell32 and User32
    /// DLLs for the functions in questions, the class has been renamed more specifically.
    /// </summary>
    /// <remarks>
    /// Each method copies the icon returned by the shell into a managed version for the return, then destroys
    /// the unmanaged returned icon so that no unmanaged memory leaks.
    /// </remarks>
    public static class ShellFileIcons
    {
        public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;

        /// <summary>
        /// Returns an icon representation of the Win32 default Folder in Explorer.
        /// </summary>
        /// <returns>Icon folder</returns>
        public static Icon GetFolderIcon(Shell32.SHGFI iconSize)
        {
            Shell32.SHFILEINFO shinfo = new Shell32.SHFILEINFO();
            Shell32.SHGetFileInfo("Folder", FILE_ATTRIBUTE_DIRECTORY, ref shinfo,
                (uint)Marshal.SizeOf(shinfo), Shell32.SHGFI.SHGFI_ICON | Shell32.SHGFI.SHGFI_USEFILEATTRIBUTES | iconSize);

            // The clone keeps its own copy of the icon, so destroying the shell handle right after
            // does not invalidate the returned Icon. The caller owns the clone and should dispose
            // it.
            var newIcon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            User32.DestroyIcon(shinfo.hIcon);	// Free the memory of the original unmanaged resource...

            return newIcon;
        }

        /// <summary>
        /// Returns an icon representation of the path specified by the first parameter into an 
        /// Icon object
        /// </summary>
        /// <param name="path">the path to an existing file or folder to extract the icon for.  
        /// You can also provide extensions like ".doc", ".pdf", etc.</param>
        /// <param name="iconSize">LARGE or SMALL</param>
        /// <returns>Icon representing the WIN32 icon for the path</returns>
        public static Icon GetIconForPath(string path, Shell32.SHGFI iconSize)
        {
            Shell32.SHFILEINFO shinfo = new Shell32.SHFILEINFO();
            // Without USEFILEATTRIBUTES the shell reads the actual file, so the path must exist.
            // If it does not, hIcon is zero and Icon.FromHandle throws.
            Shell32.SHGetFileInfo(path, 0, ref shinfo,
                (uint)Marshal.SizeOf(shinfo), 
                Shell32.SHGFI.SHGFI_ICON | iconSize);

            // Mod to copy the icon and free the original resource...
            var newIcon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            User32.DestroyIcon(shinfo.hIcon);	// Free the memory of the original unmanaged resource...

            return newIcon;
        }

        /// <summary>
        /// Get the icon corresponding to the extension and size specified;
        /// just supply the extension you want to get the icon for and the 
        /// Icon object will be returned.
        /// 
        /// This method is best if you're going to be fetching a bunch of 
        /// icons which have the same extension because we 'fake' that the
        /// extensions are directories, rather than actual files.  This speeds
        /// up the Win32 call tremendously because it doesn't have to look up the
        /// extension or the actual file info for the content you want.  So, you'll
        /// save lots of time while working with the resulting Icon.
        /// </summary>
        /// <param name="extension">path of a file or folder, or an extension like 
        /// .doc, .pdf, etc.</param>
        /// <param name="iconSize">LARGE or SMALL</param>
        /// <returns>Icon representing the extension</returns>
        public static Icon GetIconForExtension(string extension, Shell32.SHGFI iconSize)
        {
            Shell32.SHFILEINFO shinfo = new Shell32.SHFILEINFO();
            Shell32.SHGetFileInfo(
                extension, 
                0, 
                ref shinfo,
                (uint)Marshal.SizeOf(shinfo),
                Shell32.SHGFI.SHGFI_ICON | Shell32.SHGFI.SHGFI_USEFILEATTRIBUTES | iconSize | (Shell32.SHGFI)FILE_ATTRIBUTE_DIRECTORY);

            // Mod to copy the icon and free the original resource...
            var newIcon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            User32.DestroyIcon(shinfo.hIcon);	// Free the memory of the original unmanaged resource...

            return newIcon;	// Return a new Icon object
        }

        /// <summary>
        /// Takes the path details provided and returns an 
        /// Icon associated with the path from the tagpaths SHELL32.DLL
        /// used by Windows.
        /// </summary>
        /// <param name="path">the path to an existing file or folder to extract the icon for.  
        /// You can also provide extensions like ".doc", ".pdf", etc.</param>
        /// <param name="iconSize">LARGE (O), SMALL (1), Extra Large (2), System Small (3), or
        /// Jumbo (4)</param>
        /// <returns>Icon representing the given path, if available</returns>
        public static Icon GetHighResolutionIconForPath(string path, IconSize iconSize)
        {
            // The numeric value of IconSize is passed straight through as the size index, so the
            // enum values must keep their order from 0 to 4.
            IntPtr unmanagedIcon = Shell32.GetIcon(Shell32.GetIconIndexForPath(path), (int)iconSize);

            // Mod to copy the icon and free the original resource...
            var newIcon = (Icon)Icon.FromHandle(unmanagedIcon).Clone();
            User32.DestroyIcon(unmanagedIcon);	// Free the memory of the original unmanaged resource...

            return newIcon;
        }

        /// <summary>
        /// Takes the extension details provided and returns an 
        /// Icon associated with the path from the tagpaths SHELL32.DLL
        /// used by Windows.
        /// </summary>
        /// <param name="extension">the path to an existing file or folder to extract the icon for.  
        /// You can also provide extensions like ".doc", ".pdf", etc.</param>
        /// <param name="iconSize">LARGE (O), SMALL (1), Extra Large (2), System Small (3), or
        /// Jumbo (4)</param>
        /// <returns>Icon representing the given path, if available</returns>
        public static Icon GetHighResolutionIconForExtension(string extension, IconSize iconSize)
        {
            IntPtr unmanagedIcon = Shell32.GetIcon(Shell32.GetIconIndexForExtension(extension), (int)iconSize);

            // Mod to copy the icon and free the original resource...
            var newIcon = (Icon)Icon.FromHandle(unmanagedIcon).Clone();
            User32.DestroyIcon(unmanagedIcon);	// Free the memory of the original unmanaged resource...

            return newIcon;
        }

        public static int GetDefaultIconWidth()
        {
            // Both metrics are reported in pixels for the current display.
            return User32.GetSystemMetrics((int)User32.SystemMetric.SM_CXICON);
        }

        public static int GetDefaultIconSpacing()
        {
            return User32.GetSystemMetrics((int)User32.SystemMetric.SM_CXICONSPACING);
        }

        public enum IconSize
        {
            /// <summary>
            /// These values are sent to the shell as raw indexes; do not renumber them.
            /// </summary>
            Large = 0,
            Small = 1,
            ExtraLarge = 2,
            SysSmall = 3,
            Jumbo = 4
        }
    }
}
