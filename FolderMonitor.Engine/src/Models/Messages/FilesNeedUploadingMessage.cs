using System.Collections.Generic;
using FolderMonitor.Engine.Infrastructure.Monitoring;

namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// Files the upload queue is to send.
    /// </summary>
    public class FilesNeedUploadingMessage
    {
        public List<UploadFileInfo> NewFiles { get; private set; }

        public FilesNeedUploadingMessage(List<UploadFileInfo> newFiles)
        {
            NewFiles = newFiles;
        }
    }
}
