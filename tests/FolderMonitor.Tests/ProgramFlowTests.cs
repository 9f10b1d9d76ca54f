/*
 * Drives whole jobs through the engine against the running notebook service. Each test signs in
 * user 10001 in the constructor and signs out in Dispose, builds a rule on a fresh folder, and
 * waits on published messages with Watch to see the engine act. Known seeds a rule's snapshot so a
 * file is already recorded under an entry. AnswerNewFiles polls from a thread-pool timer for the
 * modal new-files dialog and answers it on the dialog's own thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>
    /// The program's jobs as it runs them, through the engine: a changed file, the error report's
    /// Yes and the next Synchronize, and a folder going offline. Rules live in memory only (never saved for
    /// Alice); Dispose logs out, which stops their watchers.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ProgramFlowTests : IDisposable
    {
        /// <summary>
        /// Lets a test read back the entry the service recorded and compare it with what the engine
        /// sent.
        /// </summary>
        private readonly ServiceFixture _service;

        public ProgramFlowTests(ServiceFixture service)
        {
            _service = service;
            // xUnit builds a new instance and calls Dispose for each test, so every test signs in
            // here and out again at its end.
            Engine.LogIn("10001", service.Url);
        }

        public void Dispose() => Engine.LogOut();

        /// <summary>
        /// Records the file in the rule's snapshot under the given entry id, with the file's
        /// current UTC write time, so the engine finds it as already sent under that entry.
        /// </summary>
        private static void Known(UploadRule rule, string file, string entryId) =>
            Engine.Snapshots.AddFilesToSnapshot(rule, new[] { new FileSnapshot { FileName = file, EntryId = entryId, LastModified = new FileInfo(file).LastWriteTimeUtc } });

        /// <summary>
        /// Until disposed: presses OK in the "New Files Found" dialog once it shows, after giving
        /// its files to the action.
        /// </summary>
        private static IDisposable AnswerNewFiles(Action<string[]> listed)
        {
            // Declared before it is assigned so the callback can dispose the very timer that runs
            // it.
            System.Threading.Timer timer = null;
            // Ticks every 100 ms, starting after 100 ms, on a thread-pool thread; the dialog
            // itself is touched only inside BeginInvoke, on the thread that owns it.
            return timer = new System.Threading.Timer(_ =>
            {
                try
                {
                    // Only a modal dialog whose handle exists can take BeginInvoke; reading
                    // OpenForms from this thread can throw InvalidOperationException if the
                    // collection changes meanwhile, which the catch absorbs.
                    var dialog = Application.OpenForms.OfType<NewFilesFoundNotification.View>().FirstOrDefault(f => f.Modal && f.IsHandleCreated);
                    dialog?.BeginInvoke(new Action(() =>
                    {
                        // Two ticks can queue this before the first answer closes the dialog; the
                        // check makes the later one do nothing.
                        if (dialog.DialogResult != DialogResult.None)
                            return;
                        // The item texts go to the caller before OK is set, so it sees exactly
                        // what the dialog listed.
                        listed(((ListView)dialog.Controls.Find("FilesList", true)[0]).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
                        dialog.DialogResult = DialogResult.OK;
                        // One answer only; disposing the returned timer also stops the polling
                        // when no dialog ever appeared.
                        timer.Dispose();
                    }));
                }
                catch (InvalidOperationException)
                {
                    // The forms changed or the dialog closed meanwhile: the next tick looks again.
                }
            }, null, 100, 100);
        }

        [Fact]
        public void A_changed_file_in_a_watched_folder_updates_its_entry_after_it_settles()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var file = Engine.Write(rule.LocalFolder, "changed.txt", "first");
            // The file is first sent straight through the client to get an entry id, so the change
            // below updates that entry instead of creating a new one.
            var entryId = Task.Run(() => Engine.Client.SendFile(new UploadFileInfo(file, null, rule))).Result.EntryId;
            Known(rule, file, entryId);
            Engine.Synchronize(rule);
            // Opened after Synchronize has started watching but before the write, so the upload
            // message cannot be missed.
            using (var uploaded = new Watch<FileUploadStatusMessage>(m => m.FileName == file && m.UploadStatus == UploadStatus.FileFinishedSuccessfully))
            {
                File.WriteAllText(file, "second");
                uploaded.Next();
            }
            var entry = _service.Entry(entryId);
            // The service keeps the new contents under the same entry, with its version raised to
            // 2.
            Assert.Equal(("second", 2), (File.ReadAllText((string)entry["storedPath"]), (int)entry["version"]));
            var info = Engine.Snapshots.GetSnapshotInfo(rule, file);
            // After the upload the snapshot keeps the same entry id and no longer marks the file
            // for uploading.
            Assert.Equal((entryId, false), (info.EntryId, info.NeedsUploading));
        }

        [Fact]
        public void Files_ignored_with_Yes_in_the_error_report_are_left_alone_by_the_next_Synchronize()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var big = Path.Combine(rule.LocalFolder, "too-big.bin");
            // One byte past the service's limit, so the upload is refused.
            File.WriteAllBytes(big, new byte[ServiceFixture.MaxUploadBytes + 1]);
            using (var question = new Watch<ShowNotificationMessage>(m => m.ErrorReportMessage != null))
            {
                // Publishing the upload request directly makes the engine try the file; the
                // refusal comes back as a notification carrying an error report.
                Engine.Hub.Publish(new FilesNeedUploadingMessage(new List<UploadFileInfo> { new UploadFileInfo(big, null, rule) }).ToMessage(this));
                var report = question.Next();
                using (var log = ErrorLog.CreateErrorLog(report.ErrorReportMessage))
                    Assert.Contains("File: " + big, File.ReadAllLines(log.ErrorLogPath()));
                // Calling the callback is the Yes answer, which ignores the reported file from now
                // on.
                report.ConfirmationCallback();
            }
            string[] listed = null;
            // listed would be set if the dialog showed; it staying null proves the ignored file
            // was not offered.
            using (AnswerNewFiles(files => listed = files))
            using (var found = new Watch<FilesFoundMessage>(m => m.FilesFoundType == FilesFoundType.Startup))
            using (var upload = new Watch<FilesNeedUploadingMessage>())
            {
                Engine.Synchronize(rule);
                Assert.Equal(new[] { big }, found.Next().FileNames);
                Assert.Null(listed);
                // Any(0) checks, without waiting, that no upload request was published.
                Assert.False(upload.Any(0));
            }
        }

        [Fact]
        public void A_folder_that_disappears_goes_offline_and_its_files_are_found_again_when_it_comes_back()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var known = Engine.Write(rule.LocalFolder, "known.txt");
            // The file is recorded under entry "1", so the engine counts it as already sent.
            Known(rule, known, "1");
            var away = rule.LocalFolder + "-away";
            using (var status = new Watch<FolderStatusChangedMessage>(m => m.Folder == rule.LocalFolder))
            using (var found = new Watch<FilesFoundMessage>(m => m.FilesFoundType == FilesFoundType.Offline))
            using (var uploaded = new Watch<FileUploadStatusMessage>(m => m.UploadStatus == UploadStatus.FileFinishedSuccessfully))
            {
                Engine.Synchronize(rule);
                Assert.True(status.Next().IsAccessible);
                // Moving the folder away makes it inaccessible, which the engine reports as a
                // status change.
                Directory.Move(rule.LocalFolder, away);
                Assert.False(status.Next().IsAccessible);
                Directory.Move(away, rule.LocalFolder);
                Assert.True(status.Next().IsAccessible);
                // Once the folder is back, the engine looks through its files again and reports
                // the known file as found, with type Offline.
                Assert.Equal(new[] { known }, found.Next().FileNames);
                // Watched again: a new file goes up as at any time.
                var added = Engine.Write(rule.LocalFolder, "added.txt");
                Assert.Equal(added, uploaded.Next().FileName);
            }
        }
    }
}
