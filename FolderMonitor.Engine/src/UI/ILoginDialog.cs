using FolderMonitor.Engine.Infrastructure.Cfg;
using System.Windows.Forms;

namespace FolderMonitor.Engine.UI
{
    /// <summary>
    /// Asks for credentials using the chosen authentication method.
    /// </summary>
    public interface ILoginDialog
    {
        /// <summary>
        /// Shows the login dialog. Returns dialog result.
        /// </summary>
        DialogResult ShowDialog(string serverUrl, AuthenticationMethods authenticationMethod);

        /// <summary>
        /// Shows the server error message.
        /// </summary>
        void ShowErrorMessage();
    }
}
