/*
 * Records one upload failure: the file name, the message and the rule it came from.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class UploadErrorInfo
    {
        public string FileName { get; set; }
        public string ErrorMessage { get; set; }
        public FolderMonitor.Engine.Models.UploadRule Rule { get; set; }
    }
}
