/*
 * Compare reads two pieces of state at each call: the column set by SortByColumn and the public
 * sortOrder, so changes apply from the next sort on.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FolderMonitor.Features.SyncStatus
{
    /// <summary>
    /// Orders the files list view by its sorted column (0 name, 1 date modified, 2 size) in
    /// sortOrder; folders always come before files.
    /// </summary>
    internal class SyncStatusViewItemComparer : IComparer
    {
        public SortOrder sortOrder = SortOrder.Ascending;
        private int _sortColumn = 0;

        public bool IsSortedByColumn(int column)
        {
            return _sortColumn == column;
        }

        public void SortByColumn(int column)
        {
            _sortColumn = column;
        }

        public int Compare(object x, object y)
        {
            // Every item needs a SyncStatusNode in its Tag; otherwise a or b is null and the next
            // line throws.
            var a = ((ListViewItem)x).SyncStatusNode();
            var b = ((ListViewItem)y).SyncStatusNode();

            if (a.IsDirectory != b.IsDirectory)
                return a.IsDirectory ? -1 : 1;

            int result;
            switch (_sortColumn)
            {
                case 1:
                    result = a.FileInfo.LastWriteTime.CompareTo(b.FileInfo.LastWriteTime);
                    break;
                case 2:
                    result = a.Size.CompareTo(b.Size);
                    break;
                // Any column other than 1 or 2 sorts by name.
                default:
                    result = string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase);
                    break;
            }

            // Negating flips the order, so a name result of -1 becomes 1 for Descending; None
            // sorts like Ascending.
            return sortOrder == SortOrder.Descending ? -result : result;
        }
    }
}
