using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.Features.SyncStatus
{
    /// <summary>
    /// The SyncStatusNode each control keeps in its Tag: a folder's tree node, a list row, and the
    /// list view itself (the folder it lists).
    /// </summary>
    internal static class SyncStatusExtensions
    {
        /// <summary>
        /// Null for a null tree node, which AddPath passes as the parent of a root folder.
        /// </summary>
        public static SyncStatusNode SyncStatusNode(this TreeNode treeNode)
        {
            return treeNode?.Tag as SyncStatusNode;
        }

        public static SyncStatusNode SyncStatusNode(this ListViewItem listViewItem)
        {
            return listViewItem.Tag as SyncStatusNode;
        }

        /// <summary>
        /// The listed folder, or null while the list is being filled or nothing is listed.
        /// </summary>
        public static SyncStatusNode DisplayedNode(this ListView listView)
        {
            return listView.Tag as SyncStatusNode;
        }

        /// <summary>
        /// The child whose Name equals the given name exactly, or null.
        /// </summary>
        public static TreeNode NodeNamed(this TreeNodeCollection nodes, string name)
        {
            return nodes.Cast<TreeNode>().FirstOrDefault(n => Equals(n.Name, name));
        }
    }
}
