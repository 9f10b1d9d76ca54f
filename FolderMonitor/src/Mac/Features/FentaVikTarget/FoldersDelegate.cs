/*
 * Drives the folder picker's outline view. It builds each row's cell from the node's image and
 * text, allows selecting folders only, and forwards selection changes through OnSelectionChanged.
 * Expanding an unloaded node starts its load and lets the expansion go ahead. Once the load
 * finishes, the node is reloaded so its real children replace the placeholder.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using FolderMonitor.Mac.Infrastructure;

namespace FolderMonitor.Mac.Features.FentaVikTarget
{
    public class FoldersDelegate : NSOutlineViewDelegate
    {
        private const string CellIdentifier = "FolderCell";

        private FoldersDataSource DataSource;

		public Action OnSelectionChanged { get; set; } = () => { };

		public FoldersDelegate (FoldersDataSource datasource)
		{
			DataSource = datasource;
		}

		protected async Task LoadChildNodesAsync (NSOutlineView outlineView, FolderNode node)
		{
			try
			{
				await DataSource.LoadChildren (node);
				outlineView.ReloadItem (node, true);
			} 
			catch (Exception exception)
			{
                ExceptionDlg.ReportException(exception);
			}
		}

		public override bool ShouldExpandItem (NSOutlineView outlineView, Foundation.NSObject item)
		{
			var node = item as FolderNode;
			if (node == null)
				return false;
			
			// A loaded node expands only if the fetch found folders; an unloaded node still holds
			// its placeholder child.
			if (node.ChildrenAreLoaded ())
			{
				return node.Nodes.Count > 0;
			}

			LoadChildNodesAsync (outlineView, node);
			return true;
		}

		public override NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, Foundation.NSObject item)
		{
			// Reuses a cell with the identifier "Folder" when the view has one; otherwise it
			// builds a 16-point icon with a label that widens with the column.
			var cell = (NSTableCellView)outlineView.MakeView ("Folder", this);
			if (cell == null) {
				cell = new NSTableCellView ();
				cell.ImageView = new NSImageView (new CGRect (0, 0, 16, 16));
				cell.AddSubview (cell.ImageView);

				cell.TextField = new NSTextField (new CGRect (20, 0, 400, 16));
				cell.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
				cell.AddSubview (cell.TextField);
				cell.Identifier = "Folder";
				cell.TextField.BackgroundColor = NSColor.Clear;
				cell.TextField.Bordered = false;
				cell.TextField.Selectable = false;
				cell.TextField.Editable = false;
			}

			var node = item as FolderNode;
			cell.ImageView.Image = NSImage.ImageNamed (node.ImageKey);
			cell.TextField.StringValue = node.Text;

			return cell;
		}

		public override bool ShouldSelectItem (NSOutlineView outlineView, Foundation.NSObject item)
		{
		    var node = (FolderNode)item;
		    // Notebooks and the parentless root can't be selected, so a selection is never the
		    // root or a notebook.
		    if (!node.IsNotebook && node.Parent != null)
				return true;
			return false;
		}

		public override void SelectionDidChange (Foundation.NSNotification notification)
		{
			this.OnSelectionChanged ();
		}
    }
}
