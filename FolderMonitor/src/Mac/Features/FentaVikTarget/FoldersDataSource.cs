/*
 * Feeds the folder picker's outline view from the root FolderNode that Initialize puts in Folders.
 * Initialize starts fetching notebooks without waiting for them. When they arrive they are
 * attached under the root, and the root row is reloaded and expanded. The overrides answer the
 * view's questions about counts, children and expandability, where a null item means the top
 * level. LoadChildren lets the delegate fill a node on demand.
 */
using System;
using System.Collections.Generic;
using AppKit;
using FolderMonitor.Engine.Infrastructure.WebService;
using System.Linq;
using System.Threading.Tasks;
using FolderMonitor.Mac.Infrastructure;

namespace FolderMonitor.Mac.Features.FentaVikTarget
{
    public class FoldersDataSource : NSOutlineViewDataSource
    {
        private readonly IWebServiceClient webServiceClient;

        public List<FolderNode> Folders = new List<FolderNode>();

        public FoldersDataSource(IWebServiceClient webServiceClient)
        {
            this.webServiceClient = webServiceClient;
        }

        protected async Task InitializeNotebooks(NSOutlineView outlineView, FolderNode root)
        {
            try
            {
                var notebooks = await webServiceClient.GetNotebooks();
                foreach (var notebook in notebooks)
                {
                    // Every notebook node brings its own placeholder child, so each one appears
                    // expandable.
                    root.AddNode(new FolderNode(notebook));
                }

                // Reloading with children shows the new notebook rows, and expanding the root
                // displays them at once.
                outlineView.ReloadItem(root, true);
                outlineView.ExpandItem(root);
            }
            catch (System.Exception exception)
            {
                ExceptionDlg.ReportException(exception);
            }
        }

        public void Initialize(NSOutlineView outlineView)
        {
            try
            {
                var root = FolderNode.CreateRoot();
                Folders.Add(root);
                // The call is not awaited, so it returns at its first await. Later failures are
                // reported inside InitializeNotebooks rather than by the catch here.
                InitializeNotebooks(outlineView, root);
            }
            catch (System.Exception exception)
            {
                ExceptionDlg.ReportException(exception);
            }
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, Foundation.NSObject item)
        {
            if (item == null)
                return Folders.Count;

            var node = (FolderNode)item;
            return node.Nodes.Count;
        }

        public override Foundation.NSObject GetChild(NSOutlineView outlineView, nint childIndex, Foundation.NSObject item)
        {
            if (item == null)
                return Folders[(int)childIndex];

            var node = (FolderNode)item;
            return node.Nodes[(int)childIndex];
        }

        public override bool ItemExpandable(NSOutlineView outlineView, Foundation.NSObject item)
        {
            if (item == null)
                return Folders[0].Nodes.Any();

            var node = (FolderNode)item;
            return node.Nodes.Any();
        }

        public async Task LoadChildren(FolderNode node)
        {
            await node.LoadChildren(webServiceClient);
        }
    }
}
