namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// Tells the rule matcher whether to upload at once or let the user choose first.
    /// </summary>
    public enum FilesFoundType
    {
        /// <summary>
        /// During startup the engine checks the snapshot config for existing files that need to be uploaded
        /// </summary>
        Startup,

        /// <summary>
        /// While the application was not running FileSystemWatcher can't record file modifications so we need to compare
        /// file timestamps agains information persisted in the snapshot config
        /// </summary>
        Offline,

        /// <summary>
        /// While application is running, new events arrive through FileSystemWatcher so we upload those immediately
        /// </summary>
        Runtime
    };
}
