/*
 * Runs a modal sign-in window where the user picks a server URL and an authentication method.
 * ShowDialog stores the starting URL and method, then runs the window modally. Loading the window
 * triggers AwakeFromNib, which puts those values into the controls and starts fetching the server
 * list. Confirm validates the URL and then authenticates, either through the OAuth flow of the web
 * service client or through the credentials window. When a user comes back, the modal loop stops
 * with OK, the main window is shown and a logged-in message is published on the messenger hub.
 */
using System;
using AppKit;
using Foundation;
using System.Linq;
using FolderMonitor.Mac.Infrastructure;
using System.Threading.Tasks;
using System.Collections.Generic;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Mac.Features.Credentials;
using FolderMonitor.Engine.UI;
using FolderMonitor.Mac.Features.MainWindow;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;

namespace FolderMonitor.Mac.Features.Login
{
    [Register("LoginWindowController")]
    public class LoginWindowController : NSWindowController, ILoginDialog
    {
        private ITinyMessengerHub messengerHub;
        List<LAServerInfo> serverInfoList;
        string _serviceUrl;
        AuthenticationMethods _authenticationMethod;

        #region Constructors
        public LoginWindowController(ITinyMessengerHub messengerHub) : base("LoginWindow")
        {
            this.messengerHub = messengerHub;
            Initialize();
        }

        private void Initialize()
        {
        }

        #endregion

        //strongly typed window accessor
        public new LoginWindow Window
        {
            // Accessing base.Window loads the nib lazily, which in turn fires AwakeFromNib.
            get { return (LoginWindow)base.Window; }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            serverComboBox.StringValue = _serviceUrl;
            Window.MakeFirstResponder(serverComboBox);
            LoadServerList();

            // The popup item index is taken as the numeric value of AuthenticationMethods, so the
            // popup items must stay in the same order as the enum values; Confirm casts the index
            // back.
            authenticationMethodPopup.SelectItem((int)_authenticationMethod);
        }

        protected async Task LoadServerList()
        {
            try
            {
                serverInfoList = await Engine.Infrastructure.Root.Container.Resolve<IWebServiceClient>().GetServerInfoList();
                // The current text is saved before the list is cleared and restored afterwards, so
                // repopulating the list does not change the URL shown in the field.
                var serviceUrl = serverComboBox.StringValue;
                serverComboBox.RemoveAll();

                foreach (LAServerInfo info in serverInfoList)
                {
                    // Each entry reads as the URL followed by its description in parentheses, e.g.
                    // "serverA (Main)".
                    string infoString = string.Format("{0} ({1})", info.ServerURL, info.ServerDescription);
                    serverComboBox.Add(new NSString(infoString));
                }

                // Caps the dropdown height: 3 servers show 3 rows, 25 servers show 10.
                serverComboBox.VisibleItems = Math.Min(10, serverInfoList.Count);
                serverComboBox.StringValue = serviceUrl;
            }
            #pragma warning disable 168
            catch(Exception exc)
            {
                ExceptionDlg.ReportLoginException(exc);
            }
            #pragma warning restore 168
        }

        protected async Task Authenticate(string serviceUrl, AuthenticationMethods authenticationMethod)
        {
            try
            {
                UserInfo user;

                if (authenticationMethod == AuthenticationMethods.OAuth)
                {
                    var client = Engine.Infrastructure.Root.Container.Resolve<IWebServiceClient>();
                    var result = client.GetOAuthCredentials(serviceUrl);

                    // A null result ends the attempt without logging in, and the login window
                    // stays open.
                    if (result == null)
                        return;

                    // An "error" redirect parameter is turned into an exception so the catch below
                    // reports it.
                    string error = result.redirectParams["error"];

                    if (error != null)
                        throw new ApplicationException(error);

                    string email = result.redirectParams["email"];
                    string authCode = result.redirectParams["auth_code"];

                    user = await client.Login(serviceUrl, email, authCode);
                }
                else
                {
                    user = Engine.Infrastructure.Root.Container.Resolve<CredentialsWindowController>().Authenticate(serviceUrl);
                }
               
                // With no user, nothing further happens and the window stays open for another try.
                if (user == null)
                    return;

                // The modal loop is stopped before the message is published, so subscribers see
                // the login window already closed.
                ShowMainWindow(DialogResult.OK);
                user.AuthenticationMethod = authenticationMethod;
                messengerHub.Publish(new UserLoggedInMessage(user).ToMessage(this));
            }
            #pragma warning disable 168
            catch(Exception exc)
            {
                ExceptionDlg.ReportLoginException(exc);
            }
            #pragma warning restore 168
        }

