namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// Status values published while uploads run, shown to the user and used to drive the
    /// interface.
    /// </summary>
    public enum UploadStatus
    {
        /// <summary>
        /// Upload of a file has started
        /// </summary>
        FileStarted,

        /// <summary>
        /// Something went wrong during the upload of a file
        /// </summary>
        FileFailed,

        /// <summary>
        /// A file has been uploaded
        /// </summary>
        FileFinishedSuccessfully,

        /// <summary>
        /// A new upload is started
        /// </summary>
        TaskStarted,

        /// <summary>
        /// Upload finished
        /// </summary>
        TaskFinishedSuccessfully,

        /// <summary>
        /// Upload has been canceled
        /// </summary>
        TaskCanceled,

        /// <summary>
        /// Cannot upload all or some files
        /// </summary>
        TaskFailed,

        /// <summary>
        /// No new files to upload
        /// </summary>
        FilesSynchronized
    }
}
