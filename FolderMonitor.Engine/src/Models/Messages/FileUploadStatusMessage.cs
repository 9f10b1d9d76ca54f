namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// A step of an upload; the file name is empty for the steps of a whole task.
    /// </summary>
    public class FileUploadStatusMessage
    {
        public string FileName { get; private set; }
        public UploadStatus UploadStatus { get; private set; }
        public string Description { get; private set; }

        public FileUploadStatusMessage(string fileName, UploadStatus uploadStatus, string description = "")
        {
            FileName = fileName;
            UploadStatus = uploadStatus;
            Description = description;
        }
    }
}
