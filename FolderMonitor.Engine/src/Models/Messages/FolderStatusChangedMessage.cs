namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// A watched folder came online or went offline.
    /// </summary>
    public class FolderStatusChangedMessage
    {
        public string Folder { get; private set; }
        public bool IsAccessible { get; private set; }

        public FolderStatusChangedMessage(string folder, bool isAccessible)
        {
            Folder = folder;
            IsAccessible = isAccessible;
        }
    }
}
