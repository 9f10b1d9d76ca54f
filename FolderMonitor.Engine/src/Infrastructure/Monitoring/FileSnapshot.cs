/*
 * Tracks, per upload rule, which files have been seen and when they were last modified. Each rule
 * gets an in-memory dictionary keyed by file name, loaded lazily from that rule's XML cache file.
 * AddFilesToSnapshot merges entries and writes the whole dictionary back to disk, and
 * GetSnapshotInfo compares a file on disk with its stored entry. The outer cache is guarded by a
 * lock on the manager, and each per-rule dictionary by a lock on itself. ClearCache drops all
 * in-memory state, so the next access rereads the files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    /// <summary>
    /// XmlSerializer reads and writes lists of this type, so it must stay public with a
    /// parameterless constructor and settable properties.
    /// </summary>
    public class FileSnapshot
    {
        public string FileName { get; set; }
        public string EntryId { get; set; }
        public DateTime LastModified { get; set; }
        public bool Ignore { get; set; }
    }

    internal class FolderSnapshotManager : IFolderSnapshotManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ITinyMessengerHub _messenger;
        private readonly IPlatformServices _platformServices;
        /// <summary>
        /// Keyed by rule using UploadRule's own equality; each value maps a full file name to its
        /// snapshot.
        /// </summary>
        private readonly Dictionary<UploadRule, Dictionary<string, FileSnapshot>> _cache =
            new Dictionary<UploadRule, Dictionary<string, FileSnapshot>>();

        public FolderSnapshotManager(ITinyMessengerHub messenger, IPlatformServices platformServices)
        {
            _platformServices = platformServices;
            _messenger = messenger;
        }

        /// <summary>
        /// Retrieve full list of files in the directory adn all of its subdirectories
        /// </summary>
        /// <param name="folder">Directory to search</param>
        /// <param name="monitorSubdirectories">Indicate whether or not to search subdirectories</param>
        /// <returns>Full list of files</returns>
        public List<string> CheckFolderForNewFiles(string folder, bool monitorSubdirectories)
        {
            Logger.Debug("Checking directory {0} for new files. Search subdirectories: {1}", folder, monitorSubdirectories);
            var option = monitorSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            var dirInfo = new DirectoryInfo(folder);
            // Returns every file kept by NotHidden, with no comparison against any snapshot, so
            // deciding which files are new is left to the caller.
            return dirInfo.GetFiles("*.*", option).NotHidden().Select(f=>f.FullName).ToList();
        }

        private Dictionary<string, FileSnapshot> GetCachedSnapshot(UploadRule rule)
        {
            // Checked and read under the lock that ClearCache takes, so only one thread loads a
            // rule from disk and no read races a clear.
            lock (this)
            {
                if (!_cache.ContainsKey(rule))
                {
                    Logger.Debug("Cache miss, reading from disk");
                    // ToDictionary throws if the cache file holds two entries with the same
                    // FileName, and then nothing is cached. A missing file gives an empty
                    // dictionary, which is cached like any other.
                    var snapshots = GetCurrentSnapshot(rule).ToDictionary(s => s.FileName);
                    _cache.Add(rule, snapshots);
                }
                else
                {
                    Logger.Debug("Cache hit, reading from memory");
                }
                // Callers receive the shared dictionary itself, which is why they lock it before
                // reading or writing.
                return _cache[rule];
            }
        }

        private static IEnumerable<FileSnapshot> GetCurrentSnapshot(UploadRule rule)
        {
            Logger.Debug("Getting current snaphot for rule {0}", rule.Description);

            var snapshots = new List<FileSnapshot>();
            // No cache file means nothing has been saved for this rule yet, so an empty list is
            // returned.
            if (File.Exists(PathsManager.GetFolderCacheFileName(rule)))
            {
                var serializer = new XmlSerializer(typeof(List<FileSnapshot>));
                using (var fs = new FileStream(PathsManager.GetFolderCacheFileName(rule), FileMode.Open, FileAccess.Read))
                {
                    snapshots = (List<FileSnapshot>)serializer.Deserialize(fs);
                    fs.Close();
                }
            }

            Logger.Debug("Retrieved {0} file snapshots", snapshots.Count);
            return snapshots;
        }

        public void AddFilesToSnapshot(UploadRule rule, IEnumerable<FileSnapshot> snapshots)
        {
            var snapshot = GetCachedSnapshot(rule);

            foreach (var fileSnapshot in snapshots)
            {
                Logger.Debug("Adding file to snapshot for rule {0}. File added: {1}, Last modified: {2}, Ignored: {3}",
                    rule.Description, fileSnapshot.FileName, fileSnapshot.LastModified, fileSnapshot.Ignore);
                // The lock is taken per file, so another thread can interleave between files but
                // never in the middle of one update.
                lock (snapshot)
                {
                    snapshot.TryGetValue(fileSnapshot.FileName, out var existingSnapshot);
                    if (existingSnapshot != null)
                    {
                        Logger.Debug("File snapshot already found, updating.");
                        // An existing entry keeps its EntryId; only LastModified and Ignore are
                        // overwritten.
                        existingSnapshot.LastModified = fileSnapshot.LastModified;
                        existingSnapshot.Ignore = fileSnapshot.Ignore;
                    }
                    else
                    {
                        Logger.Debug("File snapshot not found, adding.");
                        snapshot.Add(fileSnapshot.FileName, fileSnapshot);
                    }
                }
            }

            // The whole dictionary is rewritten after every call, even when no snapshots were
            // passed.
            SaveFolderSnapshot(rule, snapshot);
        }

        private static void SaveFolderSnapshot(UploadRule rule, Dictionary<string, FileSnapshot> snapshot)
        {
            try
            {
                Logger.Debug("Saving snapshot for {0} files for rule {1}...", snapshot.Count, rule.Description);
                var serializer = new XmlSerializer(typeof(List<FileSnapshot>));

                var filename = PathsManager.GetFolderCacheFileName(rule);
                // FileMode.Create truncates any existing cache file before the new list is
                // written.
                using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    // Values are copied to a list under the dictionary's lock, so serialization
                    // sees a consistent set.
                    lock (snapshot)
                    {
                        serializer.Serialize(fs, snapshot.Values.ToList());
                    }

                    fs.Flush();
                    fs.Close();
                }

                Logger.Debug("Snapshot saved.");
            }
            catch (Exception ex)
            {
                // Any failure, including a null UserSubfolder raised inside
                // GetFolderCacheFileName, is rethrown as ApplicationException with the cause as
                // its inner exception.
                throw new ApplicationException("Error while writing folder cache file", ex);
            }
        }

        public SnapshotInfo GetSnapshotInfo(UploadRule rule, string fileName)
        {
            var snapshot = GetCachedSnapshot(rule);
            var info = new FileInfo(fileName);
            // Hidden or system files report no entry id and a false flag.
            if (!_platformServices.IsFileNotHiddenOrSystem(info))
            {
                return new SnapshotInfo(null,false);
            }
            lock (snapshot)
            {
                snapshot.TryGetValue(fileName, out var snap);
                // An unknown file gives a null id and true. A known file gives its EntryId, with
                // true only when the UTC write time on disk is later: stored 10:00 against 10:05
                // on disk gives true, and equal times give false.
                return snap == null ?
                    new SnapshotInfo(null, true) :
                    new SnapshotInfo(snap.EntryId, info.LastWriteTimeUtc > snap.LastModified);
            }
        }

        public void ClearCache()
        {
            // Uses the same lock as GetCachedSnapshot, so a clear cannot interleave with a load.
            // Callers still holding an old dictionary keep using it, while the next
            // GetCachedSnapshot rereads from disk.
            lock (this)
            {
                _cache.Clear();
            }
        }
    }
}
