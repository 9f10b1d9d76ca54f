namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    /// <summary>
    /// If a file upload rule is processes, this object serves as containing the state of that upload. It contains whether the file needs to be
    /// uploaded (NeedsUploading), and the ID of the uploaded notebook entry for cases of updated files (EntryId).
    /// </summary>
    public class SnapshotInfo
    {
        /// <summary>
        /// Null when the file has never been uploaded, and a new entry is then created.
        /// </summary>
        public string EntryId { get; private set; }
        public bool NeedsUploading { get; private set; }

        public SnapshotInfo(string entryId, bool needsUploading)
        {
            EntryId = entryId;
            NeedsUploading = needsUploading;
        }
    }
}
