/*
 * Stores the platform auto-start switch along with the signed-in user's details in a
 * "startup.config" text file under the data directory, so that user can be restored at launch.
 * Enabling auto-start writes the file from the configuration resolved from the container.
 * Disabling it deletes the file. The file holds four lines in a fixed order (id, full name,
 * service URL, auth method), and GetAutostartData reads them back in that same order.
 */
using System;
using System.IO;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Cfg
{
	public class AutoStartManager
	{
		private IPlatformServices _platformServices;
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public AutoStartManager(IPlatformServices platformServices)
		{
			_platformServices = platformServices;
		}

		public bool GetAutoStartStatus()
		{
			return _platformServices.GetAutoStartStatus();
		}

		public void SetAutoStartStatus(bool isEnabled)
		{
			if (isEnabled)
			{
				Logger.Debug("Enabling application auto-start.");
				_platformServices.EnableAutoStart();
				var cfg = Root.Container.Resolve<IConfigurationManager>().Configuration;
				SetAutostartData(new WebService.UserInfo(){Uid = cfg.UserId, FullName = cfg.FullName, WebserviceUrl = cfg.WebserviceUrl, AuthenticationMethod = cfg.AuthenticationMethod});
			}
			else
			{
				Logger.Debug("Disabling application auto-start.");
				_platformServices.DisableAutoStart();
				ClearAutostartData();
			}
		}

		public void SetAutostartData(WebService.UserInfo userInfo)
		{
			Logger.Debug("Writing auto-start user data");
			var autostartFileName = Path.Combine(PathsManager.DataDirectoryRoot, "startup.config");

			if (File.Exists(autostartFileName))
			{
				File.Delete(autostartFileName);
			}

			using (var sw = new FileInfo(autostartFileName).CreateText())
			{
			   sw.WriteLine(userInfo.Uid);
			   sw.WriteLine(userInfo.FullName);
			   sw.WriteLine(userInfo.WebserviceUrl);
			   // Only the password-token method is stored as "PasswordToken". Any other method is
			   // written as "Direct", and reading maps anything but "PasswordToken" back to the
			   // direct method.
			   sw.WriteLine(userInfo.AuthenticationMethod == AuthenticationMethods.AuthenticationMethodPasswordToken ? "PasswordToken" : "Direct");
			}
		}

		public WebService.UserInfo GetAutostartData()
		{
			var autostartFileName = Path.Combine(PathsManager.DataDirectoryRoot, "startup.config");
			if (!File.Exists(autostartFileName))
			{
				return null;
			}
			try
			{
				using (var sr = new FileInfo(autostartFileName).OpenText())
				{
					var uid = sr.ReadLine();
					var fullName = sr.ReadLine();
					var url = sr.ReadLine();
					// If the URL line is missing, url stays null, EndsWith throws, and the catch
					// returns null. If only the last line is missing, the direct method is used.
					var authMethodValue = sr.ReadLine();
					
					// Remove trailing / from user's values
					if (url.EndsWith("/"))
						url = url.Remove(url.Length - 1);

					// After one trailing slash is trimmed, an exact match with this URL is swapped
					// for a fixed replacement before the result is built.
					if (url == "https://api.notebook-service.example")
						url = "https://mynotebook.notebook-service.example";

					return new WebService.UserInfo
					{
						Uid = uid,
						FullName = fullName,
						WebserviceUrl = url,
						AuthenticationMethod = "PasswordToken".Equals(authMethodValue)
							? AuthenticationMethods.AuthenticationMethodPasswordToken
							: AuthenticationMethods.AuthenticationMethodDirect
					};
				}
			}
			catch
			{
				return null;
			}
		}

		public void ClearAutostartData()
		{
			Logger.Debug("Clearing auto-start user data");
			var autostartFileName = Path.Combine(PathsManager.DataDirectoryRoot, "startup.config");
			if (File.Exists(autostartFileName))
			{
				File.Delete(autostartFileName);
			}
		}
	}
}