        void ShowMainWindow(DialogResult dialogResult)
        {
            // This code becomes the return value of RunModal in ShowDialog, which casts it back to
            // DialogResult.
            NSApplication.SharedApplication.StopModalWithCode((int)dialogResult);
            Close();
            
            var window = Engine.Infrastructure.Root.Container.Resolve<MainWindowController>().Window;
            window.OrderFrontRegardless();
            window.MakeKeyWindow();
        }

        public bool Validate()
        {
            var _ErrorList = new List<string>();

            // Only empty text is rejected; whitespace passes.
            if (String.IsNullOrEmpty(serverComboBox.StringValue))
            {
                _ErrorList.Add("- Servive URL can't be empty.");
            }

            if (_ErrorList.Count > 0)
            {
                MessageBox.Show("Please correct following errors: \r\n" + String.Join("\r\n", _ErrorList), "Errors in form", MessageBoxButton.OK, MessageBoxIcon.None);
                return false;
            }

            return true;
        }

        [Action("Cancel:")]
        void Cancel(NSObject sender)
        {
            ShowMainWindow(DialogResult.Cancel);
        }

        [Action("Confirm:")]
        void Confirm(NSObject sender)
        {
            if (!Validate())
                return;

            string serviceUrl = serverComboBox.StringValue;
            // The inverse of the mapping in AwakeFromNib: popup index 0 becomes enum value 0, and
            // so on.
            AuthenticationMethods authenticationMethod = (AuthenticationMethods)(int)authenticationMethodPopup.IndexOfSelectedItem;
            Authenticate(serviceUrl, authenticationMethod);
            
        }

        [Action("ServerSelectionChanged:")]
        void ServerSelectionChanged(Foundation.NSObject sender)
        {
            var index = serverComboBox.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected; the upper bound also rejects indexes
            // past the loaded list.
            if (index != -1 && index < serverInfoList.Count)
            {
                // Replaces the "URL (description)" display text with the bare URL, which is the
                // value Confirm sends.
                serverComboBox.StringValue = serverInfoList[(int)index].ServerURL;
            }
        }

        public void ShowErrorMessage()
        {
            MessageBox.Show(Resources.AuthenticationExpired, Resources.ErrorDialogTitle, MessageBoxButton.OK, MessageBoxIcon.Exclamation);
        }

        public DialogResult ShowDialog(string serviceUrl, AuthenticationMethods authenticationMethod)
        {
            // These must be set before Window is touched below, because the first access loads the
            // nib and AwakeFromNib reads them.
            _serviceUrl = serviceUrl;
            _authenticationMethod = authenticationMethod;

            return (DialogResult)(int)Window.RunModal(Window);
        }

        [Outlet]
        NSPopUpButton authenticationMethodPopup { get; set; }

        [Outlet]
        NSComboBox serverComboBox { get; set; }

        [Outlet]
        NSButton signInBtn { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and clears its reference, so repeated calls skip
        /// outlets that are already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (serverComboBox != null)
            {
                serverComboBox.Dispose();
                serverComboBox = null;
            }

            if (signInBtn != null)
            {
                signInBtn.Dispose();
                signInBtn = null;
            }

            if (authenticationMethodPopup != null)
            {
                authenticationMethodPopup.Dispose();
                authenticationMethodPopup = null;
            }
        }
    }
}
