using System;
using System.IO;
using System.Runtime.Serialization;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models.Messages;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Cfg
{
	/// <summary>
	///     Loads, stores, and provides access to user configuration.
	/// </summary>
	public class ConfigurationManager : IConfigurationManager
	{
		private readonly ITinyMessengerHub _tinyMessengerHub;
		private readonly AutoStartManager autoStartManager;
		private readonly Configuration _cfg = new Configuration();
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// One serializer is shared by every instance.
		/// </summary>
		internal static DataContractSerializer Serializer = new DataContractSerializer(typeof(Configuration));

		/// <summary>
		///     Initializes a new instance of the
		///     <see
		///         cref="ConfigurationManager" />
		///     class.
		/// </summary>
		/// <param name="tinyMessengerHub">
		///     The tiny messenger hub.
		/// </param>
		public ConfigurationManager(ITinyMessengerHub tinyMessengerHub, AutoStartManager autoStartManager)
		{
			this.autoStartManager = autoStartManager;
			_tinyMessengerHub = tinyMessengerHub;
			_tinyMessengerHub.Subscribe<GenericTinyMessage<UserLoggedInMessage>>(UserLoggedIn);
			_tinyMessengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(UserLoggedOut);
			// Saves on every change except those this manager publishes itself (see
			// SaveConfiguration).
			_tinyMessengerHub.Subscribe<GenericTinyMessage<ConfigurationChangedMessage>>(message => SaveConfiguration(message.Sender));
		}

		private void UserLoggedIn(GenericTinyMessage<UserLoggedInMessage> msg)
		{
			// Stored auto-start data is replaced only while auto-start is on, so it follows the
			// latest login.
			if (autoStartManager.GetAutoStartStatus())
			{
				autoStartManager.SetAutostartData(msg.Content.UserInfo);
			}
			_cfg.UserId = msg.Content.UserInfo.Uid;
			_cfg.FullName = msg.Content.UserInfo.FullName;
			_cfg.WebserviceUrl = msg.Content.UserInfo.WebserviceUrl;
			_cfg.AuthenticationMethod = msg.Content.UserInfo.AuthenticationMethod;

			Logger.Info("User logged-in. User name: {0}, Webservice URL: {1}", _cfg.FullName, _cfg.WebserviceUrl);

			// The per-user subfolder, keyed by a hash of the user id, is set before the settings
			// are loaded.
			PathsManager.UserSubfolder = _cfg.UserId.GetHashString();
			PathsManager.UpdateUserSubDirectoryIfNecessary(_cfg.UserId);
			LoadConfiguration();
			// This manager is the sender, so SaveConfiguration skips it and the file just loaded
			// is not rewritten.
			_tinyMessengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
		}

		private void UserLoggedOut(GenericTinyMessage<UserLoggedOutMessage> msg)
		{
			// Clearing the auto-start data makes GetAutostartData return null from now on.
			PathsManager.UserSubfolder = null;
			autoStartManager.ClearAutostartData();
			_cfg.WebserviceUrl = "https://mynotebook.notebook-service.example";
			_cfg.AuthenticationMethod = AuthenticationMethods.AuthenticationMethodDirect;
			_cfg.UserId = "";
			_cfg.FullName = "";
			// The lists are cleared in place, so anyone holding the old list references sees them
			// empty.
			_cfg.UploadRules.Clear();
			_cfg.CustomFilters.Clear();
			_cfg.ShowHiddenNotebooks = false;
			_cfg.ShowStudentNotebooks = false;
			Logger.Info("User logged out, configuration cleared.");
			_tinyMessengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
		}

		/// <summary>
		///     Gets or sets user configuration.
		/// </summary>
		public Configuration Configuration
		{
			get
			{
				return _cfg;
			}
		}

		/// <summary>
		///     Attempts to load the settings from a local file
		///     (<see cref="PathsManager.SettingsFileName" />).
		/// </summary>
		/// <exception cref="System.ApplicationException">Unable to read config file. Exiting...</exception>
		private void LoadConfiguration(bool retry = true)
		{
			try
			{
				// Load and save lock the same object. The lock is reentrant, so the nested save in
				// CreateDefaultConfiguration does not deadlock.
				lock (this)
				{
					Logger.Debug("Attempting to load configuration...");

					if (!File.Exists(PathsManager.SettingsFileName))
					{
						// Writes the current in-memory settings to the file, which is then read
						// back below.
						CreateDefaultConfiguration();
					}
					using (var fs = new FileStream(PathsManager.SettingsFileName, FileMode.Open, FileAccess.Read))
					{
						// If the file holds another type, the cast gives null and the next line
						// throws, which leads to the reset in the catch block.
						var cfg = Serializer.ReadObject(fs) as Configuration;
						fs.Close();
						// Only the serialized settings are copied; the identity fields set by
						// login are kept.
						_cfg.CustomFilters = cfg.CustomFilters;
						_cfg.UploadRules = cfg.UploadRules;
						_cfg.ShowHiddenNotebooks = cfg.ShowHiddenNotebooks;
						_cfg.ShowStudentNotebooks = cfg.ShowStudentNotebooks;
					}
					Logger.Debug("Configuration loaded.");
				}
			}
			catch (Exception ex)
			{
				// On a read failure the file is deleted and loading starts again once, which writes
				// a fresh file from the in-memory settings.
				try
				{
					File.Delete(PathsManager.SettingsFileName);
					if (!retry) throw;
					LoadConfiguration(false);
				}
				catch
				{
					throw new ApplicationException("Unable to read config file. Exiting.", ex);
				}
			}
		}

		/// <summary>
		///     Resets all user settings to default values.
		/// </summary>
		private void CreateDefaultConfiguration()
		{
			Logger.Debug("Creating default configuration...");
			SaveConfiguration(null);
			Logger.Debug("Default configuration created.");
		}

		/// <summary>
		///     Attempts to save the current settings to a local file
		///     (<see cref="PathsManager.SettingsFileName" />).
		/// </summary>
		/// <exception cref="System.ApplicationException">Error while writing config file</exception>
		private void SaveConfiguration(object sender)
		{
			// Skips messages this manager published itself. A null sender, as passed by
			// CreateDefaultConfiguration, always saves.
			if (ReferenceEquals(sender, this))
			{
				return;
			}

			try
			{
				Logger.Debug("Saving configuration...");
				lock (this)
				{
					// FileStream does not create missing folders, so the user directory is created
					// first.
					if (!Directory.Exists(PathsManager.UserDirectoryRoot))
					{
						Directory.CreateDirectory(PathsManager.UserDirectoryRoot);
					}
					// FileMode.Create truncates an existing file, so each save rewrites the whole
					// configuration.
					using (var fs = new FileStream(PathsManager.SettingsFileName, FileMode.Create, FileAccess.Write))
					{
						Serializer.WriteObject(fs, _cfg);
						fs.Flush();
						fs.Close();
					}
				}
				Logger.Debug("Configuration saved.");
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error while writing config file", ex);
			}
		}
	}
}
