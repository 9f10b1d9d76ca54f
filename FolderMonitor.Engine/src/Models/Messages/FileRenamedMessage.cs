/*
 * Carries a renamed file's new full path and its previous one; both are set only by the
 * constructor.
 */
namespace FolderMonitor.Engine.Models.Messages
{
    public class FileRenamedMessage
    {
        public string FullPath { get; private set; }
        public string OldFullPath { get; private set; }

        public FileRenamedMessage(string fullPath, string oldFullPath)
        {
            FullPath = fullPath;
            OldFullPath = oldFullPath;
        }
    }
}
