/*
 * Drives the snapshot cache, the rule matcher, the upload queue and the monitor engine through the
 * hub, signed in as user 10001. Each test makes its own folder and subscribes with Watch before
 * publishing or writing, then waits with Next. Logging in from the constructor also undoes a
 * previous test's logout or unreachable service URL.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>Watching, matching and the upload queue, signed in as Alice to the service stand-in.</summary>
    [Collection(EngineCollection.Name)]
    public class MonitoringTests
    {
        private readonly ServiceFixture _service;

        public MonitoringTests(ServiceFixture service)
        {
            _service = service;
            Engine.LogIn("10001", service.Url);
        }

        /// <summary>
        /// Reduces a snapshot lookup to the entry id and the upload flag, so each expectation fits
        /// in one tuple.
        /// </summary>
        private static (string, bool) Info(UploadRule rule, string file)
        {
            var info = Engine.Snapshots.GetSnapshotInfo(rule, file);
            return (info.EntryId, info.NeedsUploading);
        }

        [Fact]
        public void FolderSnapshotManager_tells_new_changed_and_ignored_files_and_keeps_them_on_disk()
        {
            var dir = Engine.NewFolder();
            var file = Engine.Write(dir, "a.txt");
            var deep = Engine.Write(Path.Combine(dir, "sub"), "b.txt");
            // Names that start with a dot or a tilde, or end in .tmp, are left out of the scan.
            foreach (var hidden in new[] { ".hidden", "~lock", "x.tmp" })
                Engine.Write(dir, hidden);
            Assert.Equal(new[] { file }, Engine.Snapshots.CheckFolderForNewFiles(dir, false));
            // With recursion the file in sub is included, and ordering by path length puts the
            // top-level file first.
            Assert.Equal(new[] { file, deep }, Engine.Snapshots.CheckFolderForNewFiles(dir, true).OrderBy(f => f.Length));

            var rule = Engine.Rule(dir);
            // A file the snapshot has never seen has no entry id and needs uploading.
            Assert.Equal((null, true), Info(rule, file));
            var time = new FileInfo(file).LastWriteTimeUtc;
            Engine.Snapshots.AddFilesToSnapshot(rule, new[] { new FileSnapshot { FileName = file, EntryId = "e1", LastModified = time } });
            Assert.Equal(("e1", false), Info(rule, file));
            // A write time later than the recorded one marks the file as changed again, and its
            // entry id is kept.
            File.SetLastWriteTimeUtc(file, time.AddMinutes(1));
            Assert.Equal(("e1", true), Info(rule, file));
            // An ignored record with the new time clears the need without losing e1. ClearCache
            // makes the answer come from the cache file on disk.
            Engine.Snapshots.AddFilesToSnapshot(rule, new[] { new FileSnapshot { FileName = file, Ignore = true, LastModified = time.AddMinutes(1) } });
            Engine.Snapshots.ClearCache();
            Assert.Equal(("e1", false), Info(rule, file));
            Assert.True(File.Exists(PathsManager.GetFolderCacheFileName(rule)));
        }

        [Fact]
        public void RuleMatcher_publishes_runtime_files_that_need_uploading_with_the_first_matching_rule()
        {
            var dir = Engine.NewFolder();
            var pdfRule = Engine.Rule(dir);
            // Only the first rule has a filter. The second has none and matches anything in the
            // folder.
            pdfRule.FileFilters = new List<Guid> { new Guid("f93e825f-669a-4a12-b6c8-0ee60f87e8fa") };
            var anyRule = Engine.Rule(dir);
            Engine.Config.UploadRules = new List<UploadRule> { pdfRule, anyRule };
            var pdf = Engine.Write(dir, "matched.pdf");
            var txt = Engine.Write(dir, "matched.txt");
            var known = Engine.Write(dir, "known.txt");
            var elsewhere = Engine.Write(Engine.NewFolder(), "elsewhere.txt");
            // known.txt is recorded with its current write time, so it needs no upload, and
            // elsewhere.txt lies under no rule.
            Engine.Snapshots.AddFilesToSnapshot(anyRule, new[] { new FileSnapshot { FileName = known, LastModified = new FileInfo(known).LastWriteTimeUtc } });

            using (var upload = new Watch<FilesNeedUploadingMessage>())
            using (var done = new Watch<FileUploadStatusMessage>(m => m.UploadStatus == UploadStatus.TaskFinishedSuccessfully))
            {
                Engine.Hub.Publish(new FilesFoundMessage(new[] { pdf, txt, known, elsewhere }, FilesFoundType.Runtime).ToMessage(this));
                // Each file gets the first matching rule in list order: the pdf goes to the
                // filtered rule and the txt to the open one.
                Assert.Equal(new[] { (pdf, pdfRule), (txt, anyRule) }, upload.Next().NewFiles.Select(f => (f.FileName, f.Rule)));
                done.Next();
            }
        }

        /// <summary>
        /// Publishes the files for upload and gives back the rule's counters and status after each
        /// change, until the task has ended and the rule monitors again.
        /// </summary>
        private static string[] Upload(UploadRule rule, UploadStatus end, params string[] files)
        {
            var states = new ConcurrentQueue<string>();
            // Every status change is recorded, but only the return to Monitoring passes the
            // filter, so monitoring.Next waits for the rule to come back.
            using (var monitoring = new Watch<RuleStatusChangedMessage>(m =>
            {
                states.Enqueue($"{m.Rule.FilesCount}/{m.Rule.Progress} {m.Rule.Status}");
                return m.Rule.Status == RuleStatus.Monitoring;
            }))
            using (var done = new Watch<FileUploadStatusMessage>(m => m.UploadStatus == end))
            {
                Engine.Hub.Publish(new FilesNeedUploadingMessage(files.Select(f => new UploadFileInfo(f, null, rule)).ToList()).ToMessage(typeof(MonitoringTests)));
                // Waiting for the end status and then for Monitoring makes the state list complete
                // before it is read.
                done.Next();
                monitoring.Next();
            }
            return states.ToArray();
        }

        [Fact]
        public void UploadQueue_skips_duplicates_counts_the_rules_files_and_records_the_uploads()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var a = Engine.Write(rule.LocalFolder, "queued-a.txt");
            var b = Engine.Write(rule.LocalFolder, "queued-b.txt");
            var gone = Path.Combine(rule.LocalFolder, "deleted-before-its-turn.txt");
            // States read FilesCount/Progress. The duplicate a is skipped, so 3 files are queued.
            // Only two uploads advance Progress, because the missing file adds no step, and then
            // the counters reset to 0/0.
            Assert.Equal(new[] { "1/0 Syncing", "2/0 Syncing", "3/0 Syncing", "3/1 Syncing", "3/2 Syncing", "0/0 Monitoring" },
                Upload(rule, UploadStatus.TaskFinishedSuccessfully, a, a, b, gone));
            // Exactly one entry named queued-a.txt exists on the service, so the duplicate was not
            // sent twice.
            Assert.Single(_service.State()["notebooks"].SelectMany(n => n["entries"]).Select(e => (string)e["fileName"]), "queued-a.txt");
            var (entryId, needsUploading) = Info(rule, b);
            Assert.Equal("queued-b.txt", (string)_service.Entry(entryId)["fileName"]);
            Assert.False(needsUploading);
        }

        [Fact]
        public void UploadQueue_returns_the_rule_to_monitoring_when_the_service_cannot_be_reached()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            var file = Engine.Write(rule.LocalFolder, "unsent.txt");
            // Logging in again with a service URL that cannot be reached makes the task fail, yet
            // the rule still returns to Monitoring at 0/0.
            Engine.LogIn("10001", "http://127.0.0.1:1");
            Assert.Equal(new[] { "1/0 Syncing", "0/0 Monitoring" }, Upload(rule, UploadStatus.TaskFailed, file));
        }

        [Fact]
        public void MonitorEngine_uploads_a_file_created_in_a_watched_folder_after_it_settles_and_stops_without_a_user()
        {
            var rule = Engine.Rule(Engine.NewFolder());
            using (var found = new Watch<FilesFoundMessage>(m => m.FilesFoundType == FilesFoundType.Runtime))
            using (var uploaded = new Watch<FileUploadStatusMessage>(m => m.UploadStatus == UploadStatus.FileFinishedSuccessfully))
            {
                // Synchronize makes this the only rule and restarts the engine, so the folder is
                // watched.
                Engine.Synchronize(rule);
                var clock = Stopwatch.StartNew();
                var file = Engine.Write(rule.LocalFolder, "watched.txt");
                Assert.Equal(new[] { file }, found.Next().FileNames);
                // The lower bound shows a new file is held back for about five seconds before it
                // is reported.
                Assert.InRange(clock.Elapsed.TotalSeconds, 4.9, 15);
                Assert.Equal(file, uploaded.Next().FileName);
                Assert.NotNull(Info(rule, file).Item1);
            }
            // After logout nothing is reported within seven seconds, longer than that delay.
            Engine.LogOut();
            using (var found = new Watch<FilesFoundMessage>(m => m.FileNames.Any(f => f.EndsWith("unwatched.txt"))))
            {
                Engine.Write(rule.LocalFolder, "unwatched.txt");
                Assert.False(found.Any(7));
            }
        }
    }
}
