/*
 * Decides which found files need uploading. For each FilesFoundMessage, every file is given to the
 * first configured rule whose Matches accepts it, and the snapshot manager reports whether it
 * needs uploading and any existing entry id. Runtime finds are published at once as a
 * FilesNeedUploadingMessage. Startup and Offline finds go to a dialog on the main thread, where
 * files the user ignores are stored as ignored snapshots per rule and chosen files are published
 * for upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Engine.UI;
using NLog;
using Logger = NLog.Logger;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public class RuleMatcher : IRuleMatcher
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IConfigurationManager _configurationManager;
        private readonly ITinyMessengerHub _messengerHub;
        private readonly IFolderSnapshotManager _folderSnapshotManager;
        private readonly IPlatformServices _platformServices;
        /// <summary>
        /// Re-read from the configuration manager on each access rather than cached, so later
        /// messages use the rules current at that moment.
        /// </summary>
        private IEnumerable<UploadRule> Rules => _configurationManager.Configuration.UploadRules;

        public RuleMatcher(IConfigurationManager configurationManager, ITinyMessengerHub messengerHub, IFolderSnapshotManager folderSnapshotManager, IPlatformServices platformServices)
        {
            _platformServices = platformServices;
            _configurationManager = configurationManager;
            _messengerHub = messengerHub;
            _folderSnapshotManager = folderSnapshotManager;
            _messengerHub.Subscribe<GenericTinyMessage<FilesFoundMessage>>(OnNewFilesFound);
        }

        /// <summary>
        /// Called when new files have been detected
        /// </summary>
        private void OnNewFilesFound(GenericTinyMessage<FilesFoundMessage> msg)
        {
            var filesList = new List<UploadFileInfo>();

            Logger.Debug("Checking if new files need to be uploaded.");
            foreach (string fileName in msg.Content.FileNames)
            {
                // Rule order matters: the first matching rule wins, so a file covered by two rules
                // is handled only under the earlier one.
                var rule = Rules.FirstOrDefault(r => r.Matches(fileName));
                if (rule == null)
                {
                    Logger.Debug("No rule found for file {0}. Skipping.", fileName);
                    continue;
                }
                Logger.Debug("Rule found for file {0}: {1}. Now checking snapshot.", fileName, rule.Description);

                var snapshotInfo = _folderSnapshotManager.GetSnapshotInfo(rule, fileName);
                if (!snapshotInfo.NeedsUploading)
                {
                    Logger.Debug("File already uploaded or ignored.");
                    continue;
                }
                Logger.Debug("File needs to be uploaded. {0}", snapshotInfo.EntryId == null ? "A new file will be created." : "File will be updated.");
                filesList.Add(new UploadFileInfo(fileName, snapshotInfo.EntryId, rule));
            }

            // Runtime finds skip the dialog; Startup and Offline finds both go to the user for a
            // choice.
            if (msg.Content.FilesFoundType == FilesFoundType.Runtime)
            {
                // An empty Runtime batch publishes nothing.
                if (filesList.Count <= 0) return;
                // Published when a new file is detected, not on manual or batch synchronization and not when at engine startup
                _messengerHub.Publish(new FilesNeedUploadingMessage(filesList).ToMessage(this));
                return;
            }

            // No dialog is shown when nothing needs uploading.
            if (filesList.Count == 0) return;

            Logger.Debug("Showing UI for offline files found selection.");
            // show UI for new files found while application was not running
            _platformServices.DispatchOnMainThread(() =>
            {
                // filesList is captured by the closure and passed to the view's constructor under
                // the parameter name files.
                var view = Root.Container.Resolve<INewFilesFoundNotificationView>(new NamedParameterOverloads
                {
                    { "files", filesList }
                });
                // The bool returned by ShowDialog is not checked; only the view's two lists decide
                // what happens next.
                view.ShowDialog();

                Logger.Debug("User ignored {0} files.", view.FilesToIgnore.Count);
                // Ignored files are grouped by rule, giving one AddFilesToSnapshot call per rule,
                // with LastModified read from disk at this moment and no EntryId.
                view.FilesToIgnore
                    .GroupBy(f => f.Rule)
                    .Each(group =>
                    {
                        _folderSnapshotManager.AddFilesToSnapshot(group.Key, group.Select(ignored => new FileSnapshot
                        {
                            EntryId = null,
                            FileName = ignored.FileName,
                            Ignore = true,
                            LastModified = new FileInfo(ignored.FileName).LastWriteTimeUtc
                        }));
                    });

                Logger.Debug("User chose {0} files to be uploaded.", view.FilesToUpload.Count);
                // Nothing is published when the user picks no files.
                if (view.FilesToUpload.Count > 0)
                {
                    _messengerHub.Publish(new FilesNeedUploadingMessage(view.FilesToUpload).ToMessage(this));
                }
            });
        }
    }
}
