using System.Net.Http.Handlers;

namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// How much of the file being uploaded has been sent.
    /// </summary>
    public class FileUploadProgressMessage
    {
        public string FileName { get; private set; }
        public long BytesTransferred { get; private set; }
        public long? TotalBytes { get; private set; }

        public FileUploadProgressMessage(string fileName, HttpProgressEventArgs progress)
        {
            FileName = fileName;
            BytesTransferred = progress.BytesTransferred;
            TotalBytes = progress.TotalBytes;
        }
    }
}
