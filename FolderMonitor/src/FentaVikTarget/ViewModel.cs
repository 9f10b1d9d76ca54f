using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Infrastructure.UI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FolderMonitor.FentaVikTarget
{
	/// <summary>
	/// Loads the notebook tree for the destination chooser. After OK the chosen folder is in
	/// LAFolderInfo.
	/// </summary>
	public class ViewModel
	{
		private readonly IWebServiceClient _webServiceClient;

		public ViewModel(IWebServiceClient webServiceClient)
		{
			_webServiceClient = webServiceClient;
		}

		/// <summary>
		/// Null while nothing (or the placeholder child of an unloaded node) is selected.
		/// </summary>
		public LAFolderInfo LAFolderInfo { get; private set; }

		public Task<List<LANotebook>> GetNotebooks()
		{
			return _webServiceClient.GetNotebooks();
		}

		internal Task LoadChildren(FentaVikFolderNode node)
		{
			return node.LoadChildren(_webServiceClient);
		}

		/// <summary>
		/// The notebooks are the tree's roots, so FullPath gives the names from the notebook down,
		/// joined by the tree's path separator.
		/// </summary>
		internal void Select(FentaVikFolderNode node)
		{
			LAFolderInfo = node == null ? null : new LAFolderInfo { FolderId = node.Id, NotebookId = node.NotebookId, Path = node.FullPath };
		}
	}
}
