/*
 * Carries one full file path, set only by the constructor, for a creation.
 */
namespace FolderMonitor.Engine.Models.Messages
{
    public class FileCreatedMessage
    {
        public string FullPath { get; private set; }

        public FileCreatedMessage(string fullPath)
        {
            FullPath = fullPath;
        }
    }
}
