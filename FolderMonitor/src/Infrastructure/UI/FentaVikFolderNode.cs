/*
 * Tree node for a notebook or folder from the web service, filled lazily. Each new node gets one
 * placeholder child so the tree shows an expand marker, and LoadChildren swaps it for the real
 * folder children on its first successful call.
 */
using FolderMonitor.Engine.Infrastructure.WebService;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FolderMonitor.Infrastructure.UI
{
    class FentaVikFolderNode : TreeNode
    {
        private bool _isContentLoaded;

        public bool IsNotebook { get; private set; }
        public string Id { get; set; }
        public string NotebookId
        {
            get
            {
                // Walks up from this node to the nearest notebook; yields null if none is found or
                // a parent is not a FentaVikFolderNode.
                var laNode = this;
                while (laNode != null && !laNode.IsNotebook)
                {
                    laNode = laNode.Parent as FentaVikFolderNode;
                }
                return laNode?.Id;
            }
        }

        public FentaVikFolderNode(LANotebook notebook) : base()
        {
            IsNotebook = true;
            ImageKey = "book.png";
            SelectedImageKey = "book.png";
            Id = notebook.Id;
            Text = notebook.Name;

            AddDummyNode();
        }

        public FentaVikFolderNode(LANode folder) : base()
        {
            IsNotebook = false;
            ImageKey = "folder.png";
            SelectedImageKey = "folder.png";
            Id = folder.Id;
            Text = folder.Name;

            AddDummyNode();
        }

        public async Task LoadChildren(IWebServiceClient webServiceClient)
        {
            if (_isContentLoaded)
            {
                return;
            }
            try
            {
                // A notebook asks for its top-level folders with parent id "0"; a folder passes
                // its own Id.
                var nodes = await webServiceClient.GetNodes(NotebookId, IsNotebook ? "0" : Id, NodeType.Folder);
                if (nodes != null)
                {
                    Nodes.Clear();
                    Nodes.AddRange(nodes.Select(f => new FentaVikFolderNode(f)).ToArray<TreeNode>());
                }
                // A null result keeps the placeholder but still marks the node loaded, while an
                // exception leaves the flag false so a later call retries.
                _isContentLoaded = true;
            }
            catch (Exception exc)
            {
                ExceptionHelpers.ReportException(exc);
            }
        }

        private void AddDummyNode()
        {
            var child = new TreeNode("")
            {
                Tag = "Dummy"
            };
            this.Nodes.Add(child);
        }
    }
}
