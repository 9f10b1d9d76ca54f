/*
 * Declares the user32 functions for freeing icon handles and reading system metrics.
 */
using System;
using System.Runtime.InteropServices;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// The user32 calls ShellFileIcons makes.
    /// </summary>
    public static class User32
    {
        public enum SystemMetric
        {
            /// <summary>
            /// Values for the nIndex argument of GetSystemMetrics.
            /// </summary>
            SM_CXICON = 11,
            SM_CXICONSPACING = 38
        }

        /// <summary>
        /// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error when
        /// this returns false.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);
    }
}
