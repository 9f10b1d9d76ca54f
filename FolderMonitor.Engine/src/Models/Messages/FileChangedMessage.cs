/*
 * Carries one full file path, set only by the constructor, for a change.
 */
namespace FolderMonitor.Engine.Models.Messages
{
    public class FileChangedMessage
    {
        public string FullPath { get; private set; }

        public FileChangedMessage(string fullPath)
        {
            FullPath = fullPath;
        }
    }
}
