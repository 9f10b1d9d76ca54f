/*
 * Signs and sends calls to a notebook web service and turns its XML replies into user, notebook,
 * tree-node and upload results. Every call's address is built by ConstructAddress, which appends
 * an HMAC-SHA512 signature with an expiry based on server time. Server time is estimated from the
 * local clock plus the offset that Connect or RefreshCachedServerInfo stores. For that reason one
 * of them should run before signed calls. MakeServiceCall wraps every request with a bounded retry
 * loop. A single shared HttpClient with a progress handler publishes upload progress, and it lets
 * CancelAll or CancelFileUpload stop requests in flight.
 */
using FolderMonitor.Engine.Infrastructure.Authentication;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Engine.UI;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    /// <summary>
    /// Implements IWebServiceClient. A single instance keeps the clock offset, the current upload
    /// file name, the request start time and the cancel reason as shared mutable state. Overlapping
    /// calls on one instance overwrite each other's values.
    /// </summary>
    public class WebServiceClient : IWebServiceClient
    {
        /// <summary>
        /// Shared by every request. Because of that, CancelPendingRequests on it stops all pending
        /// GETs and POSTs together, not only one upload.
        /// </summary>
        protected HttpClient HttpClient;
        private readonly IConfigurationManager _configurationManager;
        private readonly IPlatformServices _platformServices;
        /// <summary>
        /// Login path and redirect data for the browser-based OAuth flow. The scheme is handed to
        /// the web view, and the full redirect URI is both sent as a parameter and included in the
        /// signed message.
        /// </summary>
        private const string API_USER_LOGIN = "api_user_login";
        private const string REDIRECT_URI_PARAMETER = "redirect_uri";
        private const string REDIRECT_SCHEME_VALUE = "com.fentavik";
        private const string REDIRECT_URI_VALUE = "com.fentavik://foldermonitor";

        /// <summary>
        /// Each API object path ends in "/" so ConstructAddress can append the method name directly
        /// after it.
        /// </summary>
        private const string API_OBJECT_ENTRIES = "api/entries/";
        private const string API_METHOD_ADD_ATTACHMENT = "add_attachment";
        private const string API_METHOD_UPDATE_ATTACHMENT = "update_attachment";

        private const string API_OBJECT_USERS = "api/users/";
        private const string API_METHOD_USER_ACCESS_INFO = "user_access_info";
        private const string API_METHOD_USER_INFO_VIA_ID = "user_info_via_id";
        private const string API_METHOD_USER_MAX_FILE_SIZE = "max_file_size";

        private const string API_OBJECT_TREE_TOOLS = "api/tree_tools/";
        private const string API_METHOD_GET_TREE_LEVEL = "get_tree_level";
        private const string API_METHOD_INSERT_NODE = "insert_node";
        private const string API_METHOD_GET_ENTRIES_FOR_PAGE = "get_entries_for_page";

        private const string API_OBJECT_UTILITIES = "api/utilities/";
        private const string API_METHOD_EPOCH_TIME = "epoch_time";
        private const string API_METHOD_BASE_URLS = "api_base_urls";

        /// <summary>
        /// Query names added by ConstructAddress to every signed request: the access key id, the
        /// expiry in epoch milliseconds and the URI-escaped signature.
        /// </summary>
        private const string AUTH_AKID_PARAMETER = "akid";
        private const string AUTH_EXPIRES_PARAMETER = "expires";
        private const string AUTH_SIG_PARAMETER = "sig";

        private const string USER_ACCESS_INFO_LOGIN_PARAMETER = "login_or_email";
        private const string USER_PW_PARAMETER = "password";
        private const string USER_ID_PARAMETER = "uid";

        private const string FILENAME_PARAMETER = "filename";

        private const string STUDENT_NOTEBOOKS_PARAMETER = "student_notebooks";
        private const string HIDDEN_NOTEBOOKS_PARAMETER = "hidden_notebooks";

        private const string NOTEBOOK_ID_PARAMETER = "nbid";
        private const string PARENT_ID_PARAMETER = "parent_tree_id";
        private const string PAGE_ID_PARAMETER = "pid";
        private const string ENTRY_ID_PARAMETER = "eid";
        private const string DISPLAY_TEXT_PARAMETER = "display_text";
        private const string IS_FOLDER_PARAMETER = "is_folder";
        private const string PAGE_TREE_ID_PARAMETER = "page_tree_id";

        /// <summary>
        /// Local epoch milliseconds minus server epoch milliseconds. It is zero until Connect or
        /// RefreshCachedServerInfo runs, and is subtracted from the local clock to estimate server
        /// time when building expiries.
        /// </summary>
        private long _localEpochDifference;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Static, so every instance shares the limit. It is set once at type load and reassigned
        /// by RefreshCachedServerInfo.
        /// </summary>
        private static long _maxFileSize = GetMaxFileSize();
        /// <summary>
        /// Stamped at the start of each request attempt so IsSleepException can tell whether the
        /// machine slept during that attempt.
        /// </summary>
        private DateTime _requestStartTime;
        /// <summary>
        /// Name of the file in the most recent POST, read by the upload progress handler. Only the
        /// latest upload's name is kept.
        /// </summary>
        private string _currentFilename;

        public static string FileTooLargeErrorMessage
        {
            get
            {
                // Converts the byte limit to whole megabytes for the message. With the
                // 262,144,000-byte limit, 262144000 / 1048576.0 = 250.0, which rounds to 250.
                return string.Format(Resource.RequestEntityTooLarge, (int)Math.Round(_maxFileSize / 1048576.0));
            }
        }

        /// <summary>
        /// Set to None at the start of every request and changed by CancelAll or CancelFileUpload.
        /// SendFile reads it to decide whether a TaskCanceledException means a single skipped
        /// upload or should propagate.
        /// </summary>
        public CancelReason CancelReason { get; private set; }

        public long MaxFileSize //in bytes
        {
            get
            {
                return _maxFileSize;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the container must already be
        /// able to resolve the messenger hub when an instance is created.
        /// </summary>
        protected ITinyMessengerHub _messengerHub = Root.Container.Resolve<ITinyMessengerHub>();

        public WebServiceClient(IConfigurationManager configurationManager, IPlatformServices platformServices)
        {
            _platformServices = platformServices;
            _configurationManager = configurationManager;

            // Reports bytes sent for request bodies, which here are only the file POSTs.
            var httpProgressMessageHandler = new ProgressMessageHandler();

            // Runs on every send-progress event. If the file being uploaded has been deleted
            // mid-send, it cancels pending requests with reason CancelOne and still publishes the
            // progress message. Any exception here is only logged, so a failure cannot break the
            // upload.
            httpProgressMessageHandler.HttpSendProgress += (sender, e) =>
            {
                try
                {
                    if (!File.Exists(_currentFilename))
                    {
                        CancelFileUpload(_currentFilename);
                    }
                    _messengerHub.Publish(new FileUploadProgressMessage(_currentFilename, e).ToMessage(this));
                }
                catch (Exception exception)
                {
                    WebServiceClient.Logger.Error(exception.Message);
                }
            };

            HttpClient = HttpClientFactory.Create(httpProgressMessageHandler);

            HttpClient.DefaultRequestHeaders.Add("User-Agent", _platformServices.USER_AGENT);
            // No overall client timeout, so uploads of any length are not cut off. GET requests
            // get their own 100-second limit in _MakeServiceCall instead.
            HttpClient.Timeout = Timeout.InfiniteTimeSpan;

            // ServicePointManager is process-wide, so this forces TLS 1.2 for every connection the
            // process makes, not only this client's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Reads the local clock first and then awaits the server time, so network latency makes
        /// the stored offset slightly positive. Example: local 1,000,500 and server 1,000,000 gives
        /// an offset of 500.
        /// </summary>
        protected async Task Connect(string serviceUrl)
        {
            long lt_epoch_time = GetLocalEpochTime();
            // This call is built without a full signature, because the offset it will produce is
            // not known yet.
            long st_epoch_time = await GetServerEpochTime(serviceUrl);

            _localEpochDifference = lt_epoch_time - st_epoch_time;
        }

        /// <summary>
        /// Returns true without interaction when the service recognises the user id. Otherwise it
        /// shows the login dialog in error mode, blocks until it closes, and returns whether the
        /// user confirmed it with OK.
        /// </summary>
        protected async Task<bool> ValidateUserId(string serviceUrl, AuthenticationMethods authenticationMethod, string userId)
        {
            if (await CheckUserId(serviceUrl, authenticationMethod, userId) != null)
            {
                return true;
            }
            else
            {
                ILoginDialog LAInstanceForm = Root.Container.Resolve<ILoginDialog>();
                LAInstanceForm.ShowErrorMessage();
                if (LAInstanceForm.ShowDialog(serviceUrl, authenticationMethod) == Engine.UI.DialogResult.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Needs the stored configuration to hold the service URL, authentication method and user
        /// id. The clock offset is refreshed before validation so the validating call's signature
        /// uses current server time.
        /// </summary>
        public async Task<bool> Reconnect()
        {
            await Connect(_configurationManager.Configuration.WebserviceUrl);
            return await ValidateUserId(_configurationManager.Configuration.WebserviceUrl, _configurationManager.Configuration.AuthenticationMethod, _configurationManager.Configuration.UserId);
        }

        /// <summary>
        /// We need to not just refresh the max upload size, but also the server/local epoch differences.
        /// It is possible that the user's local clock changes since last login and in order to maintain communication
        /// with the server, we need to correct this difference.
        /// </summary>
        public async Task<bool> RefreshCachedServerInfo()
        {
            // Same offset calculation as Connect, repeated inline.
            long lt_epoch_time = GetLocalEpochTime();
            long st_epoch_time = await GetServerEpochTime(_configurationManager.Configuration.WebserviceUrl);
            _localEpochDifference = lt_epoch_time - st_epoch_time;
            // GetMaxFileSize returns a constant, so this reassigns the same 250 MB limit to the
            // shared static.
            _maxFileSize = GetMaxFileSize();

            return await ValidateUserId(_configurationManager.Configuration.WebserviceUrl, _configurationManager.Configuration.AuthenticationMethod, _configurationManager.Configuration.UserId);
        }

        /// <summary>
        /// Sets the reason before cancelling so that SendFile's CancelOne filter does not match.
        /// The resulting TaskCanceledException then propagates to the caller.
        /// </summary>
        public void CancelAll()
        {
            CancelReason = CancelReason.CancelAll;
            HttpClient.CancelPendingRequests();
        }

        /// <summary>
        /// Cancels every pending request on the shared HttpClient; the path argument does not
        /// narrow it. SendFile turns the resulting cancellation into a null result.
        /// </summary>
        public void CancelFileUpload(string pathname)
        {
            CancelReason = CancelReason.CancelOne;            
            HttpClient.CancelPendingRequests();
        }

        /// <summary>
        /// Builds the signed login URL opened in the OAuth web view. The query holds the access key
        /// id, expiry, redirect URI and signature, in that order.
        /// </summary>
        private string ConstructAuthenticationAddress(string serviceUrl)
        {
            StringBuilder address = new StringBuilder(serviceUrl);
            if (!serviceUrl.EndsWith("/"))
            {
                address.Append("/");
            }
            address.Append(API_USER_LOGIN);
            // Logged before the query is appended, so the signature and expiry never reach the
            // log.
            Logger.Debug("Invoking API method: {0}", address.ToString());
            address.Append("?");

            List<ServiceParameter> parameters = new List<ServiceParameter>
            {
                new ServiceParameter(AUTH_AKID_PARAMETER, _platformServices.SERVICE_ACCESS_KEY)
            };

            // Expiry is estimated server time plus 120,000 ms, which is two minutes. Example:
            // offset 500 and local clock 1,002,500 give 1,002,000 + 120,000 = 1,122,000.
            long expiryEpochTime = GetLocalEpochTime() - _localEpochDifference + 120000;
            parameters.Add(new ServiceParameter(AUTH_EXPIRES_PARAMETER, expiryEpochTime.ToString()));
            parameters.Add(new ServiceParameter(REDIRECT_URI_PARAMETER, REDIRECT_URI_VALUE));

            // compute the signature and encode it within the parameter list.
            string signature = ComputeSignature(
                _platformServices.SERVICE_ACCESS_KEY +
                REDIRECT_URI_VALUE +
                expiryEpochTime.ToString()
                );
            parameters.Add(new ServiceParameter(AUTH_SIG_PARAMETER, signature));

            string[] paramStrings = parameters.Select(param => param.ToString()).ToArray();
            address.Append(string.Join("&", paramStrings));

            return address.ToString();
        }

        /// <summary>
        /// Runs the web view flow and returns null when the view reports failure. Otherwise it
        /// returns the redirect parameters, after turning the form-encoded '+' characters in any
        /// error text back into spaces.
        /// </summary>
        public OAuthResponse GetOAuthCredentials(string serviceUrl)
        {
            string constructedUrl = ConstructAuthenticationAddress(serviceUrl);
            OAuthOptions options = new OAuthOptions();
            options.authenticationURL = constructedUrl;
            options.redirectScheme = REDIRECT_SCHEME_VALUE;
            AuthenticationWebView authentication = new AuthenticationWebView();
            OAuthResponse response = new OAuthResponse();
            bool succeeded = authentication.Authenticate(options, response);
            if (!succeeded)
            {
                return null;
            }
            string error = response.redirectParams["error"];
            if (error != null)
            {
                response.redirectParams["error"] = error.Replace('+', ' ');
            }
            return response;
        }

        /// <summary>
        /// Connects first, so the clock offset exists before the address is signed. It then asks
        /// for access info with the login name and password as query parameters.
        /// </summary>
        public async Task<UserInfo> Login(string serviceUrl, string userName, string password)
        {
            await Connect(serviceUrl);

            List<ServiceParameter> parameters = new List<ServiceParameter>()
            {
                new ServiceParameter(USER_ACCESS_INFO_LOGIN_PARAMETER, userName),
                new ServiceParameter(USER_PW_PARAMETER, password)
            };

            string address = ConstructAddress(serviceUrl, API_OBJECT_USERS, API_METHOD_USER_ACCESS_INFO, parameters);

            var response = await MakeServiceCall(HttpMethod.Get, address, null);
            string responseXml = response.ResponseText;
            XDocument doc = XDocument.Parse(responseXml);

            // When the reply has no root element, the id and full name become empty strings
            // instead of failing. Once a root exists, the id and fullname child elements are read
            // without null checks.
            string uid = doc.Root == null ? "" : doc.Root.Element("id").Value;
            string fullname = doc.Root == null ? "" : doc.Root.Element("fullname").Value;
            List<LANotebook> notebooks = new List<LANotebook>();
            if (doc.Root != null)
                foreach (var e in doc.Root.Element("notebooks").Elements("notebook"))
                {
                    LANotebook n = new LANotebook();
                    n.Id = e.Element("id").Value;
                    n.Name = e.Element("name").Value;
                    notebooks.Add(n);
                }
            Logger.Debug("API invocation succeeded.");
            return new UserInfo
            {
                FullName = fullname,
                Uid = uid,
                WebserviceUrl = serviceUrl
            };
        }

        private static long GetMaxFileSize()
        {
            return 250 * 1024 * 1024; //250 mb
        }

        /// <summary>
        /// Returns user info only when the reply contains a non-empty id and full name under a
        /// users element. It returns null when either is missing or empty, or when the call fails
        /// with status 401. Any other failure propagates to the caller.
        /// </summary>
        public async Task<UserInfo> CheckUserId(string serviceUrl, AuthenticationMethods authenticationMethod, string userId)
        {
            try
            {
                UserInfo userInfo = null;

                List<ServiceParameter> parameters = new List<ServiceParameter>()
                {
                    new ServiceParameter(USER_ID_PARAMETER, userId)
                };

                string address = ConstructAddress(serviceUrl, API_OBJECT_USERS, API_METHOD_USER_INFO_VIA_ID, parameters);

                var response = await MakeServiceCall(HttpMethod.Get, address, null);

                string responseXml = response.ResponseText;
                XDocument doc = XDocument.Parse(responseXml);
                if (doc != null)
                {
                    IEnumerable<XElement> users = doc.Descendants(XName.Get("users"));
                    IEnumerable<XElement> request = doc.Descendants(XName.Get("request"));

                    // Looks at the children of every users element in the reply and takes the
                    // first one with each name. The reply's exact nesting therefore does not
                    // matter.
                    var id = users.Elements().FirstOrDefault(el => el.Name.Equals(XName.Get("id")));
                    var fullName = users.Elements().FirstOrDefault(el => el.Name.Equals(XName.Get("fullname")));
                    var eMail = users.Elements().FirstOrDefault(el => el.Name.Equals(XName.Get("email")));

                    if (id != null && !string.IsNullOrEmpty(id.Value) && fullName != null && !string.IsNullOrEmpty(fullName.Value))
                    {
                        //Success
                        userInfo = new UserInfo
                        {
                            Uid = id.Value,
                            FullName = fullName.Value,
                            WebserviceUrl = serviceUrl,
                            AuthenticationMethod = authenticationMethod
                        };
                    }

                    else
                    {
                        // Error
                        return null;
                    }
                }

                return userInfo;
            }

            catch (Exception exception) when (IsAuthenticationException(exception))
            {
                return null;
            }
        }

        /// <summary>
        /// Calls the same user-info method as CheckUserId, adding the student and hidden notebook
        /// switches. It returns each notebook's id and name.
        /// </summary>
        public async Task<List<LANotebook>> GetNotebooks()
        {
            List<ServiceParameter> parameters = new List<ServiceParameter>()
            {
                new ServiceParameter(USER_ID_PARAMETER, _configurationManager.Configuration.UserId),
                new ServiceParameter(STUDENT_NOTEBOOKS_PARAMETER, _configurationManager.Configuration.ShowStudentNotebooks.ToString().ToLower()),
                new ServiceParameter(HIDDEN_NOTEBOOKS_PARAMETER, _configurationManager.Configuration.ShowHiddenNotebooks.ToString().ToLower())
            };
            string address = ConstructAddress(_configurationManager.Configuration.WebserviceUrl, API_OBJECT_USERS, API_METHOD_USER_INFO_VIA_ID, parameters);

            var response = await MakeServiceCall(HttpMethod.Get, address, null);
            string responseXml = response.ResponseText;
            XDocument doc = XDocument.Parse(responseXml);
            List<LANotebook> notebooks = new List<LANotebook>();
            if (doc.Root != null)
                foreach (var e in doc.Root.Element("notebooks").Elements("notebook"))
                {
                    LANotebook n = new LANotebook();
                    n.Id = e.Element("id").Value;
                    n.Name = e.Element("name").Value;
                    notebooks.Add(n);
                }
            Logger.Debug("API invocation succeeded.");
            return notebooks;
        }

        /// <summary>
        /// Lists the children of one tree node. It keeps only nodes the user can both read and
        /// write, and only folders or only pages depending on type. Any other NodeType value
        /// returns an empty list.
        /// </summary>
        public async Task<List<LANode>> GetNodes(string notebookId, string parentId, NodeType type)
        {
            List<ServiceParameter> parameters = new List<ServiceParameter>()
            {
                new ServiceParameter(USER_ID_PARAMETER, _configurationManager.Configuration.UserId),
                new ServiceParameter(NOTEBOOK_ID_PARAMETER, notebookId),
                new ServiceParameter(PARENT_ID_PARAMETER, parentId)
            };
            string address = ConstructAddress
                (_configurationManager.Configuration.WebserviceUrl, API_OBJECT_TREE_TOOLS, API_METHOD_GET_TREE_LEVEL, parameters);

            var response = await MakeServiceCall(HttpMethod.Get, address, null);
            string responseXml = response.ResponseText;
            XDocument doc = XDocument.Parse(responseXml);
            List<LANode> nodes = new List<LANode>();
            if (doc.Root != null)
                foreach (var e in doc.Root.Element("level-nodes").Elements("level-node"))
                {
                    // Flags count as set only when their text is exactly "true"; any other text
                    // counts as false.
                    bool isPage = e.Element("is-page").Value == "true";
                    var canRead = e.Element(@"user-access").Element("can-read").Value == "true";
                    var canWrite = e.Element(@"user-access").Element("can-write").Value == "true";
                    if (canRead &&
                        canWrite && (
                        (type == NodeType.Folder && !isPage) || (type == NodeType.Page && isPage)))
                    {
                        LANode n = new LANode();
                        n.Id = e.Element("tree-id").Value;
                        n.Name = e.Element("display-text").Value;
                        nodes.Add(n);
                    }
                }
            Logger.Debug("API invocation succeeded.");
            return nodes;
        }

        /// <summary>
        /// Inserts a folder or page under the parent node and returns the new node's tree id. It
        /// returns null when the reply has no root element.
        /// </summary>
        public async Task<string> CreateNode(NodeType type, string notebookId, string parentFolderId, string name)
        {
            List<ServiceParameter> parameters = new List<ServiceParameter>()
            {
                new ServiceParameter(USER_ID_PARAMETER, _configurationManager.Configuration.UserId),
                new ServiceParameter(NOTEBOOK_ID_PARAMETER, notebookId),
                new ServiceParameter(PARENT_ID_PARAMETER, parentFolderId),
                new ServiceParameter(DISPLAY_TEXT_PARAMETER, name),
                new ServiceParameter(IS_FOLDER_PARAMETER, type == NodeType.Folder ? "true" : "false")
            };
            string address = ConstructAddress
                (_configurationManager.Configuration.WebserviceUrl, API_OBJECT_TREE_TOOLS, API_METHOD_INSERT_NODE, parameters);

            var response = await MakeServiceCall(HttpMethod.Get, address, null);
            string responseXml = response.ResponseText;
            XDocument doc = XDocument.Parse(responseXml);

            if (doc.Root != null)
                return doc.Root.Element("node").Element("tree-id").Value;

            Logger.Debug("API invocation succeeded.");
            return null;
        }

        /// <summary>
        /// Returns the attachment file names on a page, skipping entries whose part-type is not
        /// "Attachment". A reply without a root element gives an empty list.
        /// </summary>
        public async Task<List<string>> GetPageEntries(string notebookId, string pageId)
        {
            List<ServiceParameter> parameters = new List<ServiceParameter>()
            {
                new ServiceParameter(USER_ID_PARAMETER, _configurationManager.Configuration.UserId),
                new ServiceParameter(PAGE_TREE_ID_PARAMETER, pageId),
                new ServiceParameter(NOTEBOOK_ID_PARAMETER, notebookId)
            };
            string address = ConstructAddress(_configurationManager.Configuration.WebserviceUrl, API_OBJECT_TREE_TOOLS, API_METHOD_GET_ENTRIES_FOR_PAGE, parameters);

            var response = await MakeServiceCall(HttpMethod.Get, address, null);
            string responseXml = response.ResponseText;

            XDocument doc = XDocument.Parse(responseXml);

            if (doc.Root != null)
            {
                Logger.Debug("API invocation succeeded.");
                return doc.Root.Element("entries").Elements("entry").
                    Where(e => e.Element("part-type").Value == "Attachment").
                    Select(e => e.Element("attach-file-name").Value).ToList();
            }

            else
            {
                Logger.Debug("API invocation result can't be parsed.");
                return new List<string>();
            }
        }

        /// <summary>
        /// Status 413 (request entity too large) and status 422 are treated as non-fatal. SendFile
        /// then returns them as an error message instead of throwing.
        /// </summary>
        private static bool IsNonFatalError(ExceptionHelpers.HttpProtocolException e)
        {
            HttpStatusCode statusCode = e.StatusCode;
            if (statusCode == HttpStatusCode.RequestEntityTooLarge || statusCode == (HttpStatusCode)422) //non-fatal error
                return true;
            return false;
        }

        /// <summary>
        /// Uploads one file and reports the outcome in three ways. It returns null when the file or
        /// directory has gone or when a single upload was cancelled. It returns an UploadResult
        /// holding ErrorMessage for an oversized file, I/O, security or non-fatal HTTP errors. It
        /// returns an UploadResult holding EntryId on success. Any other exception propagates.
        /// </summary>
        public async Task<UploadResult> SendFile(UploadFileInfo uploadInfo)
        {
            try
            {
                Logger.Debug("Validating file size...");
                FileInfo fileInfo = new FileInfo(uploadInfo.FileName);
                // The size check runs only when the file exists. A missing file goes on and fails
                // when it is opened, which the FileNotFoundException handler turns into null.
                if (fileInfo.Exists && fileInfo.Length > _maxFileSize)
                {
                    return new UploadResult { ErrorMessage = WebServiceClient.FileTooLargeErrorMessage };
                }
                Logger.Debug("Sending file...");
                // With no known entry id the file is added as a new attachment. Otherwise it
                // updates that entry and falls back to adding when the update reports the entry as
                // invalid.
                if (uploadInfo.EntryId == null)
                {
                    return await AddFile(uploadInfo);
                }
                string entryId = await UpdateFile(uploadInfo);
                if (entryId == null)
                {
                    Logger.Debug("Updating failed, will be added as new instead.");
                    return await AddFile(uploadInfo);
                }
                return new UploadResult { EntryId = entryId };
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (IOException ioex)
            {
                return new UploadResult { ErrorMessage = ioex.Message };
            }
            catch (SecurityException sex)
            {
                return new UploadResult { ErrorMessage = sex.Message };
            }
            catch (ExceptionHelpers.HttpProtocolException httpEx) when (IsNonFatalError(httpEx))
            {
                //return non fatal error and try again later
                return new UploadResult { ErrorMessage = ExceptionHelpers.TranslateException(httpEx) };
            }
            catch (TaskCanceledException) when (CancelReason == CancelReason.CancelOne)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the folder strategy for the rule to find or prepare the target page and file name,
        /// passing this client so the strategy can make its own service calls. It then posts the
        /// file bytes to that page and returns the new entry id, or null when the reply has no
        /// root.
        /// </summary>
        private async Task<UploadResult> AddFile(UploadFileInfo uploadInfo)
        {
            Logger.Debug("Adding as new...");
            PageInfo pageInfo = await FolderStrategy.Create(uploadInfo.Rule).FindPageInfo(uploadInfo.FileName, this);
            List<ServiceParameter> uriParameters = new List<ServiceParameter>()
                                                   {
                                                       new ServiceParameter(USER_ID_PARAMETER, _configurationManager.Configuration.UserId),
                                                       new ServiceParameter(FILENAME_PARAMETER, pageInfo.TargetFileName),
                                                       new ServiceParameter(NOTEBOOK_ID_PARAMETER, uploadInfo.Rule.DestinationLAFolder.NotebookId),
                                                       new ServiceParameter(PAGE_ID_PARAMETER, pageInfo.PageId)
                                                   };

            string uriAddress = ConstructAddress(_configurationManager.Configuration.WebserviceUrl, API_OBJECT_ENTRIES, API_METHOD_ADD_ATTACHMENT, uriParameters);

            // FileShare.ReadWrite lets other processes keep the file open for writing while it is
            // read for upload.
            using (FileStream fileStream = new FileStream(uploadInfo.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var response = await MakeServiceCall(HttpMethod.Post, uriAddress, fileStream);
                fileStream.Close();
                string responseXml = response.ResponseText;
                XDocument doc = XDocument.Parse(responseXml);

                string entryId = doc.Root != null ? doc.Root.Element("entry").Element(ENTRY_ID_PARAMETER).Value : null;
                return new UploadResult { EntryId = entryId };
            }
        }

        /// <summary>
        /// An update's entry id counts as invalid when the call fails with 401 or 404. The status
        /// is read from the helper exception type or from an inner WebException carrying a
        /// protocol-error response.
        /// </summary>
        private static bool IsInvalidEntryId(Exception e)
        {
            bool IsInvalidEntryIdStatusCode(HttpStatusCode statusCode)
            {
                if (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.NotFound)
                {
                    return true;
                }
                return false;
            }

            var exn = e as ExceptionHelpers.HttpProtocolException;
            if (exn != null)
            {
                return IsInvalidEntryIdStatusCode(exn.StatusCode);
            }

            WebException webException = ExceptionHelpers.InnerWebException(e);
            if (webException != null && webException.Status == WebExceptionStatus.ProtocolError)
            {
                HttpWebResponse response = webException.Response as HttpWebResponse;
                if (response != null)
                {
                    return IsInvalidEntryIdStatusCode(response.StatusCode);
                }
            }
            return false;
        }

        /// <summary>
        /// Posts new bytes to an existing entry under the local file's own name. It returns the
        /// confirmed entry id, or null when the reply has no root or the entry is invalid. SendFile
        /// treats null as a cue to add the file as a new entry.
        /// </summary>
        private async Task<string> UpdateFile(UploadFileInfo uploadInfo)
        {
            try
            {
                Logger.Debug("Updating existing...");
                List<ServiceParameter> uriParameters = new List<ServiceParameter>()
                                               {
                                                   new ServiceParameter(USER_ID_PARAMETER, _configurationManager.Configuration.UserId),
                                                   new ServiceParameter(FILENAME_PARAMETER, Path.GetFileName(uploadInfo.FileName)),
                                                   new ServiceParameter(ENTRY_ID_PARAMETER, uploadInfo.EntryId)
                                               };

                string uriAddress = ConstructAddress(_configurationManager.Configuration.WebserviceUrl, API_OBJECT_ENTRIES, API_METHOD_UPDATE_ATTACHMENT, uriParameters);

                using (FileStream fileStream = new FileStream(uploadInfo.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var response = await MakeServiceCall(HttpMethod.Post, uriAddress, fileStream);
                    fileStream.Close();
                    string responseXml = response.ResponseText;
                    XDocument doc = XDocument.Parse(responseXml);

                    string entryId = doc.Root != null ? doc.Root.Element("entry").Element(ENTRY_ID_PARAMETER).Value : null;
                    if (entryId == null)
                    {
                        Logger.Debug("Updating failed, will be added as new instead.");
                        return null;
                    }
                    Logger.Debug("API invocation succeeded.");
                    return entryId;
                }
            }
            catch (Exception webEx) when (IsInvalidEntryId(webEx))
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the address as base URL, "/", API object, method and "?". The query then holds
        /// the caller's parameters followed by the access key id, expiry and signature. The akid,
        /// expiry and signature are appended to the caller's own list object. The signature covers
        /// only the access key, method name and expiry, not the other parameters.
        /// </summary>
        private string ConstructAddress(string serviceUrl, string apiObject, string apiMethod, List<ServiceParameter> parameters, bool addFullSignature = true)
        {
            Logger.Debug("Invoking API method: {0}{1}", apiObject, apiMethod);
            StringBuilder address = new StringBuilder(serviceUrl);
            if (!serviceUrl.EndsWith("/"))
            {
                address.Append("/");
            }
            address.Append(apiObject);
            address.Append(apiMethod);
            address.Append("?");
            if (parameters == null)
            {
                parameters = new List<ServiceParameter>();
            }
            parameters.Add(new ServiceParameter(AUTH_AKID_PARAMETER, _platformServices.SERVICE_ACCESS_KEY));
            // Passing false is used for the epoch-time call made while the offset is unknown. That
            // request carries only the access key id.
            if (addFullSignature)
            {
                long expiryEpochTime = GetLocalEpochTime() - _localEpochDifference + 120000;
                parameters.Add(new ServiceParameter(AUTH_EXPIRES_PARAMETER, expiryEpochTime.ToString()));
                string signature = ComputeSignature(_platformServices.SERVICE_ACCESS_KEY + apiMethod + expiryEpochTime);
                parameters.Add(new ServiceParameter(AUTH_SIG_PARAMETER, signature));
            }

            string[] paramStrings = parameters.Select(param => param.ToString()).ToArray();
            address.Append(string.Join("&", paramStrings));

            return address.ToString();
        }

        /// <summary>
        /// Computes HMAC-SHA512 of the ASCII message, keyed with the ASCII service password. The
        /// hash is Base64-encoded and then URI-escaped so '+', '/' and '=' survive in the query
        /// string.
        /// </summary>
        private string ComputeSignature(string message)
        {
            byte[] messageBytes = Encoding.ASCII.GetBytes(message);
            HMACSHA512 hmac = new HMACSHA512(Encoding.ASCII.GetBytes(_platformServices.SERVICE_ACCESS_PASSWORD));

            return Uri.EscapeDataString(Convert.ToBase64String(hmac.ComputeHash(messageBytes)));
        }

        /// <summary>
        /// Warning: contentStream will be disposed here!
        /// </summary>
        private async Task<Response> _MakeServiceCall(HttpMethod method, string address, FileStream contentStream)
        {
            // Both values are reset per attempt, so each retry gets a fresh sleep check and a new
            // cancellation state.
            _requestStartTime = DateTime.Now;
            CancelReason = CancelReason.None;

            Response response;
            if (method == HttpMethod.Post)
            {
                // A POST requires a non-null content stream; its path becomes the name reported by
                // the progress handler.
                _currentFilename = contentStream.Name;


                // Disposing the StreamContent also disposes the FileStream passed in, so
                // MakeServiceCall gives a retried POST a new stream on the same file.
                using (var bytesContent = new StreamContent(contentStream))
                {
                    bytesContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    // Content-Length is set from the file length when the request is built. A file
                    // that grows or shrinks during the send no longer matches it.
                    bytesContent.Headers.ContentLength = contentStream.Length;

                    // No cancellation token is passed, so with the infinite client timeout a POST
                    // ends only on completion, error or CancelPendingRequests.
                    var httpResponse = await HttpClient.PostAsync(address, bytesContent);
                    ExceptionHelpers.EnsureSuccessStatusCode(httpResponse);

                    response = new Response { ResponseText = await httpResponse.Content.ReadAsStringAsync() };
                }
            }
            else
            {
                // GETs are limited to 100 seconds; when the limit passes, the await throws an
                // OperationCanceledException.
                using (var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(100)))
                {
                    var httpResponse = await HttpClient.GetAsync(address, cancellationTokenSource.Token);
                    ExceptionHelpers.EnsureSuccessStatusCode(httpResponse);

                    response = new Response { ResponseText = await httpResponse.Content.ReadAsStringAsync() };
                }
            }

            return response;
        }

        /// <summary>
        /// Matches only status 401, found either on the helper exception type or on an inner
        /// WebException's protocol-error response. It is used to let CheckUserId return null on a
        /// rejected user id.
        /// </summary>
        private bool IsAuthenticationException(Exception e)
        {
            bool IsAuthenticationStatusCode(HttpStatusCode statusCode)
            {
                return statusCode == HttpStatusCode.Unauthorized;
            }

            var exn = e as ExceptionHelpers.HttpProtocolException;
            if (exn != null)
            {
                return IsAuthenticationStatusCode(exn.StatusCode);
            }

            WebException webException = ExceptionHelpers.InnerWebException(e);
            if (webException != null && webException.Status == WebExceptionStatus.ProtocolError)
            {
                HttpWebResponse response = webException.Response as HttpWebResponse;
                if (response != null)
                {
                    return IsAuthenticationStatusCode(response.StatusCode);
                }
            }
            return false;
        }

        /// <summary>
        /// Only status 504 (gateway timeout) counts as retryable. It is detected the same two ways
        /// as in IsAuthenticationException.
        /// </summary>
        private bool IsRetryException(Exception e)
        {
            bool IsRetryStatusCode(HttpStatusCode statusCode)
            {
                return statusCode == HttpStatusCode.GatewayTimeout;
            }

            var exn = e as ExceptionHelpers.HttpProtocolException;
            if (exn != null)
            {
                return IsRetryStatusCode(exn.StatusCode);
            }

            WebException webException = ExceptionHelpers.InnerWebException(e);
            if (webException != null && webException.Status == WebExceptionStatus.ProtocolError)
            {
                HttpWebResponse response = webException.Response as HttpWebResponse;
                if (response != null)
                {
                    return IsRetryStatusCode(response.StatusCode);
                }
            }
            return false;
        }

        /// <summary>
        /// Ignores the exception itself and matches any failure when the platform reports a sleep
        /// after this attempt started, since such failures may come from the sleep.
        /// </summary>
        private bool IsSleepException(Exception e)
        {
            return _platformServices.LastSlept > _requestStartTime;
        }

        /// <summary>
        /// Makes up to three attempts. It retries only on a 504 or after a sleep during the
        /// attempt; any other exception leaves at once. After the third matching failure it
        /// rethrows the last one.
        /// </summary>
        private async Task<Response> MakeServiceCall(HttpMethod method, string address, FileStream contentStream)
        {
            int retries = 0;

            Exception exceptionDetected = null;

            while (retries < 3)
            {
                try
                {
                    // The first attempt uses the caller's stream. Later POST attempts open a fresh
                    // stream on the same path, because the previous attempt disposed the old one.
                    return await _MakeServiceCall(method, address, retries == 0 || contentStream == null ? contentStream : new FileStream(contentStream.Name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                }
                catch (Exception e) when (IsRetryException(e))
                {
                    exceptionDetected = e;
                }
                catch (Exception e) when (IsSleepException(e))
                {
                    exceptionDetected = e;
                }
                retries++;
            }

            throw exceptionDetected;
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, in the same unit as the server's epoch-time reply and
        /// the expiry values.
        /// </summary>
        private static long GetLocalEpochTime()
        {
            TimeSpan ts = (DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1));
            return (long)ts.TotalMilliseconds;
        }

        private async Task<long> GetServerEpochTime(string serviceUrl)
        {
            string address = ConstructAddress(serviceUrl, API_OBJECT_UTILITIES, API_METHOD_EPOCH_TIME, null, false);

            var response = await MakeServiceCall(HttpMethod.Get, address, null);
            string responseXml = response.ResponseText;
            XDocument doc = XDocument.Parse(responseXml);

            long st_epoch_time;
            // If the text is not a number, TryParse leaves 0, and the stored offset then becomes
            // the whole local epoch time.
            System.Int64.TryParse(doc.Root.Element("epoch-time").Value, out st_epoch_time);
            return st_epoch_time;
        }

        /// <summary>
        /// Fetches the region list from a fixed server using a fully signed request. Before Connect
        /// the offset is still 0, so the expiry comes straight from the local clock. It returns
        /// null when the reply has no root element.
        /// </summary>
        public async Task<List<LAServerInfo>> GetServerInfoList()
        {
            const string serverListURL = "https://records-portal.example";
            string constructedUrl = ConstructAddress(serverListURL, API_OBJECT_UTILITIES, API_METHOD_BASE_URLS, null, true);

            var response = await MakeServiceCall(HttpMethod.Get, constructedUrl, null);
            string responseXml = response.ResponseText;
            XDocument doc = XDocument.Parse(responseXml);

            if (doc.Root == null)
            {
                return null;
            }

            List<LAServerInfo> retList = new List<LAServerInfo>();
            const string productionServer = "https://records-portal.example";
            // A no-region marker inside any region gives a single entry for the list server
            // itself. Otherwise only regions whose url exactly equals the constant below are kept,
            // so at most one URL value can appear.
            if (doc.Root.Element("regions").Elements("region").Elements("no-region").Count() > 0)
            {
                retList.Add(new LAServerInfo { ServerURL = serverListURL, ServerDescription = "FentaVik Gov" });
            }
            else
            {
                foreach (XElement region in doc.Root.Element("regions").Elements("region"))
                {
                    if (region.Element("url").Value == productionServer)
                    {
                        retList.Add(new LAServerInfo {
                            ServerURL = region.Element("url").Value,
                            ServerDescription = region.Element("description").Value});
                    }
                }
            }


            Logger.Debug("API invocation succeeded.");
            return retList;
        }
    }
}
