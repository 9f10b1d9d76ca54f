/*
 * Carries one full file path, set only by the constructor, for a deletion.
 */
namespace FolderMonitor.Engine.Models.Messages
{
    public class FileDeletedMessage
    {
        public string FullPath { get; private set; }

        public FileDeletedMessage(string fullPath)
        {
            FullPath = fullPath;
        }
    }
}
