using FolderMonitor.Infrastructure.UI;
using System;
using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.FentaVikTarget
{
	/// <summary>
	/// Chooses the notebook or folder a rule uploads to. Folders are loaded as their parent is
	/// expanded.
	/// </summary>
	public partial class View : Form
	{
		private readonly ViewModel _model;

		public View()
		{
			InitializeComponent();

			// The keys are the ones FentaVikFolderNode sets as its ImageKey.
			FolderImages.Images.Add("book.png", Resources.book);
			FolderImages.Images.Add("folder.png", Resources.folder);
		}

		public View(ViewModel model) : this()
		{
			_model = model;
		}

		/// <summary>
		/// The form opens at once; the notebooks appear when the service answers.
		/// </summary>
		private async void View_Load(object sender, EventArgs e)
		{
			try
			{
				var notebooks = await _model.GetNotebooks();
				Folders.Nodes.AddRange(notebooks.Select(n => new FentaVikFolderNode(n)).ToArray<TreeNode>());
			}
			catch (Exception exc)
			{
				exc.ReportException();
			}
		}

		/// <summary>
		/// The node opens on its placeholder child; once the folders have replaced it the node is
		/// expanded again, because replacing the children can leave it collapsed.
		/// </summary>
		private async void Folders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			var node = (FentaVikFolderNode)e.Node;
			var placeholder = node.FirstNode;
			await _model.LoadChildren(node);
			if (node.FirstNode != placeholder)
			{
				node.Expand();
			}
		}

		private void Folders_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// The placeholder child is a plain TreeNode and cannot be chosen.
			_model.Select(e.Node as FentaVikFolderNode);
			Ok.Enabled = _model.LAFolderInfo != null;
		}
	}
}
