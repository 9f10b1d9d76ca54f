/*
 * Contract for talking to the web service. It covers login by password, checking a user id and
 * fetching OAuth credentials, plus reading server info, notebooks, nodes and page entries. It can
 * also create folder or page nodes and send a matched file for upload. Most calls return Tasks.
 * CancelAll and CancelReason expose cancellation, and MaxFileSize exposes a size limit.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FolderMonitor.Engine.Infrastructure.Authentication;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Monitoring;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public interface IWebServiceClient
    {
        /// <summary>
        /// Login again to obtain a new token
        /// </summary>
        Task<bool> Reconnect();

        /// <summary>
        /// Refreshes the cached server information
        /// </summary>
        Task<bool> RefreshCachedServerInfo();
        void CancelAll();
        CancelReason CancelReason { get; }
        long MaxFileSize { get; }
        Task<UserInfo> CheckUserId(string serviceUrl, AuthenticationMethods authenticationMethod, string userId);
        OAuthResponse GetOAuthCredentials(string serviceUrl);
        Task<UserInfo> Login(string serviceUrl, string userName, string password);
        Task<List<LAServerInfo>> GetServerInfoList();
        Task<UploadResult> SendFile(UploadFileInfo uploadInfo);
        Task<List<LANotebook>> GetNotebooks();
        Task<List<LANode>> GetNodes(string notebookId, string parentId, NodeType type);
        Task<string> CreateNode(NodeType type, string notebookId, string parentFolderId, string name);
        Task<List<string>> GetPageEntries(string notebookId, string pageId);
    }
}
