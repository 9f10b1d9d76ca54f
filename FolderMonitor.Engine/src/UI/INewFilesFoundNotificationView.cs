using System.Collections.Generic;
using FolderMonitor.Engine.Infrastructure.Monitoring;

namespace FolderMonitor.Engine.UI
{
    /// <summary>
    /// A modal dialog that splits the pending files into ones to upload and ones to ignore.
    /// </summary>
    public interface INewFilesFoundNotificationView
    {
        /// <summary>
        /// Shows the list of files found while the application was not running.
        /// </summary>
        bool ShowDialog();

        /// <summary>
        /// Files the user chose to upload.
        /// </summary>
        List<UploadFileInfo> FilesToUpload { get; }

        /// <summary>
        /// Files the user chose to ignore.
        /// </summary>
        List<UploadFileInfo> FilesToIgnore { get; }
    }
}
