/*
 * Drives folder watching from messages on the hub, since the constructor only subscribes and never
 * starts anything itself. A configuration change that requires a restart, or any synchronize
 * request, rebuilds the watchers. The old ones are closed, the engine stops there if no user id is
 * set, and otherwise enabled rules are merged per local folder and one watcher is started for
 * each. Files the watchers report at start are gathered into one Startup FilesFoundMessage. Error
 * reports become a notification whose accept action records the failed files as ignored in the
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models.Messages;
using NLog;
using Logger = NLog.Logger;
using FolderMonitor.Engine.Infrastructure.Cfg;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public class MonitorEngine : IMonitorEngine
    {
        private readonly ITinyMessengerHub _messengerHub;
        private readonly IConfigurationManager _configurationManager;
        private readonly IFolderSnapshotManager _folderSnapshotManager;
        /// <summary>
        /// Holds the watchers started by the last restart so the next restart can close them before
        /// creating new ones.
        /// </summary>
        private readonly IList<FolderWatcher> _folderWatchers = new List<FolderWatcher>();
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public MonitorEngine(
            ITinyMessengerHub messengerHub, 
            IConfigurationManager configurationManager,
            IFolderSnapshotManager folderSnapshotManager
        )
        {
            _messengerHub = messengerHub;
            _configurationManager = configurationManager;
            _folderSnapshotManager = folderSnapshotManager;
            _messengerHub.Subscribe<GenericTinyMessage<ConfigurationChangedMessage>>(OnConfigurationChanged);
            _messengerHub.Subscribe<GenericTinyMessage<SynchronizeMessage>>(OnSynchronize);
            _messengerHub.Subscribe<GenericTinyMessage<ErrorReportMessage>>(OnErrorReport);
        }

        private void OnErrorReport(GenericTinyMessage<ErrorReportMessage> msg)
        {
            var sb = new StringBuilder();

            // A count of exactly 1 picks the singular sentence; any other count is written into
            // the plural one, e.g. 3 gives "3 files were not uploaded".
            if (msg.Content.Errors.Count == 1)
            {
                sb.AppendLine("During a batch upload, one file was not uploaded because of the error listed below. Do you want the file to be ignored in the future?");
            }
            else
            {
                sb.AppendLine($"During a batch upload, {msg.Content.Errors.Count} files were not uploaded because of the errors listed below. Do you want these files to be ignored in the future?");
            }

            sb.AppendLine();
            var errors = msg.Content.Errors;

            foreach (var i in errors)
            {
                sb.AppendLine("Rule: " + i.Rule.Description);
                sb.AppendLine("File: " + i.FileName);
                // Files still queued when a batch failed were not tried and carry no message.
                sb.AppendLine("Error: " + i.ErrorMessage?.TrimEnd());
            }

            // The callback runs only if the user accepts the notification, and it marks every
            // listed file as ignored.
            var showNotificationMessage = new ShowNotificationMessage("Errors while uploading", sb.ToString(), msg.Content, true, () =>
            {
                // Grouping by rule gives one AddFilesToSnapshot call per rule; e.g. two failures
                // under rule A and one under B make two calls.
                foreach(var errorByRule in errors.GroupBy(e => e.Rule))
                {
                    // LastModified is read from disk when the user accepts, not when the upload
                    // failed, and EntryId is left null.
                    _folderSnapshotManager.AddFilesToSnapshot(errorByRule.Key, errorByRule.Select(error => new FileSnapshot
                    {
                        EntryId = null,
                        FileName = error.FileName,
                        Ignore = true,
                        LastModified = new FileInfo(error.FileName).LastWriteTimeUtc
                    }));
                }
            });
            _messengerHub.Publish(showNotificationMessage.ToMessage(this));
        }

        private void RestartEngine()
        {
            Logger.Info("Starting, stopping or restarting monitor engine.");

            // Watchers are closed before the user id check, so the stop path also leaves no
            // watcher running.
            RemoveExistingFileSystemWatchers();

            var config = _configurationManager.Configuration;
            // An empty or null UserId is the stop signal: the method returns after closing
            // watchers and publishes nothing.
            if (string.IsNullOrEmpty(config.UserId))
            {
                Logger.Info($"Stopping.");
                return;
            }
            Logger.Info($"(Re)starting.");

            Logger.Debug("Figuring out the configuration of folder watchers.");
            // Maps each local folder to whether its watcher must include subdirectories, so
            // several rules on one folder share a single watcher.
            Dictionary<string, bool> watchedFolders = new Dictionary<string, bool>();
            foreach (var rule in config.UploadRules.Where(r => r.IsEnabled))
            {
                var folderStrategy = FolderStrategy.Create(rule);
                if (watchedFolders.ContainsKey(rule.LocalFolder))
                {
                    // OR-merge: if any enabled rule on the folder needs subdirectories, the shared
                    // watcher includes them; e.g. rules giving false then true yield true.
                    watchedFolders[rule.LocalFolder] |= folderStrategy.ShouldWatcherIncludeSubdirectories;
                }
                else
                {
                    watchedFolders.Add(rule.LocalFolder, folderStrategy.ShouldWatcherIncludeSubdirectories);
                }
            }
            // One message collects the files from every watcher, so the startup scan is published
            // as a single Startup batch.
            var message = new FilesFoundMessage(new string[0], FilesFoundType.Startup);
            Logger.Debug("Starting watchers...");
            _folderSnapshotManager.ClearCache();
            foreach (var pair in watchedFolders)
            {
                // The container builds each watcher, and the keys folder and monitorSubdirectories
                // are matched to FolderWatcher's constructor parameter names.
                var folderWatcher = Root.Container.Resolve<FolderWatcher>(new NamedParameterOverloads
                {
                    { "folder", pair.Key },
                    { "monitorSubdirectories", pair.Value }
                });
                // Added to the list before StartMonitoring, so a watcher whose start throws is
                // still closed by the next restart.
                _folderWatchers.Add(folderWatcher);
                var files = folderWatcher.StartMonitoring();
                if (files != null)
                {
                    message.AddBatch(files);
                }
            }
            Logger.Debug("Watchers started.");

            // The restart notice is published before the file results.
            _messengerHub.Publish(new MonitorEngineRestartedMessage().ToMessage(this));

            // With no files found, a FilesSynchronized status with an empty file name is published
            // instead of an empty FilesFoundMessage.
            if (message.FileNames.Count == 0)
            {
                _messengerHub.Publish(new FileUploadStatusMessage("", UploadStatus.FilesSynchronized).ToMessage(this));
            }
            else
            {
                _messengerHub.Publish(message.ToMessage(this));
            }
        }

        private void OnConfigurationChanged(GenericTinyMessage<ConfigurationChangedMessage> msg)
        {
            try
            {
                // Only changes flagged as needing a restart rebuild the watchers; any exception
                // from the restart is logged at Info level and goes no further.
                if (!msg.Content.RequiresEngineRestart) return;
                RestartEngine();
            }
            catch (Exception e)
            {
                Logger.Info(e.Message);
            }
        }

        private void OnSynchronize(GenericTinyMessage<SynchronizeMessage> msg)
        {
            // Unlike a configuration change, a synchronize request always restarts and catches no
            // exceptions here.
            RestartEngine();
        }

        private void RemoveExistingFileSystemWatchers()
        {
            Logger.Debug("Removing {0} folder watchers.", _folderWatchers.Count);

            foreach (FolderWatcher watcher in _folderWatchers)
            {
                watcher.Close();
            }
            _folderWatchers.Clear();
        }
    }
}
