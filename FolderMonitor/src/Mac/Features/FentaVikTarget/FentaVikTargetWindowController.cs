/*
 * Shows a modal folder picker. The outline view takes its rows from the shared FoldersDataSource
 * and its behaviour from a FoldersDelegate. Each selection change either records the picked folder
 * in LAFolderInfo and enables OK, or clears both. OK and Cancel end the modal session with
 * different responses, so the code that runs the window can tell whether LAFolderInfo holds a real
 * choice.
 */
using System;
using AppKit;
using Foundation;

using FolderMonitor.Engine.Models;
using FolderMonitor.Mac.Infrastructure;

namespace FolderMonitor.Mac.Features.FentaVikTarget
{
	[Register ("FentaVikTargetWindowController")]
	public class FentaVikTargetWindowController : NSWindowController
	{
        private FoldersDataSource dataSource;

		public FentaVikTargetWindowController (FoldersDataSource dataSource) : base ("FentaVikTargetWindow")
		{
            this.dataSource = dataSource;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			OkButton.Enabled = false;

            // Adds the root row and starts fetching notebooks, handing over the outline view that
            // is reloaded and expanded once the notebooks arrive.
            dataSource.Initialize(FoldersTree);

            FoldersTree.DataSource = dataSource;
            var foldersDelegate = new FoldersDelegate(dataSource);
            foldersDelegate.OnSelectionChanged = () =>
                {
                    // When no row is selected, or the selected row's item isn't a FolderNode, the
                    // recorded choice is cleared and OK is disabled.
                    if (!(FoldersTree.ItemAtRow(FoldersTree.SelectedRow) is FolderNode node))
                    {
                        LAFolderInfo = null;
                        OkButton.Enabled = false;
                    }
                    else
                    {
                        // The notebook Id and the path are both found by walking up the node's
                        // Parent chain.
                        LAFolderInfo = new LAFolderInfo { FolderId = node.Id, NotebookId = node.NotebookId, Path = node.FullPath };
                        OkButton.Enabled = true;
                    }
                };
            FoldersTree.Delegate = foldersDelegate;
		}

        public LAFolderInfo LAFolderInfo { get; set; }

		//strongly typed window accessor
		public new FentaVikTargetWindow Window {
			get {
				return (FentaVikTargetWindow)base.Window;
			}
		}

        #region OUTLETS
        [Outlet]
        private NSOutlineView FoldersTree { get; set; }

        [Outlet]
		private NSButton OkButton { get; set; }
        #endregion

        #region ACTIONS
        [Action ("CancelClicked:")]
		void CancelClicked (NSObject sender)
		{
			// AbortModal here and StopModal in OkClicked decide the response that RunModal returns
			// to the caller.
			NSApplication.SharedApplication.AbortModal ();
            Close ();
		}

		[Action ("OkClicked:")]
		void OkClicked (NSObject sender)
		{
			NSApplication.SharedApplication.StopModal ();
            Close ();
		}
        #endregion

        void ReleaseDesignerOutlets ()
		{
            if (FoldersTree != null)
            {
                FoldersTree.Dispose ();
                FoldersTree = null;
            }

            if (OkButton != null) {
				OkButton.Dispose ();
				OkButton = null;
			}
		}
	}
}
