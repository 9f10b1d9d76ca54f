namespace FolderMonitor.Engine.Infrastructure.WebService
{
    /// <summary>
    /// Has no members. The queue does all its work from its message subscriptions.
    /// </summary>
    public interface IUploadQueue
    {
    }
}
