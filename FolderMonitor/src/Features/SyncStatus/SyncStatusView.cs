using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Infrastructure.UI;
using NLog;

namespace FolderMonitor.Features.SyncStatus
{
    public partial class SyncStatusView : UserControl
    {
        private static readonly IPlatformServices _platformServices = Root.Container.Resolve<IPlatformServices>();

        /// <summary>Configuration manager</summary>
        private readonly IConfigurationManager _configurationManager = Root.Container.Resolve<IConfigurationManager>();

        /// <summary>Upload rules</summary>
        private IEnumerable<UploadRule> Rules => _configurationManager.Configuration.UploadRules;

        /// <summary>Messenger hub for communication</summary>
        private ITinyMessengerHub _messengerHub = Root.Container.Resolve<ITinyMessengerHub>();

        /// <summary>
        /// Sorts the files list view by file name, sorts files list view by date modified, sorts files list view by file size
        /// </summary>
        private SyncStatusViewItemComparer syncStatusViewItemComparer = new SyncStatusViewItemComparer();

        /// <summary>Logger</summary>
        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public SyncStatusView()
        {
            InitializeComponent();

            // With Sorted on, each node AddPath inserts lands in alphabetical order among its
            // siblings.
            FoldersTreeView.Sorted = true;

            // The comparer is installed before any Sort call, and the header icon starts on column
            // 0 with the comparer's initial order.
            FilesListView.ListViewItemSorter = syncStatusViewItemComparer;
            FilesListView.SetSortIcon(0, syncStatusViewItemComparer.sortOrder);

            // All subscriptions share one proxy instance, and every handler below edits controls.
            var mainThreadProxy = new MainThreadTinyMessageProxy();
            _messengerHub.Subscribe<GenericTinyMessage<MonitorEngineRestartedMessage>>(OnMonitorEngineRestarted, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(OnLoggedOut, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FilesFoundMessage>>(OnNewFilesFound, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FileCreatedMessage>>(OnFileCreated, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FileChangedMessage>>(OnFileChanged, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FileRenamedMessage>>(OnFileRenamed, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FileDeletedMessage>>(OnFileDeleted, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FileUploadStatusMessage>>(OnFileUploadStatusMessage, mainThreadProxy);
            _messengerHub.Subscribe<GenericTinyMessage<FolderStatusChangedMessage>>(OnFolderStatusChangedMessage, mainThreadProxy);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Column header widths are pixel values that the base call does not scale, so they and
            // the splitter are given the same factor.
            FormHelpers.ScaleSplitContainer(SplitContainer, factor);
            FormHelpers.ScaleColumnHeader(FileNameColumn, factor);
            FormHelpers.ScaleColumnHeader(DateModifiedColumn, factor);
            FormHelpers.ScaleColumnHeader(FileSizeColumn, factor);
        }

        private void FoldersTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            FilesListView.Items.Clear();
            // Image keys are pathnames, so clearing here leaves only the images of the folder
            // about to be listed.
            FilesImageList.Images.Clear();
            FilesListView.Tag = null;

            // Subfolders come from the child tree nodes and files from the node's leaves. Both go
            // into one list, which a single Sort then orders.
            foreach (TreeNode childNode in e.Node.Nodes)
            {
                var listViewItem = CreateListViewItem(childNode.SyncStatusNode());
                FilesListView.Items.Add(listViewItem);
            }

            foreach (var displayedNode in e.Node.SyncStatusNode().LeafNodes)
            {
                var listViewItem = CreateListViewItem(displayedNode);
                FilesListView.Items.Add(listViewItem);
            }

            // The Tag is set only after all rows exist. The first row is selected only when the
            // folder has any rows.
            FilesListView.Tag = e.Node.SyncStatusNode();
            FilesListView.Sort();

            if (FilesListView.Items.Count > 0)
                FilesListView.Items[0].Selected = true;
        }

        /// <summary>
        /// Retrieves the image associated with the given tree node (proper icon and status image icon) and adds it to the files image
        /// list, if necessary. Returns the key that can be used to index the newly created image, within the files image list
        /// </summary>
        private string GetImageKey(ImageList imageList, SyncStatusNode syncStatusNode)
        {
            var imageKey = syncStatusNode.Pathname;
            var image = syncStatusNode.Image;

            // ImageSize is set only while the list is empty, because changing it discards the
            // images already held. Every later image is drawn at this first image's size.
            if (imageList.Images.Empty)
                imageList.ImageSize = image.Size;

            // An existing key is overwritten in place, so items already pointing at this
            // pathname's key show the new image without being touched.
            if (imageList.Images.ContainsKey(imageKey))
                imageList.Images[imageList.Images.IndexOfKey(imageKey)] = image;
            else imageList.Images.Add(imageKey, image);

            return imageKey;
        }

        /// <summary>
        /// Creates a new list view item, associated with the given node (tree node or simple file node)
        /// </summary>
        private ListViewItem CreateListViewItem(SyncStatusNode displayedNode)
        {
            var fileDisplayInfo = new FileDisplayInfo(displayedNode);
            // Image index 0 is only a placeholder until the ImageKey set below replaces it.
            var listViewItem = new ListViewItem(displayedNode.Name, 0);

            ListViewItem.ListViewSubItem[] subItems =
            {
                new ListViewItem.ListViewSubItem(listViewItem, fileDisplayInfo.FormattedDateModified),
                new ListViewItem.ListViewSubItem(listViewItem, fileDisplayInfo.FormattedSize)
            };

            // Name is the key ListViewItemForName searches. The two subitems become indices 1 and
            // 2, which RefreshDisplayedNode rewrites.
            listViewItem.Name = displayedNode.Name;
            listViewItem.Tag = displayedNode;
            listViewItem.SubItems.AddRange(subItems);
            listViewItem.ImageKey = GetImageKey(FilesImageList, displayedNode);
            listViewItem.ToolTipText = displayedNode.StatusImageTooltip;

            return listViewItem;
        }

        /// <summary>
        /// Refreshes the information and the image, associated with the given node as far as the current files list view is concern
        /// </summary>
        private void RefreshDisplayedNode(SyncStatusNode node)
        {
            // Only nodes whose parent is the listed folder have a row. A name not yet in the list
            // is appended as a new row.
            if (FilesListView.DisplayedNode() != null && FilesListView.DisplayedNode() == node.ParentNode)
            {
                var fileDisplayInfo = new FileDisplayInfo(node); // update the listView columns
                var listViewItem = ListViewItemForName(node.Name);

                if (listViewItem != null)
                {
                    listViewItem.ImageKey = GetImageKey(FilesImageList, node);
                    listViewItem.Text = node.Name;
                    listViewItem.SubItems[1].Text = fileDisplayInfo.FormattedDateModified;
                    listViewItem.SubItems[2].Text = fileDisplayInfo.FormattedSize;
                    listViewItem.ToolTipText = node.StatusImageTooltip;
                }
                else
                {
                    var item = CreateListViewItem(node);
                    FilesListView.Items.Add(item);
                }

                // A new name, date or size can move the row, so the list is re-sorted. The list is
                // never empty here, so selecting index 0 is valid.
                FilesListView.Sort();


                if (FilesListView.SelectedIndices.Count == 0)
                    FilesListView.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Selects and expands, within the folders tree view, the nodes that correspond to the selected items of the files list view
        /// </summary>
        private void FileListView_DoubleClick(object sender, EventArgs e)
        {
            // Only folders have tree nodes, so selected files are skipped. With several folders
            // selected, the last one found ends up selected.
            foreach (ListViewItem selectedItem in FilesListView.SelectedItems)
            {
                var treeNode = TreeNodeForPath(selectedItem.SyncStatusNode().Pathname);
                
                if (treeNode != null)
                {
                    FoldersTreeView.SelectedNode = treeNode;
                    treeNode.Expand();
                }
            }
        }

        /// <summary>
        /// Double-clicks the file list view when the user presses the 'Enter' key over the files list view
        /// </summary>
        private void FilesListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                FileListView_DoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Re-orders the items of the files list view, by clicked column name (resetting or toggling the ascending/descending
        /// order)
        /// </summary>
        private void FileListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the column already sorted on flips the order. A newly clicked column always
            // starts ascending.
            if (syncStatusViewItemComparer.IsSortedByColumn(e.Column))
                syncStatusViewItemComparer.sortOrder = (syncStatusViewItemComparer.sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending);
            else
            {
                syncStatusViewItemComparer.SortByColumn(e.Column);
                syncStatusViewItemComparer.sortOrder = SortOrder.Ascending;
            }

            FilesListView.Sort();
            FilesListView.SetSortIcon(e.Column, syncStatusViewItemComparer.sortOrder);
        }

        /// <summary>
        /// Searches the tree view, starting at the root nodes for the node representing the given path, and returns the node in the
        /// tree view (or not, if not found)
        /// </summary>
        private TreeNode TreeNodeForPath(string path)
        {
            TreeNode currentNode = null;
            var currentNodeCollection = FoldersTreeView.Nodes;

            // Each segment must match a node name one level deeper, starting from the roots, so
            // "C:\Data\x" walks "C:", "Data", "x". Files are kept as leaves, not tree nodes, so a
            // file path finds no node.
            foreach (var direntry in path.Split(System.IO.Path.DirectorySeparatorChar))
            {
                currentNode = currentNodeCollection.NodeNamed(direntry);

                if (currentNode == null)
                    return null;

                currentNodeCollection = currentNode.Nodes;

                if (currentNodeCollection == null)
                    return null;
            }

            return currentNode;
        }

        /// <summary>
        /// Checks whether the current directory is the associated parent directory to the given pathname
        /// </summary>
        private bool IsDisplayedDirectory(string pathname)
        {
            var node = FilesListView.DisplayedNode();

            // This is an exact, case-sensitive comparison. "C:\Data\a.txt" matches only while
            // C:\Data is the listed folder.
            return node != null && Equals(node.Pathname, System.IO.Path.GetDirectoryName(pathname));
        }

        /// <summary>
        /// Retrieves the list view item that corresponds to the given name, within the list view collection of items (or not, if not
        /// found)
        /// </summary>
        private ListViewItem ListViewItemForName(string name)
        {
            // Find matches the item Name, which CreateListViewItem and RenameFile keep equal to
            // the node name. The first match is used.
            var items = FilesListView.Items.Find(name, false);

            return items.Count() > 0 ? items.First() : null;
        }

        /// <summary>
        /// Retrieves the status code of the given directory, by checking the statuses of the directorie's child nodes
        /// </summary>
        private SyncStatus DirectorySyncStatus(TreeNode directoryNode)
        {
            // Failed anywhere wins at once, and any InProgress or Pending gives Pending. Other
            // statuses count as Uploaded, and a folder with no subfolders or leaves is Uploaded.
            // Example: Uploaded, Pending, Uploaded gives Pending.
            var statusCode = SyncStatus.Uploaded;

            foreach (TreeNode childNode in directoryNode.Nodes)
            {
                switch (childNode.SyncStatusNode().SyncStatus)
                {
                    case SyncStatus.InProgress:
                    case SyncStatus.Pending:
                        statusCode = SyncStatus.Pending;
                        break;
                    case SyncStatus.Failed:
                        return SyncStatus.Failed;
                }
            }

            foreach (var leafNode in directoryNode.SyncStatusNode().LeafNodes)
            {
                switch (leafNode.SyncStatus)
                {
                    case SyncStatus.InProgress:
                    case SyncStatus.Pending:
                        statusCode = SyncStatus.Pending;
                        break;
                    case SyncStatus.Failed:
                        return SyncStatus.Failed;
                }
            }

            return statusCode;
        }

        /// <summary>
        /// Refreshes the status icons of all the parents' nodes which have direct sub nodes with the given status
        /// </summary>
        private void RefreshParentNodes(TreeNode parentNode, SyncStatus syncStatus, string statusImageTooltip = null)
        {
            // parentNode must be non-null on entry. It takes the given status as is; each changed
            // ancestor above it takes the status of all its children.
            do
            {
                // Propagation stops at any folder that has an upload rule folder strictly below
                // it, so a rule folder is updated but nothing above it is. It also stops at the
                // first ancestor already holding the status, and those above are left as they are.
                var syncStatusNode = parentNode.SyncStatusNode();

                // stops the refresh if the parent path corresponds to the upload rules paths (i.e. no propagation across the upload
                // rules paths)
                if (syncStatusNode.IsRootParentDirectory)
                    break;

                // stops the refresh if the parent node's sync status is already as expected
                if (syncStatusNode.SyncStatus == syncStatus)
                    break;

                syncStatusNode.SyncStatus = syncStatus;

                // The tooltip is replaced only when one is passed; otherwise the folder keeps its
                // previous text.
                if (statusImageTooltip != null)
                    syncStatusNode.StatusImageTooltip = statusImageTooltip;

                parentNode.ImageKey = parentNode.SelectedImageKey = GetImageKey(FoldersImageList, syncStatusNode);
                parentNode.ToolTipText = syncStatusNode.StatusImageTooltip;
                FoldersTreeView.Invalidate(parentNode.Bounds);
                // This also updates the folder's own row when its parent is the listed folder.
                RefreshDisplayedNode(syncStatusNode);

                parentNode = parentNode.Parent;
                if (parentNode != null)
                    syncStatus = DirectorySyncStatus(parentNode);
            }
            while (parentNode != null);
        }

        /// <summary>
        /// Adds the nodes of the given path to the tree view, and expands all the nodes associated with the path
        /// </summary>
        private SyncStatusNode AddPath(string path)
        {
            var currentPath = "";
            var currentNodeCollection = FoldersTreeView.Nodes;
            TreeNode currentNode = null;

            foreach (var direntry in path.Split(System.IO.Path.DirectorySeparatorChar))
            {
                // The first segment gets a separator appended because Path.Combine("C:", "Data")
                // gives the drive-relative "C:Data", while "C:\" gives "C:\Data".
                if (currentPath.Length == 0)
                    currentPath = direntry + System.IO.Path.DirectorySeparatorChar;
                else currentPath = System.IO.Path.Combine(currentPath, direntry);

                // File.Exists at call time decides leaf versus folder. A segment that is not an
                // existing file becomes a folder node, including a file already gone from disk.
                // The file branch needs currentNode, so a file cannot be the first segment.
                if (File.Exists(currentPath))
                {
                    // add the associated file (leaf node) to the relevant parent node

                    var directLeaf = currentNode.SyncStatusNode().AddLeaf(direntry);
                    currentNode.Expand();
                    RefreshDisplayedNode(directLeaf);

                    // Only a leaf that is not Uploaded pushes its status upward. An Uploaded leaf
                    // leaves the ancestors unchanged.
                    if (directLeaf.SyncStatus != SyncStatus.Uploaded)
                        RefreshParentNodes(currentNode, directLeaf.SyncStatus);

                    return directLeaf;
                }
                else
                {
                    // find or create the associated directory (node)

                    var directoryNode = currentNodeCollection.NodeNamed(direntry);

                    if (directoryNode == null)
                    {
                        var syncStatusNode = new SyncStatusNode(currentNode.SyncStatusNode(), direntry, true);
                        // Name equals the text so that NodeNamed and TreeNodeForPath can find this
                        // node.
                        directoryNode = new TreeNode(direntry, 0, 0); // '0' is the index for the default folder icon
                        directoryNode.Name = direntry;
                        directoryNode.Tag = syncStatusNode; // associate description with node
                        directoryNode.ImageKey = directoryNode.SelectedImageKey = GetImageKey(FoldersImageList, syncStatusNode);
                        directoryNode.ToolTipText = syncStatusNode.StatusImageTooltip;
                        currentNodeCollection.Add(directoryNode);

                        if (currentNode != null)
                            currentNode.Expand();

                        RefreshDisplayedNode(syncStatusNode);
                    }

                    currentNode = directoryNode;
                    currentNodeCollection = directoryNode.Nodes;
                }
            }

            // For a folder path, the last folder's node is returned. A file's leaf is returned
            // from inside the loop instead.
            return currentNode.SyncStatusNode();
        }

        /// <summary>
        /// Refreshes the tree and list views, with regard to the sync status, of the node that corresponds to the given file name
        /// </summary>
        private void RefreshFile(string pathname)
        {
            // Only the visible row is refreshed. Nothing happens when the file's folder is not the
            // one listed.
            if (IsDisplayedDirectory(pathname))
            {
                var item = ListViewItemForName(System.IO.Path.GetFileName(pathname));

                if (item != null)
                    RefreshDisplayedNode(item.SyncStatusNode());
            }
        }

        /// <summary>
        /// Reset and sort the states after rename
        /// </summary>
        private void RenameFile(string oldpathname, string pathname)
        {

            var oldFileName = System.IO.Path.GetFileName(oldpathname);
            var fileName = System.IO.Path.GetFileName(pathname);

            // refresh the list view (since it's the "visible"/displayed node), if the current directory is the parent directory
            if (IsDisplayedDirectory(oldpathname))
            {
                var item = ListViewItemForName(oldFileName);

                if (item != null)
                {
                    // The item's Name must change before RefreshDisplayedNode runs, because that
                    // method finds the row by the new name. Otherwise it would add a second row
                    // for the same file.
                    item.Name = fileName;
                    var tag = item.SyncStatusNode();
                    tag.Name = fileName;

                    RefreshDisplayedNode(tag);
                }
            }

            // rename in the tree view
            var node = TreeNodeForPath(System.IO.Path.GetDirectoryName(oldpathname));

            if (node != null)
            {
                var directoryNode = node.Nodes.NodeNamed(oldFileName);
                
                if (directoryNode != null)
                {
                    directoryNode.Name = fileName;
                    directoryNode.Text = fileName;

                    directoryNode.SyncStatusNode().Name = fileName;
                }
                else
                {
                    // rename the associated file (leaf node) of the relevant parent node

                    var directLeaf = node.SyncStatusNode().NodeNamed(oldFileName);

                    if (directLeaf != null)
                        directLeaf.Name = fileName;
                }
            }
        }
        
        /// <summary>
        /// Removes the association to the file that corresponds to the given file name from the tree and list views
        /// </summary>
        private void RemoveFile(string pathname)
        {
            // The row is removed only while the file's folder is listed. The leaf entry and the
            // folder cleanup below go either way.
            var fileName = System.IO.Path.GetFileName(pathname);

            // refresh the list view (since it's the "visible"/displayed node), if the current directory is the parent directory
            if (IsDisplayedDirectory(pathname))
            {
                // remove from the list view
                var item = ListViewItemForName(fileName);

                if (item != null)
                    FilesListView.Items.Remove(item);
            }

            // remove from the tree view
            var node = TreeNodeForPath(System.IO.Path.GetDirectoryName(pathname));

            if (node != null)
            {
                var tag = node.SyncStatusNode();
                var directLeaf = tag.NodeNamed(fileName);

                if (directLeaf != null)
                    tag.LeafNodes.Remove(directLeaf);
            }

            // removes the no longer existing folders
            RemoveDeletedDirectories(pathname);
        }

        /// <summary>
        /// Removes the nodes of the no longer existing directories from the tree view and refreshes the remaining parent nodes
        /// </summary>
        private void RemoveDeletedDirectories(string pathname)
        {
            var parentName = pathname;

            // This walks upward while the path is missing on disk, removing each matching tree
            // node, and stops at the first folder that still exists. Example: deleting
            // C:\Data\a\b.txt after C:\Data\a is gone removes node "a" and stops at C:\Data.
            while (parentName.Length != 0 && !Directory.Exists(parentName))
            {
                var node = TreeNodeForPath(parentName);

                if (node != null)
                    node.Remove();

                parentName = System.IO.Path.GetDirectoryName(parentName);
            }

            // The surviving folder's status is recomputed from what remains and pushed upward,
            // when that folder has a tree node (a drive root has none).
            var parentNode = TreeNodeForPath(parentName);
            if (parentNode != null)
                RefreshParentNodes(parentNode, DirectorySyncStatus(parentNode));
        }

        /// <summary>
        /// Adds each upload rule's pathname to the tree view
        /// </summary>
        private void InitContent()
        {
            // EndUpdate sits in finally, so the tree redraws even when AddPath throws.
            FoldersTreeView.BeginUpdate();

            try
            {
                foreach (var uploadRule in Rules)
                    AddPath(uploadRule.LocalFolder);

                FoldersTreeView.ExpandAll();
            }
            finally
            {
                FoldersTreeView.EndUpdate();
            }
            
        }

        private void OnMonitorEngineRestarted(GenericTinyMessage<MonitorEngineRestartedMessage> msg)
        {
            try
            {
                InitContent();
            }
            catch (Exception ex)
            {
                // Exceptions in this handler are reported and not rethrown.
                ex.ReportException();
            }
        }

        private void OnLoggedOut(GenericTinyMessage<UserLoggedOutMessage> obj)
        {
            try
            {
                FoldersTreeView.Nodes.Clear();
                FilesListView.Items.Clear();
                FilesListView.Tag = null;
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
        }

        private void OnNewFilesFound(GenericTinyMessage<FilesFoundMessage> msg)
        {
            try
            {
                FoldersTreeView.BeginUpdate();

                // A first sync clears the tree and adds the rule folders before any file, so each
                // file's folders already exist as nodes. Later batches only add, and TopNode is
                // restored so the view does not scroll.
                if (msg.Content.FilesFoundType == Engine.Models.Messages.FilesFoundType.Startup)
                {
                    FoldersTreeView.Nodes.Clear();

                    foreach (var uploadRule in Rules)
                        AddPath(uploadRule.LocalFolder);

                    foreach (var pathname in msg.Content.FileNames)
                        AddPath(pathname);

                    FoldersTreeView.ExpandAll();

                    if (FoldersTreeView.Nodes.Count > 0)
                        FoldersTreeView.Nodes[0].EnsureVisible();
                }
                else
                {
                    // first visible node should not move
                    var topNode = FoldersTreeView.TopNode;

                    foreach (var pathname in msg.Content.FileNames)
                        AddPath(pathname);

                    FoldersTreeView.TopNode = topNode;
                }
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
            finally
            {
                FoldersTreeView.EndUpdate();
            }
        }

        private void OnFileCreated(GenericTinyMessage<FileCreatedMessage> msg)
        {
            try
            {
                FoldersTreeView.BeginUpdate();

                // first visible node should not move
                var topNode = FoldersTreeView.TopNode;

                AddPath(msg.Content.FullPath);

                FoldersTreeView.TopNode = topNode;
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
            finally
            {
                FoldersTreeView.EndUpdate();
            }
        }

        private void OnFileChanged(GenericTinyMessage<FileChangedMessage> msg)
        {
            try
            {
                RefreshFile(msg.Content.FullPath);
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
        }

        private void OnFileRenamed(GenericTinyMessage<FileRenamedMessage> msg)
        {
            try
            {
                RenameFile(msg.Content.OldFullPath, msg.Content.FullPath);
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
        }

        private void OnFileDeleted(GenericTinyMessage<FileDeletedMessage> msg)
        {
            try
            {
                RemoveFile(msg.Content.FullPath);
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
        }

        private void OnFileUploadStatusMessage(GenericTinyMessage<FileUploadStatusMessage> msg)
        {
            if (msg.Content.FileName.Length == 0)
                return;

            var node = TreeNodeForPath(System.IO.Path.GetDirectoryName(msg.Content.FileName));

            if (node != null)
            {
                var fileName = System.IO.Path.GetFileName(msg.Content.FileName);
                var tag = node.SyncStatusNode();
                var directLeaf = tag.NodeNamed(fileName);

                if (directLeaf != null)
                {
                    // Any other UploadStatus leaves the status unchanged but still refreshes the
                    // row.
                    switch (msg.Content.UploadStatus)
                    {
                        case Engine.Models.Messages.UploadStatus.FileStarted:
                            directLeaf.SyncStatus = SyncStatus.InProgress;
                            RefreshParentNodes(node, DirectorySyncStatus(node));

                            break;
                        case Engine.Models.Messages.UploadStatus.FileFinishedSuccessfully:
                            directLeaf.SyncStatus = SyncStatus.Uploaded;
                            RefreshParentNodes(node, DirectorySyncStatus(node));

                            break;

                        // On failure, the description becomes the tooltip of the file and of each
                        // ancestor whose status changes. Other statuses leave tooltips as they
                        // were.
                        case Engine.Models.Messages.UploadStatus.FileFailed:
                            directLeaf.SyncStatus = SyncStatus.Failed;
                            directLeaf.StatusImageTooltip = msg.Content.Description;
                            RefreshParentNodes(node, DirectorySyncStatus(node), msg.Content.Description);

                            break;
                    }

                    RefreshDisplayedNode(directLeaf);
                }
            }
        }

        private void OnFolderStatusChangedMessage(GenericTinyMessage<FolderStatusChangedMessage> msg)
        {
            try
            {
                FoldersTreeView.BeginUpdate();

                // The folder's node and all its subnodes are dropped and the path is rebuilt, so
                // earlier children and their statuses are not kept.
                var treeNode = TreeNodeForPath(msg.Content.Folder);

                if (treeNode != null)
                    treeNode.Remove();

                var syncStatusNode = AddPath(msg.Content.Folder);

                // The walk starts at the parent, so the folder just re-added keeps its new status.
                // Each ancestor becomes Offline or Pending by its own IsOfflineDirectory, and only
                // its tree image is refreshed, not its tooltip.
                while ((syncStatusNode = syncStatusNode.ParentNode) != null)
                {
                    syncStatusNode.SyncStatus = syncStatusNode.IsOfflineDirectory ? SyncStatus.Offline : SyncStatus.Pending;

                    var directoryTreeNode = TreeNodeForPath(syncStatusNode.Pathname);

                    if (directoryTreeNode != null)
                    {
                        directoryTreeNode.ImageKey = directoryTreeNode.SelectedImageKey = GetImageKey(FoldersImageList, syncStatusNode);
                        FoldersTreeView.Invalidate(directoryTreeNode.Bounds);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
            finally
            {
                FoldersTreeView.EndUpdate();
            }
        }

        private void ShowInExplorer(string pathname)
        {
            try
            {
                // Explorer's /select switch opens the containing folder with the item highlighted,
                // so a folder path shows its parent with that folder selected. The quotes keep a
                // path with spaces as one argument, and failures are reported, not thrown.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = "explorer.exe", Arguments = "/select, \"" + pathname + "\"" })?.Dispose();
            }
            catch (Exception ex)
            {
                ex.ReportException();
            }
        }

        /// <summary>
        /// Launches a copy of the explorer.exe shell for the selected folder node, when clicking on the 'Show in Explorer' context menu,
        /// with the given folder displayed
        /// </summary>
        private void FolderContextMenu_ShowInExplorer(object sender, EventArgs e)
        {
            var treeNode = FoldersTreeView.ContextMenuNode;

            if (treeNode == null)
                return;

            ShowInExplorer(treeNode.SyncStatusNode().Pathname);
        }

        /// <summary>
        /// Launches a copy of the explorer.exe shell for the selected file node, when clicking on the 'Show in Explorer' context menu,
        /// with the folder containing the given file displayed, and the file selected
        /// </summary>
        private void FileContextMenu_ShowInExplorer(object sender, EventArgs e)
        {
            var listViewItem = FilesListView.ContextMenuItem;

            if (listViewItem == null)
                return;

            ShowInExplorer(listViewItem.SyncStatusNode().Pathname);
        }

        private void ContextMenuStrip_FilesOpening(object sender, CancelEventArgs e)
        {
            // Items[0] is the only entry. Enabling follows the selection, while the click handler
            // acts on ContextMenuItem.
            contextMenuStrip_files.Items[0].Enabled = FilesListView.SelectedItems.Count > 0;
        }

        private void ContextMenuStrip_FoldersOpening(object sender, CancelEventArgs e)
        {
            contextMenuStrip_folders.Items[0].Enabled = FoldersTreeView.SelectedNode != null;
        }
    }
}
