using System.Collections.Generic;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Monitoring;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// A specialized ListViewItem control to provide 
    /// file upload status.
    /// </summary>
    public class NewFilesListViewItem : ListViewItem
    {
        /// <summary>
        /// Stores information about the context in 
        /// which the target file was encountered.
        /// </summary>
        public UploadFileInfo FileInfo { get; private set; }

        /// <summary>
        /// Constructs a new NewFilesListViewItem control
        /// with the specified context.
        /// </summary>
        /// <param name="fileInfo">Context in which the file was encountered.</param>
        public NewFilesListViewItem(UploadFileInfo fileInfo)
        {
            // FileInfo is assigned before anything else because the remaining lines read from it.
            FileInfo = fileInfo;
            this.Text = FileInfo.FileName;
            // The sub-item order must match the list view's columns, status first and then the
            // rule description. A file with no entry id yet is shown as "New", otherwise as
            // "Modified".
            this.SubItems.AddRange(new string[]
            {
                string.IsNullOrEmpty(fileInfo.EntryId) ? "New" : "Modified",
                fileInfo.Rule.Description
            });
        }
    }
}
