/*
 * Turns a sync status node into the two text columns of a file list: modified date and time, and
 * short size. Directories get "--" for size, and offline directories also get "--" for date. A
 * missing plain file leaves both properties null.
 */
using System.IO;
using FolderMonitor.Infrastructure.UI;

namespace FolderMonitor.Features.SyncStatus
{
    public class FileDisplayInfo
    {
        public FileDisplayInfo(SyncStatusNode syncStatusNode)
        {
            var fileInfo = syncStatusNode.FileInfo;
            // FileInfo.Exists is false for any directory, which gets its placeholders below.
            if (!fileInfo.Exists && !syncStatusNode.IsDirectory)
            {
                // Both properties stay null here, so a caller has to handle null text for a file
                // that has vanished.
                return;    
            }

            if (syncStatusNode.IsOfflineDirectory)
            {
                FormattedDateModified = "--";
            }
            else
            {
                // Date and time use the current culture's short formats, joined by one space.
                FormattedDateModified = fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToShortTimeString();
            }

            if (syncStatusNode.IsDirectory)
            {
                FormattedSize = "--";
            }
            else
            {
                FormattedSize = fileInfo.Length.ToShortSizeString();
            }
        }

        public string FormattedDateModified { get; private set; }

        public string FormattedSize { get; private set; }
    }
}
