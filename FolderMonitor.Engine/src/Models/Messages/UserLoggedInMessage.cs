/*
 * Carries the UserInfo of a login; the value is set only by the constructor.
 */
using FolderMonitor.Engine.Infrastructure.WebService;

namespace FolderMonitor.Engine.Models.Messages
{
    public class UserLoggedInMessage
    {
        public UserInfo UserInfo { get; private set; }

        public UserLoggedInMessage(UserInfo userInfo)
        {
            UserInfo = userInfo;
        }
    }
}
