using System.Windows.Forms;

namespace FolderMonitor.Features.SyncStatus
{
    internal class SyncStatusListView : ListView
    {
        /// <summary>
        /// Records where the context menu was requested so ContextMenuItem can resolve the target
        /// item later.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Check for context menu (apps key and shift+f10).
            if (m.Msg == 123)
            {
                // The low word of LParam becomes X and the high word becomes Y, in screen
                // coordinates.
                contextClickPoint = new System.Drawing.Point(
                    (int) m.LParam);
            }

            base.WndProc(ref m);
        }
        System.Drawing.Point contextClickPoint;
        public ListViewItem ContextMenuItem
        {
            get
            {
                // The apps key and shift+f10 send X and Y == -1: the first selected item is the
                // target.
                if (contextClickPoint.X == -1
                    && contextClickPoint.Y == -1)
                {
                    return SelectedItems.Count > 0 ? SelectedItems[0] : null;
                }
                else
                {
                    // A mouse click: the item under the click point, or null on empty space.
                    System.Drawing.Point p = this.PointToClient(contextClickPoint);
                    return GetItemAt(p.X, p.Y);
                }
            }
        }
    }
}
