/*
 * Carries the text of a response in one settable string property.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class Response
    {
        public string ResponseText { get; set; }
    }
}
