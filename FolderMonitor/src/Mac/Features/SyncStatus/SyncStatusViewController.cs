/*
 * Shows each upload rule's local folder and the files found under it as a tree, with a sync status
 * per item, in an outline view whose rows come from a tree controller. AwakeFromNib sets up column
 * sorting and subscribes handlers to engine messages on the messenger hub. Some handlers replace
 * the controller's whole content, while others insert or remove single nodes through the
 * controller so only those rows change. Every path lookup splits the path on the directory
 * separator and matches one name per level. A leaf's status change is pushed up through its
 * ancestors, stopping at the rule's root folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using AppKit;
using ObjCRuntime;
using FolderMonitor.Engine;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Extensions;
using FolderMonitor.Engine.Extensions.System;
using FolderMonitor.Engine.Helpers;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Engine.Services;
using NLog;
using FolderMonitor.Engine.Infrastructure.Root;

namespace FolderMonitor.Mac.Features.SyncStatus
{
	[Register ("SyncStatusViewController")]
	public class SyncStatusViewController : NSViewController
	{
		private readonly IConfigurationManager _configurationManager = Container.Resolve<IConfigurationManager>();
		private ITinyMessengerHub _messengerHub = Container.Resolve<ITinyMessengerHub>();
		private static readonly IPlatformServices _platformServices = Container.Resolve<IPlatformServices>();
		
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Read from the configuration on every access, so each handler sees the current rule list.
		/// </summary>
		private IEnumerable<UploadRule> Rules { get { return _configurationManager.Configuration.UploadRules; } }

		#region Constructors

		// Call to load from the XIB/NIB file
		public SyncStatusViewController () : base ("SyncStatusView", null)
		{
		}

		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			folderOutlineView.Delegate = new SyncStatusDelegate ();

			InitColumns ();

		    var messageProxy = new MainThreadTinyMessageProxy();
		    _messengerHub.Subscribe<GenericTinyMessage<MonitorEngineRestartedMessage>>(OnMonitorEngineRestarted, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(OnLoggedOut, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FilesFoundMessage>>(OnNewFilesFound, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FileCreatedMessage>>(OnFileCreated, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FileChangedMessage>>(OnFileChanged, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FileRenamedMessage>>(OnFileRenamed, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FileDeletedMessage>>(OnFileDeleted, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FileUploadProgressMessage>>(OnFileUploadProgressMessage, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FileUploadStatusMessage>>(OnFileUploadStatusMessage, messageProxy);
		    _messengerHub.Subscribe<GenericTinyMessage<FolderStatusChangedMessage>>(OnFolderStatusChangedMessage, messageProxy);
		}

		/// <summary>
		/// Gives the name, date and size columns sort prototypes keyed on the represented nodes'
		/// fileName, dateModified and size. The name column uses localizedStandardCompare:, which
		/// orders "file2" before "file10".
		/// </summary>
		private void InitColumns ()
		{
			var sortDescriptors = new NSSortDescriptor[3];
			var nameColumn = folderOutlineView.FindTableColumn((NSString)"NameColumn");
			var descriptor = new NSSortDescriptor("fileName", true, new Selector("localizedStandardCompare:"));
			nameColumn.SortDescriptorPrototype = descriptor;
			sortDescriptors [0] = descriptor;
			var dateColumn = folderOutlineView.FindTableColumn((NSString)"DateColumn");
			descriptor = new NSSortDescriptor("dateModified", true, new Selector("compare:"));
			dateColumn.SortDescriptorPrototype = descriptor;
			sortDescriptors [1] = descriptor;
			var sizeColumn = folderOutlineView.FindTableColumn((NSString)"SizeColumn");
			descriptor = new NSSortDescriptor("size", true, new Selector("compare:"));
			sizeColumn.SortDescriptorPrototype = descriptor;
			sortDescriptors [2] = descriptor;

			// A sort order already set on the view is kept. Otherwise the default sorts by name,
			// then date, then size.
			if (folderOutlineView.SortDescriptors.Length == 0) {
				folderOutlineView.SortDescriptors = sortDescriptors;
			}
		}

		/// <summary>
		/// Compares with a trailing separator so that a sibling sharing a prefix doesn't match. For
		/// parent "/a/b", the sub "/a/bc" gives "/a/bc/", which doesn't start with "/a/b/", so the
		/// result is false. The sub "/a/b/c" gives true. Equal paths give false, and case is
		/// ignored.
		/// </summary>
		private bool IsSubdirectory(string parent, string sub)
		{
			// Make sure the parent and sub end with a path delimiter
			parent += Path.DirectorySeparatorChar.ToString ();
			sub += Path.DirectorySeparatorChar.ToString ();

			// They can't be the same
			if (String.Equals (parent, sub, StringComparison.CurrentCultureIgnoreCase)) {
				return false;
			}

			return sub.StartsWith (parent, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Any Failed child returns Failed at once. Pending or InProgress children make the folder
		/// Pending, not InProgress. Uploaded and all other states are ignored, so a folder with no
		/// children is Uploaded. Children Uploaded, InProgress and Uploaded give Pending.
		/// </summary>
		private SyncStatus DirectorySyncStatus (SyncStatusNode directoryNode)
		{
			SyncStatus directoryStatus = SyncStatus.Uploaded;
			foreach (var childNode in directoryNode.ChildNodes) {
				var childStatus = childNode.SyncStatus;
				switch (childStatus) {
				case SyncStatus.Uploaded:
					break;
				case SyncStatus.InProgress:
				case SyncStatus.Pending:
					directoryStatus = SyncStatus.Pending;
					break;
				case SyncStatus.Failed:
					return SyncStatus.Failed;
				default:
					break;
				}
			}
			return directoryStatus;
		}

		/// <summary>
		/// Gives every ancestor the same status passed in, without recomputing it per level. The do
		/// loop reads parentNode before any check, so it must not be null on entry.
		/// </summary>
		private void RefreshParentNodes(SyncStatusNode parentNode, SyncStatus syncStatus)
		{
			do {
				// Walk all the way up the tree until we reach an upload rule
				var ruleBelow = Rules.FirstOrDefault (r => IsSubdirectory (parentNode.Pathname, r.LocalFolder));
				if (ruleBelow != null) {
					break;
				}

				// If an ancestor already holds the status, the walk ends there and the levels
				// above are left as they are.
				if (parentNode.SyncStatus == syncStatus) {
					break;
				}
				parentNode.SyncStatus = syncStatus;
				parentNode = parentNode.ParentNode;
			} while (parentNode != null);
		}

		/// <summary>
		/// Linear search of one level by exact, case-sensitive name. The first match wins, and null
		/// means the name is absent.
		/// </summary>
		private SyncStatusNode SyncStatusNodeForName(NSMutableArray<SyncStatusNode> nodes, string name)
		{
			foreach (var node in nodes) {
				if (name.Equals (node.Name)) {
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search over the untyped array that the tree controller holds as its content.
		/// </summary>
		private SyncStatusNode SyncStatusNodeForName(NSArray nodes, string name)
		{
			var count = nodes.Count;
			for (nuint i = 0; i < count; i++) {
				var node = nodes.GetItem<SyncStatusNode> (i);
				if (name.Equals (node.Name)) {
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds nodes directly in a plain array, outside the tree controller. It is used to
		/// prepare content before it is handed to the controller as a whole.
		/// </summary>
		private void AddSyncStatusNodeForPathToContent (NSMutableArray<SyncStatusNode> rootNodes, string path, bool isDirectory)
		{
			SyncStatusNode parentNode = null;
			var nodes = rootNodes;
			var folderNames = path.Split (Path.DirectorySeparatorChar);
			var folderCount = folderNames.Count ();
			for (int i = 0; i < folderCount; i++) {
				var folderName = folderNames [i];
				// Skips the empty pieces from a leading or doubled separator. "/Users/me/f.txt"
				// splits into "", "Users", "me", "f.txt".
				if (folderName.Length == 0) {
					continue;
				}

				var node = SyncStatusNodeForName (nodes, folderName);
				if (node == null) {
					// Every component except the last is a directory. The last takes isDirectory,
					// but a trailing separator makes the last piece empty, so the final named node
					// becomes a directory.
					node = new SyncStatusNode (parentNode, folderName, i == folderCount - 1 ? isDirectory : true);
					nodes.Add (node);
				}

				nodes = node.ChildNodes;
				parentNode = node;
			}

			// parentNode is null if the path has no non-empty component, so callers must pass a
			// real path. An existing node on the path is reused rather than duplicated.
			if (parentNode.IsLeaf && parentNode.SyncStatus != SyncStatus.Uploaded) {
				// We have to walk all the way up the tree
				RefreshParentNodes (parentNode, parentNode.SyncStatus);
			}
		}

		/// <summary>
		/// Searches the controller's unsorted content rather than the displayed tree. It returns
		/// the deepest match, or null if any component is missing or the path has no components.
		/// </summary>
		private SyncStatusNode GetSyncStatusNodeForPathFromContent (string path)
		{
			SyncStatusNode node = null;
			var nodes = (treeController.Content as NSArray);

			var folderNames = path.Split (Path.DirectorySeparatorChar);
			foreach (string folderName in folderNames) {
				if (folderName.Length == 0) {
					continue;
				}

				node = SyncStatusNodeForName (nodes, folderName);
				if (node == null) {
					return null;
				}

				nodes = node.ChildNodes;
			}

			return node;
		}

		/// <summary>
		/// Matches by the represented SyncStatusNode's name but returns the NSTreeNode wrapper,
		/// which carries the index path the controller needs.
		/// </summary>
		private NSTreeNode TreeNodeForName(NSTreeNode[] children, string name)
		{
			foreach (var child in children) {
				var node = child.RepresentedObject as SyncStatusNode;
				if (name.Equals (node.Name)) {
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the arranged root's childNodes by sending the selector dynamically, then copies the
		/// result into a managed array. Either step can yield null before any content is set.
		/// </summary>
		private NSTreeNode[] RootChildren ()
		{
			var arrangedObjects = treeController.ArrangedObjects;
			if (arrangedObjects == null) {
				return null;
			}

			var children = arrangedObjects.PerformSelector (new Selector ("childNodes")) as NSArray;
			if (children == null) {
				return null;
			}

			return NSArray.FromArray<NSTreeNode> (children);
		}

		/// <summary>
		/// Inserts each missing level through the tree controller so the outline view is told about
		/// it, and expands each parent along the way. It returns the deepest node, or null if there
		/// are no arranged objects or no path components.
		/// </summary>
		private NSTreeNode AddTreeNodeForPathToArrangedObjects (string path, bool isDirectory)
		{
			NSTreeNode parentNode = null;

			var nodes = RootChildren ();
			if (nodes == null) {
				return null;
			}

			var folderNames = path.Split (Path.DirectorySeparatorChar);
			var folderCount = folderNames.Count ();
			for (int i = 0; i < folderCount; i++) {
				var folderName = folderNames [i];
				if (folderName.Length == 0) {
					continue;
				}

				// Existing levels are reused, so calling this for a path already shown adds
				// nothing.
				var node = TreeNodeForName (nodes, folderName);
				if (node == null) {
					if (parentNode == null) {
						// A new root item goes at the end of the top level: index path [count].
						var parentIndexPath = NSIndexPath.FromIndex ((nuint)nodes.Length);

						treeController.InsertObject (new SyncStatusNode (null, folderName, i == folderCount - 1 ? isDirectory : true), parentIndexPath);

						nodes = RootChildren ();
						// The earlier array is a copy taken before the insert, so it is fetched
						// again. The node appended at the end index is then its last element.
						node = nodes [nodes.Length - 1];
					} else {
						var parentNodeRep = parentNode.RepresentedObject as SyncStatusNode;
						var parentIndexPath = parentNode.IndexPath.IndexPathByAddingIndex ((nuint)nodes.Length);

						treeController.InsertObject (new SyncStatusNode (parentNodeRep, folderName, i == folderCount - 1 ? isDirectory : true), parentIndexPath);

						nodes = parentNode.Children;
						node = nodes [nodes.Length - 1];
					}
				}

				if (parentNode != null) {
					// Expands each parent passed on the way down, so the new item is visible.
					folderOutlineView.ExpandItem (parentNode);
				}

				parentNode = node;
				nodes = node.Children;
			}

			return parentNode;
		}

		/// <summary>
		/// Walks the displayed tree by name and returns null as soon as a component is missing.
		/// </summary>
		private NSTreeNode GetTreeNodeForPathInArrangedObjects (string path)
		{
			var nodes = RootChildren ();
			if (nodes == null) {
				return null;
			}

			NSTreeNode selectedNode = null;
			var folderNames = path.Split (Path.DirectorySeparatorChar);
			foreach (string folderName in folderNames) {
				if (folderName.Length == 0) {
					continue;
				}

				var node = TreeNodeForName (nodes, folderName);
				if (node == null) {
					return null;
				}

				nodes = node.Children;
				selectedNode = node;
			}

			return selectedNode;
		}

		private SyncStatusNode GetStatusNodeInArrangedObjects (string fullPath)
		{
			var selectedNode = GetTreeNodeForPathInArrangedObjects (fullPath);
			if (selectedNode == null) {
				return null;
			}

			return selectedNode.RepresentedObject as SyncStatusNode;
		}

		private void RemovePathFromArrangedObjects (string fullPath)
		{
			var selectedNode = GetTreeNodeForPathInArrangedObjects (fullPath);
			if (selectedNode == null) {
				return;
			}

			// Removes the node at its displayed index path. The parent's status is then recomputed
			// from its remaining children and pushed upward.
			treeController.RemoveObjectAtArrangedObjectIndexPath (selectedNode.IndexPath);

			// Walk up the tree and refresh the parent node (not the root)
			SyncStatusNode syncNode = (selectedNode.RepresentedObject as SyncStatusNode).ParentNode;
			RefreshParentNodes (syncNode, DirectorySyncStatus (syncNode));
		}

		[Export ("validateMenuItem:")]
		public bool validateMenuItem (NSMenuItem menuItem)
		{
			// Show in Finder is enabled only for a clicked row whose node isn't an offline
			// directory. Every other action is disabled.
			if (menuItem.Action == new Selector ("ShowInFinder:")) {
				if (folderOutlineView.SelectedRowCount == 0) {
					return false;
				}

				// Uses the clicked row, the one right-clicked for a context menu, rather than the
				// selection. ClickedRow is -1 when there is no clicked row.
				var node = SyncStatusNodeForRow (folderOutlineView.ClickedRow);
				if (node == null) {
					return false;
				}

				// There's nothing to show in Finder for an offline directory
				return !node.IsOfflineDirectory;
			}

			return false;
		}

		private SyncStatusNode SyncStatusNodeForRow (nint row)
		{
			// -1 is the outline view's value for no row.
			if (row == -1) {
				return null;
			}

			var treeNode = folderOutlineView.ItemAtRow (row) as NSTreeNode;
			if (treeNode == null) {
				return null; 
			}

			var node = treeNode.RepresentedObject as SyncStatusNode;
			if (node == null) {
				return null; 
			}

			return node;
		}

		[Outlet]
		private NSOutlineView folderOutlineView { get; set; }

		[Outlet]
		private NSTreeController treeController { get; set; }

		[Action ("ShowInFinder:")]
		private void ShowInFinder (NSObject sender)
		{
			var node = SyncStatusNodeForRow (folderOutlineView.ClickedRow);
			if (node == null) {
				return;
			}

			// Builds a file URL on localhost from the node's full path, and Finder then reveals
			// that item.
			var fileUrls = new NSUrl[] {
				new NSUrl("file", "localhost", node.Pathname)
			};
			NSWorkspace.SharedWorkspace.ActivateFileViewer (fileUrls);
		}

		private void ReleaseDesignerOutlets ()
		{
			// Each outlet is disposed and set to null, so a later call finds nothing to release.
			if (folderOutlineView != null) {
				folderOutlineView.Dispose ();
				folderOutlineView = null;
			}

			if (treeController != null) {
				treeController.Dispose ();
				treeController = null;
			}
		}

		/// <summary>
		/// Rebuilds the content from the rule folders alone. ExpandItem with a null item and true
		/// expands the whole tree.
		/// </summary>
		private void InitContent ()
		{
			var contentNodes = new NSMutableArray<SyncStatusNode> ();
			foreach (var rule in Rules) {
				AddSyncStatusNodeForPathToContent (contentNodes, rule.LocalFolder, true);
			}
			treeController.Content = contentNodes;

			folderOutlineView.ExpandItem (null, true);
		}

		private void OnMonitorEngineRestarted (GenericTinyMessage<MonitorEngineRestartedMessage> msg)
		{
			try {
				InitContent ();
			} catch (Exception ex) {
				// Exceptions are reported here rather than passed back to the messenger hub.
				ex.ReportException ();
			}
		}

		private void OnLoggedOut (GenericTinyMessage<UserLoggedOutMessage> obj)
		{
			try {
				treeController.Content = new NSMutableArray<SyncStatusNode> ();
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}

		private void OnNewFilesFound (GenericTinyMessage<FilesFoundMessage> msg)
		{
			try {
				// A full scan rebuilds and swaps the whole content in one step. Other scan types
				// insert each file into the displayed tree.
				if (msg.Content.FilesFoundType == FilesFoundType.All) {
					var contentNodes = new NSMutableArray<SyncStatusNode> ();
					foreach (var rule in Rules) {
						// Rule folders are added first, so their nodes exist and are marked as
						// directories before any files are placed under them.
						AddSyncStatusNodeForPathToContent (contentNodes, rule.LocalFolder, true);
					}

					foreach (var fileName in msg.Content.FileNames) {
						AddSyncStatusNodeForPathToContent (contentNodes, fileName, false);
					}

					// It's probably much faster reload the entire tree content
					folderOutlineView.BeginUpdates ();
					treeController.Content = contentNodes;
					folderOutlineView.ExpandItem (null, true);
					folderOutlineView.EndUpdates ();
				} else {
					folderOutlineView.BeginUpdates ();
					foreach (var fileName in msg.Content.FileNames) {
						AddTreeNodeForPathToArrangedObjects (fileName, false);
					}
					// New nodes are appended at the end of their level, so rearranging applies the
					// current sort again.
					treeController.RearrangeObjects ();
					folderOutlineView.EndUpdates ();
				}
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}

		private void OnFileCreated (GenericTinyMessage<FileCreatedMessage> msg)
		{
			try {
				folderOutlineView.BeginUpdates ();
				AddTreeNodeForPathToArrangedObjects (msg.Content.FullPath, false);
				treeController.RearrangeObjects ();
				folderOutlineView.EndUpdates ();
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}

		private void OnFileChanged (GenericTinyMessage<FileChangedMessage> msg)
		{
			try {
				// Only nodes present in the displayed tree are refreshed. Other paths are ignored.
				var syncNode = GetStatusNodeInArrangedObjects (msg.Content.FullPath);
				if (syncNode == null) {
					return;
				}

				syncNode.RefreshFileProperties ();
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}

		private void OnFileRenamed (GenericTinyMessage<FileRenamedMessage> msg)
		{
			try {
				// The node is found by its old path and renamed in place, which keeps its children
				// and status.
				var syncNode = GetStatusNodeInArrangedObjects (msg.Content.OldFullPath);
				if (syncNode == null) {
					return;
				}

				syncNode.Name = Path.GetFileName (msg.Content.FullPath);
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}

		private void OnFileDeleted (GenericTinyMessage<FileDeletedMessage> msg)
		{
			try {
				folderOutlineView.BeginUpdates ();

				RemovePathFromArrangedObjects (msg.Content.FullPath);

				// The node may need to get readded if it's the root folder of an upload rule
				foreach (var rule in Rules) {
					// Adding an existing path finds every level and inserts nothing, so only a
					// deleted rule root comes back.
					AddTreeNodeForPathToArrangedObjects (rule.LocalFolder, true);
				}

				// Refresh the arranged objects to get the filtering back
				treeController.RearrangeObjects ();

				folderOutlineView.EndUpdates ();
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}

		private void OnFileUploadProgressMessage (GenericTinyMessage<FileUploadProgressMessage> msg)
		{
			// Looks the file up in the raw content. Unknown files are ignored.
			var syncNode = GetSyncStatusNodeForPathFromContent (msg.Content.FileName);
			if (syncNode == null) {
				return;
			}

			syncNode.ProgressPercentage = msg.Content.ProgressPercentage;
		}

		private void OnFileUploadStatusMessage (GenericTinyMessage<FileUploadStatusMessage> msg)
		{
			// An empty file name would match no node, so the message is dropped early.
			if (msg.Content.FileName.Length == 0) {
				return;
			}

			var syncNode = GetSyncStatusNodeForPathFromContent (msg.Content.FileName);
			if (syncNode == null) {
				return;
			}

			switch (msg.Content.UploadStatus) {
			case FolderMonitor.Engine.Models.Messages.UploadStatus.UploadBegin:
				// The node's new status is set first. The parent is then recomputed from all its
				// children, so an upload starting under a folder with no failures shows the folder
				// as Pending.
				syncNode.SyncStatus = SyncStatus.InProgress;
				RefreshParentNodes (syncNode.ParentNode, DirectorySyncStatus (syncNode.ParentNode));
				break;

			case FolderMonitor.Engine.Models.Messages.UploadStatus.UploadEnd:
				syncNode.SyncStatus = SyncStatus.Uploaded;
				RefreshParentNodes (syncNode.ParentNode, DirectorySyncStatus (syncNode.ParentNode));
				break;

			case FolderMonitor.Engine.Models.Messages.UploadStatus.Failure:
				syncNode.SyncStatus = SyncStatus.Failed;
				// The failure description is kept as the status image's tooltip.
				syncNode.StatusImageTooltip = (NSString)msg.Content.Description;
				RefreshParentNodes (syncNode.ParentNode, DirectorySyncStatus (syncNode.ParentNode));
				break;

			default:
				break;
			}
		}

		private void OnFolderStatusChangedMessage (GenericTinyMessage<FolderStatusChangedMessage> msg)
		{
			try {
				folderOutlineView.BeginUpdates ();
				RemovePathFromArrangedObjects (msg.Content.Folder);
				// Removing and then adding the folder again replaces it with a fresh directory
				// node.
				var node = (AddTreeNodeForPathToArrangedObjects (msg.Content.Folder, true).RepresentedObject as SyncStatusNode);
				// Starts at the new node's parent. Each ancestor becomes Disabled if it is an
				// offline directory, and Uploaded otherwise.
				while ((node = node.ParentNode) != null) {
					node.SyncStatus = node.IsOfflineDirectory ? SyncStatus.Disabled : SyncStatus.Uploaded;
				}
				treeController.RearrangeObjects ();
				folderOutlineView.EndUpdates ();
			} catch (Exception ex) {
				ex.ReportException ();
			}
		}
	}
}
