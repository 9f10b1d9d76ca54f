using System;
using System.Runtime.InteropServices;

namespace FolderMonitor.Infrastructure.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    // Extension methods for the .Net ListView control to modify
    // itemspacing and headersort icons
    // items spacing is measured in pixels
    // To use these methods, first create your controls and
    // load your items and groups. Then call these methods to
    // fine-tune the display.
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public static class ListViewExtensions
    {
        // manipulating the sort icons
        public const Int32 LVM_FIRST = 0x1000;
        public const Int32 LVM_GETHEADER = (LVM_FIRST + 31);
        public const Int32 HDM_FIRST = 0x1200;
        public const Int32 HDM_GETITEM = (HDM_FIRST + 11);
        public const Int32 HDM_SETITEM = (HDM_FIRST + 12);

        /// <summary>
        /// struct used for manipulating the sortorder icon on the
        /// ListView header
        /// </summary>
        public struct HDITEM
        {
            public Mask mask;
            public int cxy;

            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public Format fmt;
            public IntPtr lParam;
            public int iImage;
            public int iOrder;
            public uint type;
            public IntPtr pvFilter;
            public uint state;

            [Flags]
            public enum Mask
            {
                Format = 0x4         // HDI_FORMAT
            };

            [Flags]
            public enum Format
            {
                SortDown = 0x200,   // HDF_SORTDOWN
                SortUp = 0x400   // HDF_SORTUP
            };
        };

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg,
                     IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg,
                     IntPtr wParam, ref HDITEM lParam);

        /// <summary>
        /// Combine 2 Ints into a Long
        /// </summary>
        public static int MakeLong(int lowPart, int highPart)
        {
            // Packs two 16-bit values into one: the low part is cut to 16 bits, and the high part
            // is shifted left by 16. For example, MakeLong(75, 60) gives 0x003C004B.
            return (ushort)lowPart | (highPart << 16);
        }

        /// <summary>
        /// The added term is zero while LVM_FIRST is 0x1000, so these are 0x1033 and 0x1035.
        /// </summary>
        private const int LVM_GETITEMSPACING = 0x1033 +
                                                          (LVM_FIRST - 0x1000);
        private const int LVM_SETICONSPACING = 0x1035 +
                                                          (LVM_FIRST - 0x1000);

        public static Size GetSpacing(this ListView listview)
        {
            int retval =
                (int)SendMessage(listview.Handle, LVM_GETITEMSPACING,
                                        IntPtr.Zero, IntPtr.Zero);
            // Horizontal spacing is in the low 16 bits and vertical spacing in the high 16 bits.
            return new Size(retval & 0xffff, retval >> 16);
        }

        public static void SetSpacing(this ListView listview, Size spacing)
        {
            // This affects only icon view and must run after the handle exists; the items are
            // repositioned using the new spacing.
            SendMessage(listview.Handle, LVM_SETICONSPACING,
                        IntPtr.Zero, (IntPtr)MakeLong(spacing.Width, spacing.Height));
        }

        /// <summary>
        /// To put the sort arrows in the column headers
        /// set columnIndex to the index of the column to
        /// have the arrow placed (or move it to)
        /// Set Order to None to remove the arrow
        /// </summary>
        public static void SetSortIcon(this ListView listViewControl, int columnIndex, SortOrder order)
        {
            // Obtain the HeaderControl for the ListView
            IntPtr hHeader = ListViewExtensions.SendMessage(listViewControl.Handle,
                    ListViewExtensions.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);

            // Every column is rewritten, so that setting the arrow on one column also clears it
            // from all the others.
            for (int idx = 0; idx <= listViewControl.Columns.Count - 1; idx++)
            {
                IntPtr wpIdx = new IntPtr(idx);
                ListViewExtensions.HDITEM item = new ListViewExtensions.HDITEM();
                // Only the format member is requested and written back, so the other header fields
                // stay unchanged.
                item.mask = ListViewExtensions.HDITEM.Mask.Format;

                // Obtain the format information
                if (ListViewExtensions.SendMessage(hHeader, ListViewExtensions.HDM_GETITEM,
                                  wpIdx, ref item) == IntPtr.Zero)
                    throw new System.ComponentModel.Win32Exception();

                if (order != SortOrder.None)
                {
                    // The up and down flags are exclusive: the opposite flag is cleared before the
                    // new one is set.
                    if (idx == columnIndex)
                        switch (order)
                        {
                            case SortOrder.Ascending:
                                {
                                    item.fmt = item.fmt & ~ListViewExtensions.HDITEM.Format.SortDown;
                                    item.fmt = item.fmt | ListViewExtensions.HDITEM.Format.SortUp;
                                }
                                break;
                            case SortOrder.Descending:
                                {
                                    item.fmt = item.fmt & ~ListViewExtensions.HDITEM.Format.SortUp;
                                    item.fmt = item.fmt | ListViewExtensions.HDITEM.Format.SortDown;
                                }
                                break;
                        }
                    else
                    {
                        item.fmt = item.fmt &
                            ~ListViewExtensions.HDITEM.Format.SortDown & ~ListViewExtensions.HDITEM.Format.SortUp;
                    }
                }
                else
                {
                    item.fmt = item.fmt &
                            ~ListViewExtensions.HDITEM.Format.SortDown & ~ListViewExtensions.HDITEM.Format.SortUp;
                }

                // Update the header
                if (ListViewExtensions.SendMessage(hHeader, ListViewExtensions.HDM_SETITEM,
                                  wpIdx, ref item) == IntPtr.Zero)
                    throw new System.ComponentModel.Win32Exception();
            }
        }
    }
}
