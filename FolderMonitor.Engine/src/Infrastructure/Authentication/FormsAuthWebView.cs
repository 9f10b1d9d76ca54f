using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.WebService;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using NLog;
using System;
using System.Net.Http;
using System.Windows.Forms;
using ExceptionHelpers = FolderMonitor.Engine.Infrastructure.WebService.ExceptionHelpers;

namespace FolderMonitor.Engine.Infrastructure.Authentication
{
    /// <summary>
    /// A class that presents a web browser component to the user.
    /// </summary>
    public class AuthenticationWebView
    {
        private OAuthOptions _options;

        /// <summary>
        /// This is a plain prefix match on the absolute URI against the configured redirect scheme.
        /// </summary>
        bool IsBrowserNavigatingToRedirectUri(Uri uri)
        {
            return uri.AbsoluteUri.StartsWith(_options?.redirectScheme);
        }

        /// <summary>
        /// Blocks in a modal dialog. Returns true only when the redirect was reached, with its
        /// query parameters stored in authenticationResult.
        /// </summary>
        public bool Authenticate(OAuthOptions options, OAuthResponse authenticationResult)
        {
            _options = options;
            
            // User is presented the browser dialog,
            // authenticates with Client Portal and ends at redirect
            // url back to this app. The response & all var's are returned
            using (var form = new Form() { Name = "Authenticate", Text = "Sign in to FentaVik", Width = 1024, Height = 1280, StartPosition = FormStartPosition.CenterScreen })
            {
                using (var webView = new WebView2 { Dock = DockStyle.Fill })
                {
                    form.Load += async (sender, e) =>
                    {
                        try
                        {
                            // Create WebView2 environment with user data folder in a writable location
                            var environment = await CoreWebView2Environment.CreateAsync(
                                userDataFolder: PathsManager.DataDirectoryRoot
                            );

                            // Ensure WebView2 is properly initialized
                            await webView.EnsureCoreWebView2Async(environment);
                            
                            // Navigation must wait until the core is initialised, because
                            // CoreWebView2 does not exist before that.
                            webView.CoreWebView2.Navigate(_options.authenticationURL);
                        }
                        catch (Exception ex)
                        {
                            ExceptionHelpers.ReportException(ex);
                            // Setting DialogResult closes the modal dialog, so a failed start
                            // makes Authenticate return false.
                            form.DialogResult = DialogResult.Cancel;
                        }
                    };

                    webView.NavigationStarting += (s, e) =>
                    {
                        try
                        {
                            // If the destination  is our "Redirect URI", user has just sucessfully authenticated.
                            // Do our checks and close the dialog
                            if (IsBrowserNavigatingToRedirectUri(new Uri(e.Uri)))
                            {
                                // This prevent browser from actually visiting the redirect URI (Potentially blank or 404)
                                e.Cancel = true;

                                // parse out the Auth key
                                authenticationResult.redirectParams = new Uri(e.Uri).ParseQueryString();

                                // The OK result is what makes Authenticate return true.
                                form.DialogResult = DialogResult.OK;
                                form.Close();
                            }
                        }
                        catch (Exception exception)
                        {
                            ExceptionHelpers.ReportException(exception);
                        }
                    };

                    // for WebView 2
                    form.Controls.Add(webView);
                    webView.Show();

                    try
                    {
                        return form.ShowDialog() == DialogResult.OK;
                    }
                    finally
                    {
                        form.Hide();
                        webView.Hide();
                    }
                }
            }
        }
    }

    /// <summary>
    /// OAuth options to use to call the server and request an Authentication
    /// </summary>
    public class OAuthOptions
    {
        public string authenticationURL;
        public string redirectScheme;
    }

    /// <summary>
    /// After OAuthManager runs, this class is the result of authentication flow
    /// </summary>
    public class OAuthResponse
    {
        public System.Collections.Specialized.NameValueCollection redirectParams;
    }
}
