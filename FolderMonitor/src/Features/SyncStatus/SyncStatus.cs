namespace FolderMonitor.Features.SyncStatus
{
    /// <summary>
    /// Upload state of a file or folder; None means no state has been set.
    /// </summary>
    public enum SyncStatus
    {
        None,
        Uploaded,
        Pending,
        InProgress,
        Offline,
        Failed,
        Ignored
    }
}
