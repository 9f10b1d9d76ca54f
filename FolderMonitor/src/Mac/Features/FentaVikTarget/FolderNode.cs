/*
 * Models one row of the folder picker tree: the root, a notebook or a folder, each linked to its
 * Parent and holding its child Nodes. Notebooks and folders start with a placeholder child so the
 * tree shows them as expandable. The first time LoadChildren runs, it replaces that placeholder
 * with the folders fetched from the web service. NotebookId and FullPath are worked out by walking
 * up the Parent chain.
 */
using System.Collections.Generic;
using Foundation;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Mac.Infrastructure;
using System.Threading.Tasks;

namespace FolderMonitor.Mac.Features.FentaVikTarget
{
    public class FolderNode : NSObject
	{
		public bool IsNotebook { get; private set; }

		public string Id { get; set; }

		public List<FolderNode> Nodes { get; private set; } = new List<FolderNode>();

		public FolderNode Parent { get; private set; }

		public string ImageKey  { get; private set; }

		public string SelectedImageKey { get; private set; }

		public string Text { get; private set; }

		public string NotebookId
		{
			get
			{
				var node = this;
				// Climbs until it finds a notebook. The root is not a notebook and has no parent,
				// so it gives null.
				while (node != null && !node.IsNotebook)
				{
					node = node.Parent;
				}
				return node?.Id;
			}
		}

		bool _isContentLoaded = false;

		private FolderNode ()
		{

		}

		public FolderNode (string name)
		{
			Text = name;
		}

		public static FolderNode CreateRoot ()
		{
			return new FolderNode {
				IsNotebook = false,
				ImageKey = "user.png",
				SelectedImageKey = "user.png",
				Id = "",
				Text = "FentaVik",
				_isContentLoaded = true
			};
		}

		public FolderNode (LANotebook notebook)
		{
			IsNotebook = true;
			ImageKey = "book.png";
			SelectedImageKey = "book.png";
			Id = notebook.Id;
			Text = notebook.Name;
			// add a dummy node
			AddDummyNode ();
		}

		public FolderNode (LANode folder)
		{
			IsNotebook = false;
			ImageKey = "folder.png";
			SelectedImageKey = "folder.png";
			Id = folder.Id;
			Text = folder.Name;
			// add a dummy node
			AddDummyNode ();
		}

		public bool ChildrenAreLoaded ()
		{
			return _isContentLoaded;
		}

		public async Task LoadChildren (IWebServiceClient webServiceClient)
		{
			if (_isContentLoaded)
				return;

			// Set before the request and even after a failure, so a second expand during the load
			// does not load again and a failed load is not retried; the node then stays empty.
			_isContentLoaded = true;

			try
			{
				// Drops the placeholder child before the fetched folders are added.
				this.Nodes.Clear ();
				// A notebook asks for its top-level folders with the parent value "0"; a folder
				// passes its own Id.
				var nodes = await webServiceClient.GetNodes (this.NotebookId, IsNotebook ? "0" : this.Id, NodeType.Folder);
				if (nodes != null)
				{
					foreach (var node in nodes)
					{
						AddNode (new FolderNode (node));
					}
				}
			}
			catch (System.Exception exception)
			{
                ExceptionDlg.ReportException(exception);
			}
		}

		public void AddNode (FolderNode node)
		{
			node.Parent = this;
			Nodes.Add (node);
		}

		private void AddDummyNode ()
		{
			// The placeholder keeps Nodes non-empty, so the data source reports the node as
			// expandable before anything is loaded.
			AddNode (new FolderNode ("Dummy"));
		}

		public string FullPath
		{
			get
			{
				// The root adds no text, so notebook A gets "\A" and folder B inside it gets
				// "\A\B".
				var parentPath = this.Parent == null ? "" : this.Parent.FullPath + @"\";
				var myself = this.Parent == null ? "" : this.Text;
				return parentPath + myself;
			}
		}
	}
}
