using System.Runtime.Serialization;

namespace FolderMonitor.Engine.Models
{
    /// <summary>
    /// The notebook folder a rule uploads to; a notebook itself has its id as FolderId.
    /// </summary>
    [DataContract]
    public class LAFolderInfo
    {
        [DataMember]
        public string FolderId { get; set; }

        [DataMember]
        public string NotebookId { get; set; }

        /// <summary>
        /// The names from the notebook down to the folder, for display.
        /// </summary>
        [DataMember]
        public string Path { get; set; }
    }
}
