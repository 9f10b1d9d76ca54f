/*
 * Watches one folder for files that become ready to upload and publishes their state through the
 * messenger hub. A background worker polls every 500 ms to see whether the folder exists; it tears
 * the watcher down when the folder vanishes and restarts monitoring when it returns. Created,
 * changed and renamed files go into `_changeEvents`. A single timer later releases each entry once
 * it has been quiet for `Settling` milliseconds and the file can be opened exclusively for
 * writing. After a watcher error or an unexplained rename, the normal handlers are swapped for a
 * failsafe that waits for 5 s of silence and then rescans the whole folder. CS4014, the warning
 * about a call that is not awaited, is turned off for the file.
 */
#pragma warning disable 4014
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models.Messages;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
	class FolderWatcher
	{
		/// <summary>
		/// Quiet period in milliseconds a file must go without new events before it is considered
		/// for upload.
		/// </summary>
		private const int Settling = 5000;

		private readonly string _folder;
		private readonly bool _monitorSubdirectories;
		private readonly ITinyMessengerHub _messengerHub;
		private readonly IFolderSnapshotManager _folderSnapshotManager;
		private readonly IPlatformServices _platformServices;

		private FileSystemWatcher _watcher;
		/// <summary>
		/// Starts true, so the poller only acts on a change of state; it is read and written by the
		/// poller thread.
		/// </summary>
		private bool _isAccessible = true;
		private readonly BackgroundWorker _folderAvailabilitySniffer = new BackgroundWorker();
		/// <summary>
		/// Pending files keyed by full path; every access locks the dictionary itself, since
		/// watcher callbacks, pooled tasks and the timer all touch it.
		/// </summary>
		private readonly Dictionary<string, ChangeEvent> _changeEvents = new Dictionary<string, ChangeEvent>();
		private readonly Timer _processEventsTimer;
		/// <summary>
		/// Non-null only while the failsafe is pending; guarded by `lock (this)`.
		/// </summary>
		private Timer _failsafeTimer;
		private readonly IConfigurationManager _configurationManager = Root.Container.Resolve<IConfigurationManager>();

		private IEnumerable<Models.UploadRule> Rules
		{
			// Read from the live configuration on every use, so rule edits apply to the next
			// created file.
			get { return _configurationManager.Configuration.UploadRules; }
		}

		public FolderWatcher(string folder, bool monitorSubdirectories, ITinyMessengerHub messengerHub, IFolderSnapshotManager folderSnapshotManager, 
			IPlatformServices platformServices)
		{
			_folder = folder;
			_monitorSubdirectories = monitorSubdirectories;
			_messengerHub = messengerHub;
			_folderSnapshotManager = folderSnapshotManager;
			_platformServices = platformServices;

			// Created disabled; only `ResetChangeEventsTimer` arms it.
			_processEventsTimer = new Timer(ProcessChangeEvents, this, Timeout.Infinite, Timeout.Infinite);
		}

		public List<string> StartMonitoring()
		{
			Logger.Debug("Starting monitoring of folder {0} {1} subdirectories...", _folder, _monitorSubdirectories ? "with" : "without");

			// `StartMonitoring` is called again by `MonitorFolder` when the folder comes back
			// online; the `IsBusy` check keeps the poller and its `DoWork` handler from being
			// added twice.
			if (!_folderAvailabilitySniffer.IsBusy)
			{
				_folderAvailabilitySniffer.WorkerSupportsCancellation = true;
				_folderAvailabilitySniffer.DoWork += MonitorFolder;
				_folderAvailabilitySniffer.RunWorkerAsync();
			}

			if (!Directory.Exists(_folder))
			{
				Logger.Warn("Folder {0} is not accessible", _folder);
				_messengerHub.Publish(new FolderStatusChangedMessage(_folder, false).ToMessage(this));
				// Returns null rather than an empty list when the folder is missing; the poller
				// later sees it absent, marks it offline and restarts once it appears.
				return null;
			}

			_messengerHub.Publish(new FolderStatusChangedMessage(_folder, true).ToMessage(this));
			// The snapshot is taken before the watcher starts, so files that arrived while the
			// folder was unwatched are returned to the caller.
			var files = _folderSnapshotManager.CheckFolderForNewFiles(_folder, _monitorSubdirectories);

			SetupWatcher();

			Logger.Debug("Monitoring started.");

			return files;
		}

		private void SetupWatcher()
		{
			Logger.Debug("Setting up watcher...");

			_watcher = new FileSystemWatcher(_folder)
			{
				InternalBufferSize = 16384,
				NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite,
				IncludeSubdirectories = _monitorSubdirectories
			};
			_watcher.Created += FileCreatedOrChanged;
			_watcher.Changed += FileCreatedOrChanged;
			_watcher.Deleted += FileDeleted;
			_watcher.Renamed += FileRenamed;
			_watcher.Error += FileError;
			_watcher.EnableRaisingEvents = true;

			Logger.Debug("Watcher set up.");
		}

		private void DestroyWatcher()
		{
			lock (this)
			{
				if (_watcher != null)
				{
					_watcher.EnableRaisingEvents = false;
					_watcher.Dispose();
					_watcher = null;
				}
				// A pending failsafe belonged to the watcher just dropped: a new watcher starts
				// with the normal handlers and its own scan.
				_failsafeTimer?.Dispose();
				_failsafeTimer = null;
			}
		}

		/// <summary>
		/// A path qualifies only if it still exists, is not a directory and passes the platform's
		/// hidden/system check, so files deleted before processing are dropped.
		/// </summary>
		private bool IsUploadableFile(string pathname)
		{
			var file = new FileInfo(pathname);
			if (!file.Exists)
				return false;

			if ((file.Attributes & FileAttributes.Directory) != 0)
				return false;

			if (!_platformServices.IsFileNotHiddenOrSystem(file))
				return false;

			return true;
		}

		async void FileCreatedOrChanged(object sender, FileSystemEventArgs e)
		{
			await Task.Run(() =>
			{
				try
				{
					// A created-file notice goes out only when some upload rule matches the path;
					// the change is still coalesced below either way.
					if (e.ChangeType == WatcherChangeTypes.Created && IsUploadableFile(e.FullPath))
					{
						var rule = Rules.FirstOrDefault(r => r.Matches(e.FullPath));
						if (rule != null)
						{
							_messengerHub.PublishAsync(new FileCreatedMessage(e.FullPath).ToMessage(this));
						}
					}

					// A new or changed directory may already hold files, so it is rescanned and
					// each new file is queued individually.
					if (Directory.Exists(e.FullPath))
					{
						Logger.Info("Folder created or changed: {0}", e.FullPath);
						var files = _folderSnapshotManager.CheckFolderForNewFiles(e.FullPath, _monitorSubdirectories);
						if (files.Count > 0)
						{
							foreach (var file in files)
							{
								Logger.Info("Found new file: {0}", file);
								CoalesceChangeEvent(file);
							}
						}
					}
					else if (File.Exists(e.FullPath))
					{
						CoalesceChangeEvent(e.FullPath);
					}
				}
				catch (Exception ex)
				{
					Logger.Info(ex.Message);
				}
			});
		}

		/// <summary>
		/// Handles a file that was still locked when its settle time ran out. It waits on a pooled
		/// thread until the file opens, publishes it on its own, and removes its entry in
		/// `finally`, so the entry goes even if publishing throws.
		/// </summary>
		async void QueueForUploadAsync(string pathname)
		{
			await Task.Run(()=>
				{
					try
					{
						EnsureFileIsAccessible(pathname);
						Logger.Info("File ready to be uploaded: {0}", pathname);

						_messengerHub.Publish(new FilesFoundMessage(pathname).ToMessage(this));
					}
					catch (Exception e)
					{
						Logger.Info(e.Message);
					}
					finally
					{
						lock (_changeEvents)
						{
							_changeEvents.Remove(pathname);
						}
					}
			});
		}

		/// <summary>
		/// Repeated events on one path only refresh its `EventTime`, so a file that keeps being
		/// written keeps postponing itself until it has been quiet for `Settling` ms.
		/// </summary>
		private void CoalesceChangeEvent(string pathname)
		{
			try
			{
				if (!IsUploadableFile(pathname))
					return;

				lock (_changeEvents)
				{
					ChangeEvent changeEvent;
					if (_changeEvents.TryGetValue(pathname, out changeEvent))
					{
						changeEvent.EventTime = DateTime.Now;
					}
					else
					{
						_changeEvents.Add(pathname, new ChangeEvent());
					}
				}
				
				_messengerHub.Publish(new FileChangedMessage(pathname).ToMessage(this));
			}
			finally
			{
				// In `finally` so the timer is re-armed even when the file is rejected or
				// publishing throws.
				ResetChangeEventsTimer();
			}
		}

		/// <summary>
		/// Arms the timer for the oldest entry that is not already being processed. For example, if
		/// that entry's event is 1200 ms old, it fires in 5000 - 1200 = 3800 ms; if the event is
		/// 7000 ms old, the Math.Max clamp makes it fire at once.
		/// </summary>
		private void ResetChangeEventsTimer()
		{
			try
			{
				lock (_changeEvents)
				{
					DateTime? earliestEvent = _changeEvents.Count == 0 
						? null 
						: _changeEvents.Min(kvp => kvp.Value.IsProcessing ? DateTime.MaxValue : kvp.Value.EventTime);

					if (earliestEvent.HasValue && earliestEvent.Value != DateTime.MaxValue)
					{
						var time = (int)(DateTime.Now - earliestEvent).Value.TotalMilliseconds;
						var timeToProcessEvents = Math.Max(Settling - time, 0);
						_processEventsTimer.Change(timeToProcessEvents, Timeout.Infinite);
					}
					else
					{
						_processEventsTimer.Change(Timeout.Infinite, Timeout.Infinite);
					}
				}
			}
			catch (Exception e)
			{
				Logger.Info(e.Message);
			}
		}

		/// <summary>
		/// Each due entry ends up in one of three places: dropped if no longer uploadable, batched
		/// if it opens exclusively now, or handed to `QueueForUploadAsync` if still locked.
		/// </summary>
		private void ProcessChangeEvents()
		{
			try
			{
				var fileToUpload = new List<string>();
				var ignorableFiles = new List<string>();
				var earliestEventTime = DateTime.Now - TimeSpan.FromMilliseconds(Settling);

				lock (_changeEvents)
				{
					foreach (var ce in _changeEvents)
					{
						if (!ce.Value.IsProcessing && ce.Value.EventTime < earliestEventTime)
						{
							if (!IsUploadableFile(ce.Key))
								ignorableFiles.Add(ce.Key);
							else
							{
								if (FileIsAccessible(ce.Key))
									fileToUpload.Add(ce.Key);
								else
								{
									// Marked before queuing so later passes and the timer
									// calculation skip it while the background wait runs.
									ce.Value.IsProcessing = true;
									QueueForUploadAsync(ce.Key);
								}
							}
						}
					}
				}

				lock (_changeEvents)
				{
					foreach (var item in ignorableFiles)
					{
						_changeEvents.Remove(item);
					}
				}

				if (fileToUpload.Count > 0)
				{
					lock (_changeEvents)
					{
						foreach(var file in fileToUpload)
						{
							_changeEvents.Remove(file);
						}
					}
					// All files ready in this pass go out as one runtime message.
					_messengerHub.Publish(new FilesFoundMessage(fileToUpload, FilesFoundType.Runtime).ToMessage(this));
				}

			}
			catch (Exception e)
			{
				Logger.Info(e.Message);
			}
			finally
			{
				// Re-arms for entries that were not yet due, or stops the timer when none remain.
				ResetChangeEventsTimer();
			}
		}

		/// <summary>
		/// Timer callback; `state` is the instance passed when the timer was created.
		/// </summary>
		private static void ProcessChangeEvents(object state)
		{
			(state as FolderWatcher).ProcessChangeEvents();
		}

		async void FileDeleted(object sender, FileSystemEventArgs e)
		{
			await Task.Run(() =>
				{
					try
					{
						Logger.Info("File deleted: {0}", e.FullPath);
						_messengerHub.Publish(new FileDeletedMessage(e.FullPath).ToMessage(this));
					}
					catch (Exception ex)
					{
						Logger.Info(ex.Message);
					}
			});
		}

		private bool IsSubdirectory(string parent, string sub)
		{
			// The trailing separator keeps a sibling with a longer name from matching: "C:\data2\"
			// does not start with "C:\data\". A folder also counts as its own subdirectory. The
			// comparison ignores case.
			return (sub + Path.DirectorySeparatorChar).StartsWith(parent + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase);
		}

		async void FileRenamed(object sender, RenamedEventArgs e)
		{
			await Task.Run(() =>
				{
					try
					{
						// Checking that the old path is gone filters out rename events that do not
						// reflect a completed move.
						if (Directory.Exists(e.FullPath) && !Directory.Exists(e.OldFullPath))
						{
							Logger.Info("Folder renamed:\n{0}\n{1}", e.FullPath, e.OldFullPath);
							// Same parent means a plain rename; a different parent is reported as
							// deletion of the old path.
							if (Object.Equals(Path.GetDirectoryName(e.FullPath), Path.GetDirectoryName(e.OldFullPath)))
								_messengerHub.Publish(new FileRenamedMessage(e.FullPath, e.OldFullPath).ToMessage(this));
							else
							{
								_messengerHub.Publish(new FileDeletedMessage(e.OldFullPath).ToMessage(this));
							}

							// Files inside the renamed folder are rescanned only if its new parent
							// lies within the watched folder.
							if (IsSubdirectory(_folder, Path.GetDirectoryName(e.FullPath)))
							{
								var files = _folderSnapshotManager.CheckFolderForNewFiles(e.FullPath, _monitorSubdirectories);
								if (files.Count > 0)
								{
									_messengerHub.Publish(new FilesFoundMessage(files, FilesFoundType.Runtime).ToMessage(this));
								}
							}
						}
						else if (File.Exists(e.FullPath) && !File.Exists(e.OldFullPath))
						{
							Logger.Info("File renamed:\n{0}\n{1}", e.FullPath, e.OldFullPath);
							if (Object.Equals(Path.GetDirectoryName(e.FullPath), Path.GetDirectoryName(e.OldFullPath)))
							{
								_messengerHub.Publish(new FileRenamedMessage(e.FullPath, e.OldFullPath).ToMessage(this));
								CoalesceChangeEvent(e.FullPath);
							}
							else
							{
								_messengerHub.Publish(new FileDeletedMessage(e.OldFullPath).ToMessage(this));
								if (IsSubdirectory(_folder, Path.GetDirectoryName(e.FullPath)))
									CoalesceChangeEvent(e.FullPath);
							}
						}
						else
						{
							// Neither branch explains the event, so the watcher's view is treated
							// as unreliable and a full rescan is scheduled.
							Logger.Info("Invalid rename:\n{0}\n{1}", e.FullPath, e.OldFullPath);
							SetupFailsafeWatcher();
						}
					}
					catch (Exception ex)
					{
						Logger.Info(ex.Message);
					}
			});
		}

		void FileError(object sender, ErrorEventArgs e)
		{
			try
			{
				Logger.Info("File watcher error: {0}\n", e.GetException().Message);
				SetupFailsafeWatcher();
			}
			catch (Exception ex)
			{
				Logger.Info(ex.Message);
			}
		}

		private bool FileIsAccessible(string pathname)
		{
			try
			{
				// Opening for write with `FileShare.None` fails while another process still holds
				// the file; any failure counts as not ready.
				using (File.Open(pathname, FileMode.Open, FileAccess.Write, FileShare.None))
				{
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Retries every 300 ms until an exclusive write open succeeds or the path or permission
		/// error shows waiting cannot help.
		/// </summary>
		private void EnsureFileIsAccessible(string pathname)
		{
			while (true)
			{
				try
				{
					using (File.Open(pathname, FileMode.Open, FileAccess.Write, FileShare.None))
					{
					}
					break;
				}
				catch (DirectoryNotFoundException) 
				{
					break;
				}
				catch (FileNotFoundException) 
				{
					break;
				}
				// A read-only file never opens for writing; it is read for the upload as it is.
				catch (UnauthorizedAccessException)
				{
					break;
				}
				catch
				{
					Thread.Sleep(TimeSpan.FromMilliseconds(300));
				}
			}
		}

		/// <summary>
		/// Runs on the background worker until `CancelAsync` from `Close` sets
		/// `CancellationPending`, checked once per 500 ms poll.
		/// </summary>
		private void MonitorFolder(object sender, DoWorkEventArgs e)
		{
			while (!_folderAvailabilitySniffer.CancellationPending)
			{
				if (Directory.Exists(_folder))
				{
					if (!_isAccessible)
					{
						Logger.Info("Folder {0} has come online.", _folder);

						_isAccessible = true;
						// Reuses the normal start path; files found after the outage are published
						// as offline arrivals.
						var files = StartMonitoring();
						if (files != null && files.Count > 0)
						{
							_messengerHub.Publish(new FilesFoundMessage(files, FilesFoundType.Offline).ToMessage(this));
						}
					}
				}
				else
				{
					if (_isAccessible)
					{
						Logger.Info("Folder {0} has gone offline.", _folder);

						_isAccessible = false;
						DestroyWatcher();
						_messengerHub.Publish(new FolderStatusChangedMessage(_folder, false).ToMessage(this));
					}
				}

				Thread.Sleep(500);
			}
		}

		/// <summary>
		/// Stops the watcher and pending failsafe, disposes the settle timer, and asks the poller
		/// to exit after its current sleep.
		/// </summary>
		public void Close()
		{
			Logger.Debug("Monitoring of folder {0} has been stopped.", _folder);

			DestroyWatcher();
			_processEventsTimer.Dispose();
			_folderAvailabilitySniffer.CancelAsync();
		}

		void SetupFailsafeWatcher()
		{
			const int TimerSetting = 5000;

			lock (this)
			{
				// Only one failsafe is set up at a time; further errors while it is pending just
				// leave it in place.
				if (_failsafeTimer == null)
				{
					Logger.Debug("Setting up failsafe watcher...");

					lock (_watcher)
					{
						_watcher.Created -= FileCreatedOrChanged;
						_watcher.Changed -= FileCreatedOrChanged;
						_watcher.Deleted -= FileDeleted;
						_watcher.Renamed -= FileRenamed;

						_watcher.Created += FailsafeWatcher;
						_watcher.Changed += FailsafeWatcher;
						_watcher.Deleted += FailsafeWatcher;
						_watcher.Renamed += FailsafeWatcher;
					}

					// Fires after 5 s unless `FailsafeWatcher` pushes it back.
					_failsafeTimer = new Timer(OnFailsafeTimer, this, TimerSetting, Timeout.Infinite);

					Logger.Debug("Failsafe watcher set up.");
				}
			}
		}

		void RestoreDefaultWatcher()
		{
			lock (_watcher)
			{
				_watcher.Created -= FailsafeWatcher;
				_watcher.Changed -= FailsafeWatcher;
				_watcher.Deleted -= FailsafeWatcher;
				_watcher.Renamed -= FailsafeWatcher;

				_watcher.Created += FileCreatedOrChanged;
				_watcher.Changed += FileCreatedOrChanged;
				_watcher.Deleted += FileDeleted;
				_watcher.Renamed += FileRenamed;
			}
		}

		/// <summary>
		/// Swaps the normal handlers back in and clears the timer, leaving no failsafe pending.
		/// </summary>
		void DestroyFailsafeWatcher()
		{
			lock (this)
			{
				if (_failsafeTimer != null)
				{
					RestoreDefaultWatcher();
					_failsafeTimer.Dispose();
					_failsafeTimer = null;
				}
			}
		}

		void OnFailsafeTimer()
		{
			DestroyFailsafeWatcher();
			// A deletion notice for the whole folder comes before the rescan that re-reports
			// whatever new files it finds.
			_messengerHub.Publish(new FileDeletedMessage(_folder).ToMessage(this));

			var files = _folderSnapshotManager.CheckFolderForNewFiles(_folder, _monitorSubdirectories);
			if (files.Count > 0)
			{
				_messengerHub.Publish(new FilesFoundMessage(files, FilesFoundType.Runtime).ToMessage(this));
			}
		}

		private static void OnFailsafeTimer(object state)
		{
			try
			{
				(state as FolderWatcher).OnFailsafeTimer();
			}
			catch (Exception e)
			{
				Logger.Info(e.Message);
			}
		}

		/// <summary>
		/// While the failsafe is active, every watcher event only delays the rescan by another 5 s,
		/// so it runs once activity stops.
		/// </summary>
		void FailsafeWatcher(object sender, FileSystemEventArgs e)
		{
			const int TimerSetting = 5000;

			try
			{
				lock (this)
				{
					if (_failsafeTimer != null)
					{
						_failsafeTimer.Change(TimerSetting, Timeout.Infinite);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Info(ex.Message);
			}
		}

		readonly static Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Carries a single file name fixed at construction.
		/// </summary>
		class SnifferParam
		{
			public string FileName
			{
				get;
				private set;
			}

			public SnifferParam(string fileName)
			{
				FileName = fileName;
			}
		}
	}
}
