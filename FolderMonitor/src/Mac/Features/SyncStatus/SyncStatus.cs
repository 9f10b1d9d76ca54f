/*
 * Lists seven sync states, starting with None at value zero.
 */
namespace FolderMonitor.Mac.Features.SyncStatus
{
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
