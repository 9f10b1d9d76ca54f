using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models.Messages;
using System;
using System.Windows.Forms;

namespace FolderMonitor.Settings
{
	/// <summary>
	/// Start with the computer and which notebooks the destination chooser shows. The boxes are
	/// filled when the dialog opens and written only on OK. Program.SettingsDialog holds it while
	/// it is open.
	/// </summary>
	public partial class View : Form
	{
		private readonly IConfigurationManager _configurationManager;
		private readonly ITinyMessengerHub _messengerHub;
		private readonly AutoStartManager _autoStartManager;

		public View()
		{
			InitializeComponent();
		}

		public View(IConfigurationManager configurationManager, ITinyMessengerHub messengerHub, AutoStartManager autoStartManager) : this()
		{
			_configurationManager = configurationManager;
			_messengerHub = messengerHub;
			_autoStartManager = autoStartManager;
		}

		private void View_Load(object sender, EventArgs e)
		{
			Program.SettingsDialog = this;
			AutoStart.Checked = _autoStartManager.GetAutoStartStatus();
			ShowHiddenNotebooks.Checked = _configurationManager.Configuration.ShowHiddenNotebooks;
			ShowStudentNotebooks.Checked = _configurationManager.Configuration.ShowStudentNotebooks;
		}

		private void View_FormClosed(object sender, FormClosedEventArgs e)
		{
			Program.SettingsDialog = null;
		}

		/// <summary>
		/// Auto-start is always written. The configuration change is published only when a
		/// notebook flag changed; it needs no engine restart.
		/// </summary>
		private void Ok_Click(object sender, EventArgs e)
		{
			_autoStartManager.SetAutoStartStatus(AutoStart.Checked);
			var cfg = _configurationManager.Configuration;
			if (ShowHiddenNotebooks.Checked != cfg.ShowHiddenNotebooks || ShowStudentNotebooks.Checked != cfg.ShowStudentNotebooks)
			{
				cfg.ShowHiddenNotebooks = ShowHiddenNotebooks.Checked;
				cfg.ShowStudentNotebooks = ShowStudentNotebooks.Checked;
				_messengerHub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
			}
		}
	}
}
