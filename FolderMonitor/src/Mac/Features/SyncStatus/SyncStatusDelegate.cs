/*
 * Chooses the cell view template that the outline view shows for each row and column. Each item is
 * a tree node wrapping a SyncStatusNode: the name column uses a template with or without a status
 * icon, and the date and size columns get their own templates. Unexpected items, unknown columns
 * and any exception all yield null.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace FolderMonitor.Mac.Features.SyncStatus
{
	public class SyncStatusDelegate : NSOutlineViewDelegate
	{
		public SyncStatusDelegate()
		{
		}

		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			// error check
			try
			{
				NSTreeNode node = item as NSTreeNode;
				if (node == null)
				{
					return null;
				} // if

				SyncStatusNode syncStatusNode = node.RepresentedObject as SyncStatusNode;
				if (syncStatusNode == null)
				{
					return null;
				} // if

				switch (tableColumn.Identifier)
				{
					case "NameColumn":
						// A None status, such as an online root parent directory, gets the cell
						// without a status icon.
						if (syncStatusNode.SyncStatus != SyncStatus.None)
						{
							return outlineView.MakeView("MonitoredCell", this); // Status icon visible
						}
						else
						{
							return outlineView.MakeView("UnmonitoredCell", this); // No status icon
						} // Outer if else
					case "DateColumn":
						return outlineView.MakeView("DateCell", this);
					case "SizeColumn":
						return outlineView.MakeView("SizeCell", this);
					default:
						return null;
				} // switch
			}
			catch (Exception)
			{
				return null;
			} // try catch
		} // method GetView
	} // class SyncStatusDelegate
} // namespace
