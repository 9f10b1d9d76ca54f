namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// Asks the engine to restart its watchers and look for pending files.
    /// </summary>
    public class SynchronizeMessage
    {
    }
}
