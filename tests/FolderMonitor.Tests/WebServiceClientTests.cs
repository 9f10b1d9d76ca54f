/*
 * Exercises the engine's IWebServiceClient against the HTTP service that ServiceFixture serves on
 * a loopback address. Each test logs in again in the constructor, because xUnit builds a new
 * instance per test, and then calls the shared Engine.Client directly. Uploads also go through the
 * engine's message hub. Tests that change shared Engine.Config reset it in a finally block, and
 * the gateway test places its own HttpListener between client and service. Entries stored by the
 * service are checked by reading the file at the path the fixture reports for them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FolderMonitor.Engine;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The engine's WebServiceClient, as the container builds it, against the service stand-in.</summary>
    [Collection(EngineCollection.Name)]
    public class WebServiceClientTests
    {
        /// <summary>
        /// This notebook id is used only by the folder strategy test, which creates its own folder
        /// in it.
        /// </summary>
        private const string Notebook = "20002";
        private readonly ServiceFixture _service;
        /// <summary>
        /// Reads the engine's client on each access rather than keeping one, so every test uses
        /// whatever client the shared engine holds.
        /// </summary>
        private static IWebServiceClient Client => Engine.Client;

        /// <summary>
        /// Runs before every test, so a login made inside one test, such as the gateway test's,
        /// does not carry over to the next.
        /// </summary>
        public WebServiceClientTests(ServiceFixture service)
        {
            _service = service;
            Engine.LogIn("10001", service.Url);
        }

        /// <summary>
        /// Lists one level of the given type and returns the id of the node with that name. Single
        /// throws when there is no match or more than one, so a call also asserts that the name is
        /// unique.
        /// </summary>
        private async Task<string> Node(string notebook, string parent, NodeType type, string name) =>
            (await Client.GetNodes(notebook, parent, type)).Single(n => n.Name == name).Id;

        /// <summary>
        /// A null entryId asks for a new entry; passing an earlier EntryId asks to update that
        /// entry.
        /// </summary>
        private Task<UploadResult> Send(UploadRule rule, string file, string entryId = null) =>
            Client.SendFile(new UploadFileInfo(file, entryId, rule));

        [Fact]
        public async Task Login_accepts_the_right_password_and_refuses_a_wrong_one()
        {
            var alice = await Client.Login(_service.Url, "alice", "alice-pass");
            Assert.Equal(("10001", "Alice Example", _service.Url), (alice.Uid, alice.FullName, alice.WebserviceUrl));
            // A login name containing @ and a password containing &, + and a space must reach the
            // service unchanged for this to return user 10002.
            Assert.Equal("10002", (await Client.Login(_service.Url, "bob@example.org", "b0b&Secret+ 1")).Uid);
            var refused = await Assert.ThrowsAsync<ExceptionHelpers.HttpProtocolException>(() => Client.Login(_service.Url, "alice", "wrong"));
            // The refusal surfaces as an HttpProtocolException, and TranslateLoginException turns
            // it into the incorrect-user-info text shown to the user.
            Assert.Equal(Resource.AuthenticationIncorrectUserInfo, ExceptionHelpers.TranslateLoginException(refused));
        }

        [Fact]
        public async Task CheckUserId_gives_a_known_user_and_null_for_an_unknown_id()
        {
            var bob = await Client.CheckUserId(_service.Url, AuthenticationMethods.AuthenticationMethodPasswordToken, "10002");
            Assert.Equal(("10002", "Bob Sample", _service.Url, AuthenticationMethods.AuthenticationMethodPasswordToken),
                (bob.Uid, bob.FullName, bob.WebserviceUrl, bob.AuthenticationMethod));
            // An unknown id yields null rather than an exception.
            Assert.Null(await Client.CheckUserId(_service.Url, AuthenticationMethods.AuthenticationMethodDirect, "99999"));
        }

        [Fact]
        public async Task GetNotebooks_lists_hidden_and_student_notebooks_only_when_the_settings_ask()
        {
            // The ids are ordered so the assertions do not depend on the order the service returns
            // them in.
            async Task<IEnumerable<string>> Ids() => (await Client.GetNotebooks()).Select(n => n.Id).OrderBy(id => id);
            try
            {
                Assert.Equal(new[] { "20001", "20002" }, await Ids());
                // GetNotebooks reads these settings on each call, so flipping a flag changes the
                // very next result.
                Engine.Config.ShowHiddenNotebooks = true;
                Assert.Equal(new[] { "20001", "20002", "20003" }, await Ids());
                Engine.Config.ShowStudentNotebooks = true;
                Assert.Equal(new[] { "20001", "20002", "20003", "20004" }, await Ids());
            }
            finally
            {
                // Engine.Config is shared by the whole collection, so both flags are reset even
                // when an assertion fails.
                Engine.Config.ShowHiddenNotebooks = Engine.Config.ShowStudentNotebooks = false;
            }
        }

        [Fact]
        public async Task GetNodes_lists_the_writable_folders_or_pages_of_a_level_and_CreateNode_adds_one()
        {
            // Under parent "0" there is one folder and one page, and GetNodes returns only the
            // nodes of the type asked for.
            Assert.Equal(new[] { "Experiments" }, (await Client.GetNodes("20001", "0", NodeType.Folder)).Select(n => n.Name));
            Assert.Equal(new[] { "Notes" }, (await Client.GetNodes("20001", "0", NodeType.Page)).Select(n => n.Name));
            var experiments = await Node("20001", "0", NodeType.Folder, "Experiments");
            // Finds the page by walking folder, then page, and lists the names of its entries.
            Assert.Equal(new[] { "protocol.pdf" }, await Client.GetPageEntries("20001", await Node("20001", experiments, NodeType.Page, "Run 1")));

            // A name with & and spaces must round-trip: the id CreateNode returns has to match the
            // node found by that exact name.
            var id = await Client.CreateNode(NodeType.Folder, "20001", experiments, "Spectra & more");
            Assert.Equal(id, await Node("20001", experiments, NodeType.Folder, "Spectra & more"));
        }

        [Fact]
        public async Task SendFile_adds_a_new_file_updates_it_after_a_change_and_adds_it_again_when_its_entry_is_gone()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var file = Engine.Write(rule.LocalFolder, "sent.txt", "first");
            var added = (await Send(rule, file)).EntryId;
            // A send without an entry id creates an entry, and the service's stored copy holds the
            // file's first content.
            Assert.Equal("first", File.ReadAllText((string)_service.Entry(added)["storedPath"]));

            File.WriteAllText(file, "second");
            // Sending again with the returned id updates that same entry instead of adding one.
            Assert.Equal(added, (await Send(rule, file, added)).EntryId);
            Assert.Equal("second", File.ReadAllText((string)_service.Entry(added)["storedPath"]));

            _service.DeleteEntry(added);
            // After the entry is deleted on the service, sending with the stale id adds the file
            // as a new entry instead of failing.
            var again = (await Send(rule, file, added)).EntryId;
            Assert.NotEqual(added, again);
            Assert.Equal("second", File.ReadAllText((string)_service.Entry(again)["storedPath"]));
        }

        /// <summary>A gateway before the service: answers the first upload with 504 Gateway Timeout and passes every other request on.</summary>
        private sealed class TimingOutGateway : IDisposable
        {
            /// <summary>
            /// Listens on a separate free loopback URL so the client can be pointed at it instead
            /// of at the service.
            /// </summary>
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpClient _http = new HttpClient();
            public string Url { get; }

            public TimingOutGateway(string service)
            {
                Url = ServiceFixture.FreeLoopbackUrl();
                // HttpListener only accepts prefixes that end in a slash.
                _listener.Prefixes.Add(Url + "/");
                _listener.Start();
                // The loop runs in the background without being awaited and serves requests until
                // Dispose closes the listener.
                Task.Run(async () =>
                {
                    // This flag makes only the first POST fail; every later POST is forwarded.
                    var timedOut = false;
                    while (_listener.IsListening)
                    {
                        var context = await _listener.GetContextAsync();
                        var body = new MemoryStream();
                        // The body is read before the decision, so a forwarded POST can carry the
                        // same bytes to the service.
                        context.Request.InputStream.CopyTo(body);
                        if (context.Request.HttpMethod == "POST" && !timedOut)
                        {
                            timedOut = true;
                            context.Response.StatusCode = (int)HttpStatusCode.GatewayTimeout;
                        }
                        else
                        {
                            // The request keeps its method and raw path with query, appended to
                            // the service's base URL.
                            var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), service + context.Request.RawUrl);
                            if (context.Request.HttpMethod == "POST")
                                request.Content = new ByteArrayContent(body.ToArray());
                            var response = await _http.SendAsync(request);
                            context.Response.StatusCode = (int)response.StatusCode;
                            var answer = await response.Content.ReadAsByteArrayAsync();
                            context.Response.OutputStream.Write(answer, 0, answer.Length);
                        }
                        // Closing the response sends the status and any copied body back to the
                        // client.
                        context.Response.Close();
                    }
                });
            }

            public void Dispose() => _listener.Close();
        }

        [Fact]
        public async Task An_upload_answered_with_a_gateway_timeout_is_sent_again()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var file = Engine.Write(rule.LocalFolder, "resent.txt", "resent");
            using (var gateway = new TimingOutGateway(_service.Url))
            {
                Engine.LogIn("10001", gateway.Url);
                // The first upload attempt receives the 504, yet Send still returns an entry id,
                // so the client sent the file again.
                var entryId = (await Send(rule, file)).EntryId;
                Assert.Equal("resent", File.ReadAllText((string)_service.Entry(entryId)["storedPath"]));
            }
        }

        [Fact]
        public void An_upload_past_the_size_limit_fails_with_its_message_and_the_file_can_then_be_ignored()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var big = Path.Combine(rule.LocalFolder, "big.bin");
            // One byte over the fixture's limit is the smallest file the service refuses for size.
            File.WriteAllBytes(big, new byte[ServiceFixture.MaxUploadBytes + 1]);
            // Both watches exist before the message is published, so their filters are in place
            // when the upload runs.
            using (var failed = new Watch<FileUploadStatusMessage>(m => m.FileName == big && m.UploadStatus == UploadStatus.FileFailed))
            using (var question = new Watch<ShowNotificationMessage>(m => m.IsQuestion))
            {
                // Publishing on the hub runs the engine's upload handling, which emits status and
                // notification messages, rather than calling the client directly.
                Engine.Hub.Publish(new FilesNeedUploadingMessage(new List<UploadFileInfo> { new UploadFileInfo(big, null, rule) }).ToMessage(this));
                Assert.Equal(WebServiceClient.FileTooLargeErrorMessage, failed.Next().Description);
                var notification = question.Next();
                Assert.Equal(big, notification.ErrorReportMessage.Errors.Single().FileName);
                // Answering the question through its callback is what marks the failed file to be
                // ignored.
                notification.ConfirmationCallback();
            }
            // The snapshot no longer asks for an upload of the file, so the confirmation took
            // effect.
            Assert.False(Engine.Snapshots.GetSnapshotInfo(rule, big).NeedsUploading);
        }

        [Fact]
        public async Task A_refused_signature_gives_the_access_denied_message()
        {
            var wrongPassword = new TestPlatformServices { SERVICE_ACCESS_PASSWORD = "not the password" };
            // A separate client built with the wrong password signs its requests differently; the
            // shared Engine.Client is left untouched.
            var client = Engine.Resolve<WebServiceClient>(new NamedParameterOverloads { { "platformServices", wrongPassword } });
            var refused = await Assert.ThrowsAsync<ExceptionHelpers.HttpProtocolException>(() => client.GetNotebooks());
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            // The service answers 401, and TranslateException maps that to the page-access-denied
            // text.
            Assert.Equal(Resource.PageAccessDenied, ExceptionHelpers.TranslateException(refused));
        }

        [Fact]
        public async Task GetServerInfoList_reads_the_server_list_from_the_portal_host_name()
        {
            // Single also asserts that the list holds exactly one server.
            var server = (await Client.GetServerInfoList()).Single();
            Assert.Equal(("https://records-portal.example", "FentaVik (local stand-in)"), (server.ServerURL, server.ServerDescription));
        }

        [Fact]
        public async Task FolderStrategy_fills_daily_pages_rolls_over_to_the_next_and_mirrors_subfolders_with_Map()
        {
            // The rule targets this new folder, so the pages it creates start empty and can be
            // counted exactly.
            var folder = await Client.CreateNode(NodeType.Folder, Notebook, "0", "Placed");
            var rule = Engine.Rule(Engine.NewFolder(), folder);
            // With a limit of two entries per page, the third file must go to a second page.
            rule.PageMaxEntries = 2;
            foreach (var name in new[] { "1.txt", "2.txt", "3.txt" })
                await Send(rule, Engine.Write(rule.LocalFolder, name));
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            Assert.Equal(new[] { "1.txt", "2.txt" }, await Client.GetPageEntries(Notebook, await Node(Notebook, folder, NodeType.Page, today)));
            // The overflow page takes the date name with " (2)" appended: files 1 and 2 fill the
            // date page and file 3 starts the next.
            Assert.Equal(new[] { "3.txt" }, await Client.GetPageEntries(Notebook, await Node(Notebook, folder, NodeType.Page, today + " (2)")));

            rule.SubfolderHandling = SubfolderHandling.Map;
            // With daily pages off, the page is named by the rule's Description.
            rule.UseDailyPages = false;
            rule.Description = "Runs";
            var sub = Path.Combine(rule.LocalFolder, "a", "b");
            await Send(rule, Engine.Write(sub, "4.txt"));
            var b = await Node(Notebook, await Node(Notebook, folder, NodeType.Folder, "a"), NodeType.Folder, "b");
            // Map mirrors the subfolder path a/b as folders under the target folder and puts the
            // Runs page inside b.
            Assert.Equal(new[] { "4.txt" }, await Client.GetPageEntries(Notebook, await Node(Notebook, b, NodeType.Page, "Runs")));

            rule.SubfolderHandling = SubfolderHandling.Combine;
            await Send(rule, Engine.Write(sub, "5.txt"));
            // Combine ignores the subfolder and puts the file on the Runs page directly under the
            // target folder.
            Assert.Equal(new[] { "5.txt" }, await Client.GetPageEntries(Notebook, await Node(Notebook, folder, NodeType.Page, "Runs")));
        }
    }
}
