/*
 * Runs an OAuth sign-in in a window whose web view opens the authentication URL, blocking in a
 * modal loop until the redirect scheme appears. DecidePolicy stores the redirect's query
 * parameters in the caller's result and stops the loop with code 1. Closing the window without
 * parameters stops it with code 2.
 */
using System;
using AppKit;
using Foundation;
using WebKit;
using System.Net.Http;
using FolderMonitor.Engine.Infrastructure.Authentication;

namespace Authentication.WebAuthenticationSession {
	[Register ("WebAuthenticationSessionController")]
	public class WebAuthenticationSessionController : NSWindowController, INSWindowDelegate, IWKNavigationDelegate {
		protected OAuthOptions _authenticationOptions;
		protected OAuthResponse _authenticationResult;

		#region Constructors
		public WebAuthenticationSessionController () : base ("WebAuthenticationSession")
		{
		}
		#endregion

		#region Public Methods
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Needs _authenticationOptions to be set already, so Authenticate must run first.
			NSUrlRequest request = new NSUrlRequest (new NSUrl(_authenticationOptions.authenticationURL));
			this.webView.LoadRequest (request);
		}

		public new WebAuthenticationSession Window {
			get { return (WebAuthenticationSession)base.Window; }
		}

		public bool Authenticate(OAuthOptions options, OAuthResponse authenticationResult) {
			this._authenticationOptions = options;
			this._authenticationResult = authenticationResult;

			// The fields are assigned before Window is read, because reading it loads the nib and
			// so runs AwakeFromNib. Returns true only for stop code 1.
			return NSApplication.SharedApplication.RunModalForWindow (Window) == 1;
		}

		[Export ("windowWillClose:")]
		public void WillClose(NSNotification notification) {
			// After a redirect, DecidePolicy has already stopped the loop with code 1 before
			// closing, so closing must not stop it again.
			if (this._authenticationResult.redirectParams == null) {
				NSApplication.SharedApplication.StopModalWithCode (2);
			}
		}

		[Export ("webView:decidePolicyForNavigationAction:decisionHandler:")]
		public void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler) {
			// Case-sensitive string comparison of the scheme.
			if (navigationAction.Request.Url.Scheme.Equals (this._authenticationOptions.redirectScheme)) {
				decisionHandler.Invoke (WKNavigationActionPolicy.Cancel);
				this._authenticationResult.redirectParams = new Uri (navigationAction.Request.Url.AbsoluteString).ParseQueryString();

				NSApplication.SharedApplication.StopModalWithCode (1);
				Window.Close ();
			} else {
				decisionHandler.Invoke (WKNavigationActionPolicy.Allow);
			}
		}
		#endregion

		#region Outlets
		[Outlet]
		WKWebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
		#endregion
	}
}
