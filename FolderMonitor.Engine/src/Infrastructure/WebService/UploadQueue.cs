/*
 * Queues files named in FilesNeedUploadingMessage and uploads them one at a time through the web
 * service client, reporting progress on the messenger hub. Each notification is handled on the
 * main thread: every new file raises its rule's FilesCount and is enqueued, then a drain starts
 * unless one is already running. The drain dequeues until the queue is empty and raises each
 * rule's Progress until it equals FilesCount. Failures are collected per file and published
 * together as one ErrorReportMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using NLog;
using Queue = System.Collections.Generic.Queue<FolderMonitor.Engine.Infrastructure.Monitoring.UploadFileInfo>;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    internal class UploadQueue : Queue, IUploadQueue
    {
        private static readonly IPlatformServices _platformServices = Root.Container.Resolve<IPlatformServices>();

        private readonly ITinyMessengerHub _messengerHub;
        private readonly IFolderSnapshotManager _snapshotManager;

        private readonly IWebServiceClient _client;
        /// <summary>
        /// Lets a repeated notification for the file being uploaded be skipped even though that
        /// file has already left the queue; it is reset to null when a drain ends.
        /// </summary>
        private string _currentlyUploadedFile;
        private bool _processingQueuedFiles;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public UploadQueue(ITinyMessengerHub messengerHub, IWebServiceClient webServiceClient, IFolderSnapshotManager snapshotManager)
        {
            _messengerHub = messengerHub;
            _snapshotManager = snapshotManager;
            _client = webServiceClient;

            messengerHub.Subscribe<GenericTinyMessage<FilesNeedUploadingMessage>>(OnFilesNeedUploading);
            messengerHub.Subscribe<GenericTinyMessage<UserLoggedInMessage>>(OnUserLoggedIn);
            messengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(OnUserLoggedOut);
        }

        private void OnUserLoggedIn(GenericTinyMessage<UserLoggedInMessage> obj)
        {
            Logger.Debug("User logged in. Upload queue started.");
        }

        private void OnUserLoggedOut(GenericTinyMessage<UserLoggedOutMessage> obj)
        {
            // The drain's catch treats a TaskCanceledException as a cancellation only when the
            // client's CancelReason is CancelAll.
            _client.CancelAll();
            Logger.Debug("User logged out. Cancelling any uploads currently in progress.");
        }

        private void OnFilesNeedUploading(GenericTinyMessage<FilesNeedUploadingMessage> msg)
        {
            _platformServices.DispatchOnMainThread(() =>
            {
                foreach (var fileNotification in msg.Content.NewFiles)
                {
                    // Files are matched by exact name against the file being uploaded and against
                    // a copy of the queued entries.
                    if (_currentlyUploadedFile == fileNotification.FileName || ToArray().Any(uf => uf.FileName == fileNotification.FileName))
                    {
                        Logger.Info("De-duplicated file notification: {0} (skipping).", fileNotification.FileName);
                    }
                    else
                    {
                        // For example, three queued files for one rule give FilesCount 3; the
                        // drain returns the rule to Monitoring once Progress reaches 3 after the
                        // third file.
                        fileNotification.Rule.FilesCount++;
                        fileNotification.Rule.Status = RuleStatus.Syncing;
                        _messengerHub.Publish(new RuleStatusChangedMessage(fileNotification.Rule).ToMessage(this));
                        Logger.Info("Enqueuing file {0} for upload.", fileNotification.FileName);
                        Enqueue(fileNotification);
                    }
                }

                // If a drain is already running, this returns at once and the running loop picks
                // up the newly queued files.
                OnChangeQueuedFiles();
            });
        }

        /// <summary>
        /// A result carrying an error is added to uploadErrors and the drain goes on to the next
        /// file. A thrown exception publishes FileFailed and then propagates to the caller. A null
        /// result ends the file with no outcome message.
        /// </summary>
        private async Task UploadQueuedFile(UploadFileInfo uploadFile, List<UploadErrorInfo> uploadErrors)
        {
            // Used as an exception filter that always returns false. The failure is published
            // while the exception is still unhandled, so the empty catch never runs and the
            // exception reaches UploadQueuedFiles.
            bool PublishFileFailed(Exception error)
            {
                _messengerHub.Publish(new FileUploadStatusMessage(uploadFile.FileName, UploadStatus.FileFailed, ExceptionHelpers.TranslateException(error)).ToMessage(this));
                return false;
            }

            Logger.Info("File {0} dequeued for upload, passing to webservice.", uploadFile.FileName);

            try
            {
                _messengerHub.Publish(new FileUploadStatusMessage(uploadFile.FileName, UploadStatus.FileStarted, "").ToMessage(this));

                var result = await _client.SendFile(uploadFile);
                if (result == null)
                    return;

                if (result.HasError == false)
                {
                    // Records the file with the server's entry id and its last write time, read
                    // once the upload has finished.
                    _snapshotManager.AddFilesToSnapshot(uploadFile.Rule, new[]
                    {
                        new FileSnapshot
                        {
                            FileName = uploadFile.FileName,
                            EntryId = result.EntryId,
                            LastModified = new FileInfo(uploadFile.FileName).LastWriteTimeUtc
                        }
                    });
                    _messengerHub.Publish(new FileUploadStatusMessage(uploadFile.FileName, UploadStatus.FileFinishedSuccessfully, "").ToMessage(this));

                    Logger.Info("File {0} uploaded.", uploadFile.FileName);
                }
                else
                {
                    _messengerHub.Publish(new FileUploadStatusMessage(uploadFile.FileName, UploadStatus.FileFailed, result.ErrorMessage).ToMessage(this));
                    uploadErrors.Add(new UploadErrorInfo
                    {
                        FileName = uploadFile.FileName,
                        Rule = uploadFile.Rule,
                        ErrorMessage = result.ErrorMessage
                    });
                    Logger.Info("File {0} failed to upload.", uploadFile.FileName);
                }

            }
            catch (Exception e) when (PublishFileFailed(e))
            {
            }
        }

        /// <summary>
        /// Any return or failure still passes through finally, which clears the queue and resets
        /// unfinished rules. So a false RefreshCachedServerInfo drops every queued file with no
        /// error report and no finish message.
        /// </summary>
        private async Task UploadQueuedFiles()
        {
            Logger.Info("Uploading queued files.");

            _messengerHub.Publish(new FileUploadStatusMessage("", UploadStatus.TaskStarted, "").ToMessage(this));
            UploadFileInfo uploadFile = null;
            var uploadErrors = new List<UploadErrorInfo>();

            try
            {
                if (!await _client.RefreshCachedServerInfo()) return;

                // Count is checked on every pass, so files enqueued during an await are uploaded
                // in this same run.
                while (Count > 0)
                {
                    uploadFile = Dequeue();
                    // Files deleted since they were queued are not uploaded, but still advance
                    // Progress, so that rule's FilesCount is matched.
                    if (File.Exists(uploadFile.FileName))
                    {
                        _currentlyUploadedFile = uploadFile.FileName;
                        await UploadQueuedFile(uploadFile, uploadErrors);
                    }
                    uploadFile.Rule.Progress++;
                    if (uploadFile.Rule.FilesCount == uploadFile.Rule.Progress)
                    {
                        uploadFile.Rule.FilesCount = uploadFile.Rule.Progress = 0;
                        uploadFile.Rule.Status = RuleStatus.Monitoring;
                    }

                    _messengerHub.Publish(new RuleStatusChangedMessage(uploadFile.Rule).ToMessage(this));
                }

                Logger.Info("Finished uploading queued files.");

                _messengerHub.Publish(new FileUploadStatusMessage("", UploadStatus.TaskFinishedSuccessfully, "").ToMessage(this));
            }
            catch (TaskCanceledException) when (_client.CancelReason == CancelReason.CancelAll)
            {
                Logger.Error("Upload canceled - skipping remaining files.");
                _messengerHub.Publish(new FileUploadStatusMessage("", UploadStatus.TaskCanceled, "").ToMessage(this));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error while executing remote call or parsing result.");
                _messengerHub.Publish(new FileUploadStatusMessage("", UploadStatus.TaskFailed, "").ToMessage(this));
                // The last dequeued file gets the translated message, and each file still queued
                // is listed without a message, so the report covers every file left undone.
                if (uploadFile != null)
                {
                    uploadErrors.Add(new UploadErrorInfo
                    {
                        FileName = uploadFile.FileName,
                        Rule = uploadFile.Rule,
                        ErrorMessage = ExceptionHelpers.TranslateException(e)
                    });

                    foreach (var f in this)
                    {
                        uploadErrors.Add(new UploadErrorInfo
                        {
                            FileName = f.FileName,
                            Rule = f.Rule
                        });
                    }
                }
                else
                {
                    // When no file was dequeued, as with a failure in RefreshCachedServerInfo,
                    // there is no file to list, so the error becomes a notification.
                    _messengerHub.Publish(new ShowNotificationMessage("Errors while uploading", ExceptionHelpers.TranslateException(e)).ToMessage(this));
                }
            }
            finally
            {
                _currentlyUploadedFile = null;
                // The queue is cleared on every outcome, so files left after a failure are
                // reported but not retried in this run. The rules of the files not done drop them
                // from their counters and return to monitoring.
                foreach (var rule in this.Select(f => f.Rule).Append(uploadFile?.Rule).Distinct())
                {
                    // Append adds null when nothing was dequeued, hence the null test. Rules
                    // already reset in the loop have equal counters and are skipped.
                    if (rule != null && rule.FilesCount != rule.Progress)
                    {
                        rule.FilesCount = rule.Progress = 0;
                        rule.Status = RuleStatus.Monitoring;
                        _messengerHub.Publish(new RuleStatusChangedMessage(rule).ToMessage(this));
                    }
                }
                Clear();
            }

            if (uploadErrors.Count > 0)
            {
                _messengerHub.PublishAsync(new ErrorReportMessage(uploadErrors).ToMessage(this));
            }
        }

        /// <summary>
        /// The flag stops a second drain from starting while one is running. It is set before the
        /// first await and cleared in finally, so an exception from the drain cannot leave it set.
        /// </summary>
        private async void OnChangeQueuedFiles()
        {
            if (_processingQueuedFiles) return;
            try
            {
                _processingQueuedFiles = true;
                await UploadQueuedFiles();
            }
            finally
            {
                _processingQueuedFiles = false;
            }
        }
    }
}
