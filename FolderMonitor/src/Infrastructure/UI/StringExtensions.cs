/*
 * Formats a byte count as a short kilobyte string through the shell's StrFormatKBSize, which
 * writes into a 32-character buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FolderMonitor.Infrastructure.UI
{
    public static class StringExtensions
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern long StrFormatKBSize(
            long qdw,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder pszBuf,
            int cchBuf);

        public static string ToShortSizeString(this Int64 byteCount)
        {
            var sb = new StringBuilder(32);
            // The return value is ignored; the text is read from the buffer the call fills.
            StrFormatKBSize(byteCount, sb, sb.Capacity);
            return sb.ToString();
        }
    }
}
