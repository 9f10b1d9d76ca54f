/*
 * Holds a user's name, uid, web service URL and authentication method as settable properties.
 */
using FolderMonitor.Engine.Infrastructure.Cfg;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class UserInfo
    {
        public string FullName { get; set; }
        public string Uid { get; set; }
        public string WebserviceUrl { get; set; }
        public AuthenticationMethods AuthenticationMethod { get; set; }
    }
}
