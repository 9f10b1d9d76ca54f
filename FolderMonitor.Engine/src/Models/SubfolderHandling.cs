namespace FolderMonitor.Engine.Models
{
    /// <summary>
    ///     Defines how subfolders are processed for upload rules
    /// </summary>
    public enum SubfolderHandling
    {
        /// <summary>
        ///     Subfolders are excluded from the upload
        /// </summary>
        Exclude = 0,

        /// <summary>
        ///     Subfolders are included but files are uploaded in the context of their parent folder only
        /// </summary>
        Combine = 1,

        /// <summary>
        ///     Subfolders are included and are retained when uploading the file
        /// </summary>
        Map = 2
    }
}
