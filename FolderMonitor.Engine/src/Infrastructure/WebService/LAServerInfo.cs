/*
 * Holds a server URL together with its description text.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class LAServerInfo
    {
        public string ServerURL { get; set; }
        public string ServerDescription { get; set; }
    }
}
