/*
 * Contract for snapshot bookkeeping: scanning a folder for new files, recording per-rule file
 * snapshots, telling whether a file needs uploading, and clearing a cache.
 */
using System.Collections.Generic;
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public interface IFolderSnapshotManager
    {
        List<string> CheckFolderForNewFiles(string folder, bool monitorSubdirectories);
        void AddFilesToSnapshot(UploadRule rule, IEnumerable<FileSnapshot> snapshots);
        SnapshotInfo GetSnapshotInfo(UploadRule rule, string fileName);
        void ClearCache();
    }
}
