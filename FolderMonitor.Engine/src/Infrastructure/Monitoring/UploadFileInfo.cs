/*
 * Carries a file path, the rule that matched it, and the entry id from its snapshot, which is null
 * when a new entry is needed.
 */
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public class UploadFileInfo
    {
        public string FileName { get; private set; }
        public string EntryId { get; private set; }
        public UploadRule Rule { get; private set; }

        public UploadFileInfo(string fileName, string entryId, UploadRule rule)
        {
            FileName = fileName;
            EntryId = entryId;
            Rule = rule;
        }
    }
}
