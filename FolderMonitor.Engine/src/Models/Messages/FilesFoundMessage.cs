using System.Collections.Generic;

namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// Files found in the watched folders, with how they were found.
    /// </summary>
    public class FilesFoundMessage
    {
        public List<string> FileNames { get; private set; }
        public FilesFoundType FilesFoundType { get; private set; }

        public FilesFoundMessage(IEnumerable<string> fileNames, FilesFoundType filesFoundType)
        {
            FileNames = new List<string>(fileNames);
            FilesFoundType = filesFoundType;
        }

        /// <summary>
        /// One file found while running.
        /// </summary>
        public FilesFoundMessage(string fileName) : this(new[] { fileName }, FilesFoundType.Runtime)
        {
        }

        public void AddBatch(IEnumerable<string> fileNames)
        {
            FileNames.AddRange(fileNames);
        }
    }
}
