using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    /// <summary>
    /// Decides, from a rule's subfolder handling, what its watcher watches and on which notebook
    /// page a new file is added.
    /// </summary>
    public class FolderStrategy
    {
        /// <summary>
        /// The parent id of a notebook's top level.
        /// </summary>
        private const string TopLevelId = "0";

        private readonly UploadRule _rule;

        private FolderStrategy(UploadRule rule)
        {
            _rule = rule;
        }

        public static FolderStrategy Create(UploadRule rule)
        {
            return new FolderStrategy(rule);
        }

        /// <summary>
        /// Combine and Map take files from subfolders too; Exclude only from the folder itself.
        /// </summary>
        public bool ShouldWatcherIncludeSubdirectories => _rule.SubfolderHandling != SubfolderHandling.Exclude;

        /// <summary>
        /// Finds, or creates, the folder and the first page that is not full for the file: a page
        /// named by today's date or by the rule, then the same name with " (2)", " (3)", ...
        /// With Map the file's subfolders below the rule's folder are mirrored as notebook folders.
        /// </summary>
        public async Task<PageInfo> FindPageInfo(string fileName, IWebServiceClient client)
        {
            var destination = _rule.DestinationLAFolder;
            var notebookId = destination.NotebookId;
            var parentId = destination.FolderId == notebookId ? TopLevelId : destination.FolderId;

            if (_rule.SubfolderHandling == SubfolderHandling.Map)
            {
                var localFolder = _rule.LocalFolder.TrimEnd(Path.DirectorySeparatorChar);
                var subfolders = Path.GetDirectoryName(fileName).Substring(localFolder.Length)
                    .Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var subfolder in subfolders)
                {
                    parentId = await FindOrCreateNode(client, NodeType.Folder, notebookId, parentId, subfolder);
                }
            }

            var pageName = _rule.UseDailyPages ? DateTime.Now.ToString("yyyy-MM-dd") : _rule.Description;
            for (var number = 1; ; number++)
            {
                var name = number == 1 ? pageName : $"{pageName} ({number})";
                var pageId = await FindOrCreateNode(client, NodeType.Page, notebookId, parentId, name);
                if ((await client.GetPageEntries(notebookId, pageId)).Count < _rule.PageMaxEntries)
                {
                    return new PageInfo(pageId, Path.GetFileName(fileName));
                }
            }
        }

        private static async Task<string> FindOrCreateNode(IWebServiceClient client, NodeType type, string notebookId, string parentId, string name)
        {
            var node = (await client.GetNodes(notebookId, parentId, type)).FirstOrDefault(n => n.Name == name);
            return node != null ? node.Id : await client.CreateNode(type, notebookId, parentId, name);
        }
    }
}
