using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Infrastructure.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FolderMonitor.Login
{
	/// <summary>
	/// Signs a user in to the service: directly with login and password, or with a password token
	/// from the browser sign-in. A successful sign-in is published as UserLoggedInMessage.
	/// </summary>
	public class ViewModel : PropertyChangedBase
	{
		private readonly IWebServiceClient _webServiceClient;
		private readonly ITinyMessengerHub _messengerHub;
		private string _serviceUrl;
		private string _userName;
		private string _password;

		public ViewModel(IWebServiceClient webServiceClient, ITinyMessengerHub messengerHub)
		{
			_webServiceClient = webServiceClient;
			_messengerHub = messengerHub;
		}

		public string ServiceUrl
		{
			get { return _serviceUrl; }
			set { _serviceUrl = value; NotifyOfPropertyChange(); }
		}

		public string UserName
		{
			get { return _userName; }
			set { _userName = value; NotifyOfPropertyChange(); }
		}

		public string Password
		{
			get { return _password; }
			set { _password = value; NotifyOfPropertyChange(); }
		}

		public AuthenticationMethods AuthenticationMethod { get; set; }

		/// <summary>
		/// Empty until LoadServerList has run.
		/// </summary>
		public List<LAServerInfo> Servers { get; private set; } = new List<LAServerInfo>();

		public async Task LoadServerList()
		{
			Servers = await _webServiceClient.GetServerInfoList();
		}

		/// <summary>
		/// Returns false when the browser sign-in was closed before it ended. An error the
		/// sign-in page redirects with is thrown as an ApplicationException carrying its text.
		/// </summary>
		public async Task<bool> SignIn()
		{
			UserInfo user;
			if (AuthenticationMethod == AuthenticationMethods.AuthenticationMethodPasswordToken)
			{
				var result = _webServiceClient.GetOAuthCredentials(ServiceUrl);
				if (result == null)
				{
					return false;
				}
				var error = result.redirectParams["error"];
				if (error != null)
				{
					throw new ApplicationException(error);
				}
				// The one-time auth code stands for the password.
				user = await _webServiceClient.Login(ServiceUrl, result.redirectParams["email"], result.redirectParams["auth_code"]);
			}
			else
			{
				user = await _webServiceClient.Login(ServiceUrl, UserName, Password);
			}
			user.AuthenticationMethod = AuthenticationMethod;
			_messengerHub.Publish(new UserLoggedInMessage(user).ToMessage(this));
			return true;
		}
	}
}
