/*
 * Carries an upload's entry id or error message; HasError is true for any non-empty message.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class UploadResult
    {
        public string EntryId { get; set; }
        public string ErrorMessage { get; set; }

        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);
    }
}
