using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FolderMonitor.MainWindow
{
	/// <summary>
	/// State of the main window: the connection, the signed-in user, the upload rules and the last
	/// upload. It follows sign-in, sign-out and configuration changes and refreshes the view.
	/// </summary>
	public class ViewModel
	{
		private readonly ITinyMessengerHub _messengerHub;
		private readonly IConfigurationManager _configurationManager;

		public ViewModel(ITinyMessengerHub messengerHub, IConfigurationManager configurationManager)
		{
			_messengerHub = messengerHub;
			_configurationManager = configurationManager;
			// The configuration manager subscribed first (it is built before this), so on sign-in
			// the rules are already loaded when UserLoggedIn runs.
			_messengerHub.Subscribe<GenericTinyMessage<UserLoggedInMessage>>(UserLoggedIn);
			_messengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(UserLoggedOut);
			_messengerHub.Subscribe<GenericTinyMessage<ConfigurationChangedMessage>>(m => View.InvokeUpdateUiState());
		}

		/// <summary>
		/// Set by the view when it is built.
		/// </summary>
		public View View { get; set; }

		public bool IsConnected { get; private set; }

		public string UserName { get; private set; } = "none";

		/// <summary>
		/// The configuration's own list, read on every access because loading a user's settings
		/// replaces it.
		/// </summary>
		public List<UploadRule> Rules => _configurationManager.Configuration.UploadRules;

		public string LastUploadedFileName { get; set; }

		public DateTime? LastUploadTime { get; set; }

		public int LastUploadErrorCount { get; set; }

		public void AddRule()
		{
			EditRule(new UploadRule(), true);
		}

		/// <summary>
		/// The editor gets a working copy, so a cancelled edit leaves the rule untouched; the values
		/// are copied back on OK. A new or duplicated rule joins the rules only on OK.
		/// </summary>
		public void EditRule(UploadRule rule, bool isNew)
		{
			var copy = rule.WorkingCopy();
			var editorModel = Root.Container.Resolve<UploadRuleEditor.ViewModel>(new NamedParameterOverloads { { "rule", copy } });
			using (var editor = Root.Container.Resolve<UploadRuleEditor.View>(new NamedParameterOverloads { { "model", editorModel } }))
			{
				if (editor.ShowDialog() != DialogResult.OK)
				{
					return;
				}
			}
			rule.Description = copy.Description;
			rule.LocalFolder = copy.LocalFolder;
			// A new list, so the rule does not share its filter list with the editor's copy.
			rule.FileFilters = new List<Guid>(copy.FileFilters);
			rule.SubfolderHandling = copy.SubfolderHandling;
			rule.DestinationLAFolder = copy.DestinationLAFolder;
			rule.UseDailyPages = copy.UseDailyPages;
			rule.PageMaxEntries = copy.PageMaxEntries;
			if (isNew)
			{
				Rules.Add(rule);
			}
			// The change is saved, the engine restarts, and the view refreshes through the subscription.
			_messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
		}

		public void DeleteRule(UploadRule rule)
		{
			if (MessageBox.Show("Are you sure you want to delete this upload rule?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			Rules.Remove(rule);
			_messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
		}

		private void UserLoggedIn(GenericTinyMessage<UserLoggedInMessage> msg)
		{
			IsConnected = true;
			UserName = msg.Content.UserInfo.FullName;
			LastUploadTime = null;
			LastUploadedFileName = null;
			View.InvokeUpdateUiState();
		}

		private void UserLoggedOut(GenericTinyMessage<UserLoggedOutMessage> msg)
		{
			IsConnected = false;
			UserName = "none";
			LastUploadTime = null;
			LastUploadedFileName = null;
			View.InvokeUpdateUiState();
		}
	}
}
