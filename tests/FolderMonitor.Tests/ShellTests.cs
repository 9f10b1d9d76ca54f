/*
 * Runs the program's shell on the engine's UI thread. It covers App.Start with a stored auto-start
 * user, App's private CheckUserId for a user the service does not know, and the Folders tab's
 * SyncStatusView as the engine's messages update it. Windows Forms timers on the same thread poll
 * the open forms, answering dialogs and pressing tray items while Start or the check runs. Private
 * fields and handlers are reached by reflection because the view is never shown. Each test signs
 * out again before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Features.SyncStatus;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>
    /// The program's shell as App joins it, on the tests' UI thread: automatic sign-in at the start,
    /// the tray, and the Folders tab.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ShellTests
    {
        private readonly ServiceFixture _service;

        public ShellTests(ServiceFixture service)
        {
            _service = service;
        }

        /// <summary>Clicks an item of the tray menu.</summary>
        private static void Click(Form form, string item) =>
            ((ToolStripItem)form.GetType().GetField(item, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();

        /// <summary>Stores Alice for the next start as "Start with the computer" does, then signs out.</summary>
        private void StoreAutoStartUser(string uid)
        {
            // Signing in first gives the auto-start manager a user to store.
            Engine.LogIn(uid, _service.Url);
            var manager = Engine.Resolve<AutoStartManager>();
            manager.SetAutoStartStatus(true);
            // The stored data are read before signing out, which clears them, and written back
            // afterwards.
            var stored = manager.GetAutostartData();
            // Signing out clears the stored user, as it does in the program; the start still finds it.
            Engine.LogOut();
            manager.SetAutostartData(stored);
        }

        [Fact]
        public void A_start_signs_the_stored_user_in_without_the_dialog_and_the_tray_hides_shows_and_exits_the_window()
        {
            Engine.OnUiThread(() =>
            {
                StoreAutoStartUser("10001");
                var seen = new List<string>();
                // Lets the tick handler give up waiting for "Connected" after 30 s, so a slow
                // connection fails the assertion instead of hanging the test.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // A Windows Forms timer ticks on this thread while Start runs its message loop, so
                // the handler can touch the forms directly.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // A login dialog means the automatic sign-in did not happen; it is recorded
                    // and cancelled so the assertion fails instead of the test waiting forever.
                    var login = Application.OpenForms.OfType<Login.View>().FirstOrDefault(f => f.DialogResult == DialogResult.None);
                    if (login != null)
                    {
                        seen.Add("login dialog");
                        login.DialogResult = DialogResult.Cancel;
                    }
                    var main = Application.OpenForms.OfType<MainWindow.View>().SingleOrDefault();
                    // Waits until the main window is visible and reads Connected, or has been
                    // waited for 30 s.
                    if (main == null || !main.Visible || (main.ServiceStatus.Text != "Connected" && clock.Elapsed.TotalSeconds < 30))
                        return;
                    // Disposed first so no later tick repeats the sequence below.
                    timer.Dispose();
                    seen.Add(main.Username.Text);
                    // Closing the main window only hides it: the next entry records it as still
                    // not disposed.
                    main.Close();
                    seen.Add($"closed: visible {main.Visible}, disposed {main.IsDisposed}");
                    Click(main, "openFolderMonitorToolStripMenuItem");
                    seen.Add($"opened: visible {main.Visible}");
                    // Exit ends the program's message loop, so Start returns.
                    Click(main, "exitToolStripMenuItem");
                };
                timer.Start();
                try
                {
                    Engine.Resolve<Infrastructure.App>().Start();
                }
                finally
                {
                    // Runs even when Start throws, so later tests find auto-start off and nobody
                    // signed in.
                    Engine.Platform.AutoStart = false;
                    Engine.LogOut();
                }
                // The user's display name, then hidden but alive, then shown again; a login dialog
                // would have added an entry.
                Assert.Equal(new[] { "Alice Example", "closed: visible False, disposed False", "opened: visible True" }, seen);
                // Exit has closed the main window for good.
                Assert.Empty(Application.OpenForms.OfType<MainWindow.View>());
            });
        }

        [Fact]
        public void A_stored_user_the_service_no_longer_knows_gets_the_expired_message_and_the_login_dialog()
        {
            Engine.OnUiThread(() =>
            {
                // An id the service does not know, stored as a start would find it.
                StoreAutoStartUser("99999");
                var stored = Engine.Resolve<AutoStartManager>().GetAutostartData();
                // Auto-start is turned off at once; the copy in stored feeds the direct call
                // below.
                Engine.Platform.AutoStart = false;
                var seen = new List<string>();
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // Takes the most recent modal dialog still open: first the error message, then
                    // the login dialog.
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.DialogResult == DialogResult.None);
                    if (dialog == null)
                        return;
                    // For the login dialog its prefilled service URL is recorded, for any other
                    // dialog its title.
                    seen.Add(dialog is Login.View ? "login: " + dialog.Controls.Find("ServiceUrl", true)[0].Text : dialog.Text);
                    dialog.DialogResult = DialogResult.Cancel;
                    // The login dialog is the last one expected, so polling stops there.
                    if (dialog is Login.View)
                        timer.Dispose();
                };
                using (var loggedIn = new Watch<UserLoggedInMessage>())
                {
                    timer.Start();
                    // CheckUserId is private, so it is called by reflection with the stored URL,
                    // authentication method and id; it returns a Task.
                    var check = (Task)typeof(Infrastructure.App).GetMethod("CheckUserId", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(Engine.Resolve<Infrastructure.App>(), new object[] { stored.WebserviceUrl, stored.AuthenticationMethod, stored.Uid });
                    // Pumps messages while waiting, so the timer can answer the modal dialogs the
                    // check opens on this thread.
                    while (!check.Wait(20))
                        Application.DoEvents();
                    // The check never signed the unknown user in.
                    Assert.False(loggedIn.Any(0));
                }
                Assert.Equal(new[] { Resources.ErrorDialogTitle, "login: " + _service.Url }, seen);
            });
        }

        private static T Control<T>(SyncStatusView view, string name) where T : Control => (T)view.Controls.Find(name, true)[0];

        /// <summary>Gives the view an event of its tree or list, as a click does (the view is never shown).</summary>
        private static void Handle(SyncStatusView view, string handler, EventArgs e) =>
            view.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { null, e });

        /// <summary>A folder's node in the Folders tab's tree.</summary>
        private static TreeNode FolderNode(SyncStatusView view, string folder)
        {
            // Flattens the tree depth-first so a folder at any depth is found; Single requires
            // exactly one node for the path.
            IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
            return All(Control<TreeView>(view, "FoldersTreeView").Nodes).Single(n => n.SyncStatusNode().Pathname == folder);
        }

        /// <summary>The status the Folders tab shows for a file, from its folder's node.</summary>
        private static SyncStatus Status(SyncStatusView view, string file) =>
            FolderNode(view, Path.GetDirectoryName(file)).SyncStatusNode().NodeNamed(Path.GetFileName(file))?.SyncStatus ?? SyncStatus.None;

        /// <summary>Makes the rule (PDF files only) the only one and synchronizes, as at the program's start.</summary>
        private static void Synchronize(UploadRule rule)
        {
            // The same id as RuleAndFilterTests' Pdf filter, so the rule takes only files that
            // filter matches.
            rule.FileFilters = new List<Guid> { new Guid("f93e825f-669a-4a12-b6c8-0ee60f87e8fa") };
            // Opened before Synchronize so the Startup scan's message cannot be missed; once it
            // arrives, the tree holds the folder's files.
            using (var found = new Watch<FilesFoundMessage>(m => m.FilesFoundType == FilesFoundType.Startup))
            {
                Engine.Synchronize(rule);
                found.Next();
            }
        }

        /// <summary>Runs the test on the UI thread with Alice signed in and a Folders tab, which the engine's messages update.</summary>
        private void OnFoldersTab(Action<SyncStatusView> test) => Engine.OnUiThread(() =>
        {
            Engine.LogIn("10001", _service.Url);
            var view = new SyncStatusView();
            try
            {
                test(view);
            }
            finally
            {
                // Signs out before the view is disposed, even when the test throws.
                Engine.LogOut();
                view.Dispose();
            }
        });

        [Fact]
        public void The_Folders_tab_shows_the_rule_folders_files_with_their_status_as_they_are_created_and_uploaded()
        {
            OnFoldersTab(view =>
            {
                var rule = Engine.Rule(Engine.NewFolder());
                var known = Engine.Write(rule.LocalFolder, "known.pdf");
                var other = Engine.Write(rule.LocalFolder, "other.txt");
                Engine.Snapshots.AddFilesToSnapshot(rule, new[] { new FileSnapshot { FileName = known, EntryId = "1", LastModified = new FileInfo(known).LastWriteTimeUtc } });
                Synchronize(rule);
                // The known file passes the filter and is in the snapshot, so it shows Uploaded;
                // the .txt file fails the filter and shows Ignored.
                Assert.Equal((SyncStatus.Uploaded, SyncStatus.Ignored), (Status(view, known), Status(view, other)));

                using (var created = new Watch<FileCreatedMessage>())
                using (var uploaded = new Watch<FileUploadStatusMessage>(m => m.UploadStatus == UploadStatus.FileFinishedSuccessfully))
                {
                    var added = Engine.Write(rule.LocalFolder, "added.pdf");
                    created.Next();
                    // Between its creation and its upload the file shows Pending.
                    Assert.Equal(SyncStatus.Pending, Status(view, added));
                    uploaded.Next();
                    Assert.Equal(SyncStatus.Uploaded, Status(view, added));
                }
            });
        }

        [Fact]
        public void A_folder_keeps_showing_a_failure_below_it_when_a_file_beside_it_uploads()
        {
            OnFoldersTab(view =>
            {
                var rule = Engine.Rule(Engine.NewFolder());
                // Combine puts the subfolders' files under the rule.
                rule.SubfolderHandling = SubfolderHandling.Combine;
                var failing = Directory.CreateDirectory(Path.Combine(rule.LocalFolder, "failing")).FullName;
                var fine = Directory.CreateDirectory(Path.Combine(rule.LocalFolder, "fine")).FullName;
                Engine.Write(rule.LocalFolder, "other.txt");
                Synchronize(rule);
                using (var status = new Watch<FileUploadStatusMessage>(m => m.UploadStatus == UploadStatus.FileFailed || m.UploadStatus == UploadStatus.FileFinishedSuccessfully))
                {
                    // Over the service's limit, so this upload fails.
                    File.WriteAllBytes(Path.Combine(failing, "too-big.pdf"), new byte[ServiceFixture.MaxUploadBytes + 1]);
                    Assert.Equal(UploadStatus.FileFailed, status.Next().UploadStatus);
                    Engine.Write(fine, "small.pdf");
                    Assert.Equal(UploadStatus.FileFinishedSuccessfully, status.Next().UploadStatus);
                }
                // The rule's folder keeps the Failed of one subfolder even though a file in the
                // other uploaded.
                Assert.Equal((SyncStatus.Failed, SyncStatus.Uploaded, SyncStatus.Failed),
                    (FolderNode(view, failing).SyncStatusNode().SyncStatus, FolderNode(view, fine).SyncStatusNode().SyncStatus, FolderNode(view, rule.LocalFolder).SyncStatusNode().SyncStatus));
            });
        }

        [Fact]
        public void The_listed_folder_drops_a_deleted_file_and_sorts_by_the_clicked_column()
        {
            OnFoldersTab(view =>
            {
                var rule = Engine.Rule(Engine.NewFolder());
                Engine.Write(rule.LocalFolder, "a.txt", "12345");
                Engine.Write(rule.LocalFolder, "b.txt", "1");
                var gone = Engine.Write(rule.LocalFolder, "c.txt");
                Synchronize(rule);
                var list = Control<ListView>(view, "FilesListView");
                string[] Names() => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                // Calls the handler directly with the folder's node, as a click on it would.
                Handle(view, "FoldersTreeView_AfterSelect", new TreeViewEventArgs(FolderNode(view, rule.LocalFolder)));
                Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Names());

                using (var deleted = new Watch<FileDeletedMessage>())
                {
                    File.Delete(gone);
                    deleted.Next();
                }
                // After a click on column 2 the two remaining files are ordered b.txt, a.txt, and
                // the deleted c.txt is gone.
                Handle(view, "FileListView_ColumnClick", new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "b.txt", "a.txt" }, Names());

                // A file deleted while another folder is listed is gone when its folder is listed again.
                Handle(view, "FoldersTreeView_AfterSelect", new TreeViewEventArgs(FolderNode(view, Path.GetDirectoryName(rule.LocalFolder))));
                using (var deleted = new Watch<FileDeletedMessage>())
                {
                    File.Delete(Path.Combine(rule.LocalFolder, "a.txt"));
                    deleted.Next();
                }
                // Selecting the folder again rebuilds the list without the file deleted while
                // another folder was listed.
                Handle(view, "FoldersTreeView_AfterSelect", new TreeViewEventArgs(FolderNode(view, rule.LocalFolder)));
                Assert.Equal(new[] { "b.txt" }, Names());

                // Signing out empties the list with the tree.
                Engine.LogOut();
                // Signing out leaves the list with no items and no Tag.
                Assert.Equal((0, null), (list.Items.Count, list.Tag));
            });
        }
    }
}
