using System.Windows.Forms;

namespace FolderMonitor.Features.SyncStatus
{
    internal class SyncStatusTreeView : TreeView
    {
        /// <summary>
        /// Records where the context menu was requested so ContextMenuNode can resolve the target
        /// node later.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Check for context menu (apps key and shift+f10). 
            if (m.Msg == 123)
            {
                // The low word of LParam becomes X and the high word becomes Y, in screen
                // coordinates. For example, LParam 0x00C80064 gives (100, 200).
                contextClickPoint = new System.Drawing.Point(
                    (int) m.LParam);
            }

            base.WndProc(ref m);
        }
        System.Drawing.Point contextClickPoint;
        public TreeNode ContextMenuNode
        {
            get
            {

                // See if the context event came from the apps key, 
                // or shift+f10 (both of which send X and Y == -1).
                if (contextClickPoint.X == -1
                    && contextClickPoint.Y == -1)
                {
                    //if yes, return currently selected node
                    return SelectedNode;
                }
                else
                {
                    // Otherwise, the context click was with
                    // the mouse, so convert the screen click 
                    // point to a point on the tree view, and 
                    // return the node at that point.

                    System.Drawing.Point p = this.PointToClient(contextClickPoint);
                    // Returns null when the click landed on empty space below the last node.
                    return GetNodeAt(p);
                }
            }
        }
    }
}
