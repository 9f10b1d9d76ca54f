/*
 * Hosts the main window: a rules list whose toolbar and context-menu actions work on the selected
 * rule through the ViewModel, a folders tab holding a SyncStatusView, and a status strip showing
 * login state and upload progress. The two-argument constructor gives the model a reference to
 * this form and subscribes to notification, upload-progress and upload-status messages through a
 * proxy built on this form. UpdateUiState is where button enablement, connection display and the
 * list contents are derived from the model. Selection and tab changes rerun it without rebuilding
 * the list. Closing the window only hides it until Exit sets _canClose, and only a real close
 * disposes the subscriptions.
 */
using FolderMonitor.Engine;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Features.SyncStatus;
using FolderMonitor.Infrastructure.UI;
using FolderMonitor.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.UI;

namespace FolderMonitor.MainWindow
{
	public partial class View : Form
	{
		/// <summary>
		/// Set only by the Exit menu item; while false, View_FormClosing cancels the close and
		/// hides the window instead.
		/// </summary>
		private bool _canClose = false;
		/// <summary>
		/// The designer uses these as the tab page Names, and UpdateUiState compares
		/// SelectedTabIdentifier against them.
		/// </summary>
		private const string RulesTabIdentifier = "rulesTabPage";
		private const string FoldersTabIdentifier = "foldersTabPage";

		private readonly ViewModel _model;
		private readonly ITinyMessengerHub _messengerHub = null;
		private readonly ControlInvokeTinyMessageProxy _controlInvokeTinyMessageProxy;
		/// <summary>
		/// Kept so that OnFormClosing can dispose each subscription when the form really closes.
		/// </summary>
		private List<TinyMessageSubscriptionToken> tinyMessageSubscriptionTokens = new List<TinyMessageSubscriptionToken>();

		public View()
		{
			InitializeComponent();

			// Set window title to include version
			Version assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
			this.Text = this.Text + assemblyVersion.Major + "." + assemblyVersion.Minor + "." + assemblyVersion.Build;

			var syncStatusView = new SyncStatusView();
			this.foldersTabPage.Controls.Add(syncStatusView);
			syncStatusView.Dock = DockStyle.Fill;
		}
		
		/// <summary>
		/// Chains to the parameterless constructor so the controls exist before UpdateUiState reads
		/// them. The model gets this form as its View before any message can arrive.
		/// </summary>
		public View(ViewModel model, ITinyMessengerHub messengerHub) : this()
		{
			model.View = this;
			_model = model;
			_messengerHub = messengerHub;
			_controlInvokeTinyMessageProxy = new ControlInvokeTinyMessageProxy(this);

			// _model is assigned before subscribing because the upload-status handler writes to
			// it.
			tinyMessageSubscriptionTokens.Add(_messengerHub.Subscribe<GenericTinyMessage<ShowNotificationMessage>>(m => OnShowNotification(m), _controlInvokeTinyMessageProxy));
			tinyMessageSubscriptionTokens.Add(_messengerHub.Subscribe<GenericTinyMessage<FileUploadProgressMessage>>(OnFileUploadProgress, _controlInvokeTinyMessageProxy));
			tinyMessageSubscriptionTokens.Add(_messengerHub.Subscribe<GenericTinyMessage<FileUploadStatusMessage>>(OnFileUploadStatus, _controlInvokeTinyMessageProxy));
			// Brings the controls in line with the model; refreshRules defaults to true, so the
			// list is filled here.
			UpdateUiState();
		}

		/// <summary>
		/// base.OnFormClosing raises FormClosing, so View_FormClosing has already set e.Cancel by
		/// the time it is checked. Cleanup runs only on a real close, not when the window is merely
		/// hidden to the tray.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (e.Cancel == false)
			{
				tinyMessageSubscriptionTokens.ForEach(token =>
				{
					token.Dispose();
				});
				Root.Container.Resolve<IWebServiceClient>().CancelAll();
				// Mono's NotifyIcon(IContainer) does not join the container, so components.Dispose()
				// misses it; left to its finalizer it leaves the tray at shutdown and stalls Mono's exit.
				TrayIcon.Dispose();
			}
		}

		/// <summary>
		/// There are three cases: a payload with an ErrorReportMessage gets the error dialog, a
		/// question gets a Yes/No box, and anything else gets an OK box. ConfirmationCallback runs
		/// only on Yes, and only when it is set.
		/// </summary>
		private void OnShowNotification(GenericTinyMessage<ShowNotificationMessage> message)
		{
			var payload = message.Content;
			if (message.Content.ErrorReportMessage != null)
			{
				var dlg = new Infrastructure.UI.ErrorMessageDialog();
				var result = dlg.Show(payload);
				if (result == Infrastructure.UI.ErrorMessageDialogResult.Yes)
				{
					payload.ConfirmationCallback?.Invoke();
				}
			}
			else if (payload.IsQuestion)
			{
				var result = MessageBox.Show(payload.Text, payload.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == System.Windows.Forms.DialogResult.Yes)
				{
					payload.ConfirmationCallback?.Invoke();
				}
			}
			else
			{
				MessageBox.Show(payload.Text, payload.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		private void ShowFileProgress()
		{
			UploadProgressBar.Visible = true;
		}

		private void HideFileProgress()
		{
			UploadProgressBar.Visible = false;
		}

		/// <summary>
		/// A null TotalBytes means the size is unknown, so the bar switches to marquee style
		/// instead of showing a value.
		/// </summary>
		private void OnFileUploadProgress(GenericTinyMessage<FileUploadProgressMessage> msg)
		{
			if (msg.Content.TotalBytes != null)
			{
				UploadProgressBar.Style = ProgressBarStyle.Continuous;
                UploadProgressBar.Maximum = 1000;
                // Progress is shown in thousandths. For example, 250 of 1000 bytes gives 0.25, and
                // the bar is set to 250 of 1000. An empty file counts as fully sent.
                double val = msg.Content.TotalBytes == 0 ? 1 : ((double) msg.Content.BytesTransferred / (double) msg.Content.TotalBytes);
                // The cast truncates, so a ratio of 0.2509 shows as 250.
                UploadProgressBar.Value = (int)(val * 1000);
			}
			else
			{
				UploadProgressBar.Style = ProgressBarStyle.Marquee;
			}
		}

		/// <summary>
		/// The tooltip defaults to empty, so setting plain text also clears any earlier tooltip.
		/// </summary>
		private void SetUploadStatusLabel(string text, string tooltip = "")
		{
			UploadStatusLabel.Text = text;
			UploadStatusLabel.ToolTipText = tooltip;
		}

		private void ClearUploadStatusLabel()
		{
			SetUploadStatusLabel("");
		}

		/// <summary>
		/// FileStarted shows the file name, with the full path as tooltip, and resets the bar. The
		/// task-level end states hide the bar, and each sets or clears the label.
		/// </summary>
		private void OnFileUploadStatus(GenericTinyMessage<FileUploadStatusMessage> msg)
		{
			switch(msg.Content.UploadStatus)
			{
				case UploadStatus.FileStarted:
					SetUploadStatusLabel(string.Format(Resources.FileStarted, Path.GetFileName(msg.Content.FileName)), msg.Content.FileName);
					this.UploadProgressBar.Value = 0;
					ShowFileProgress();
					break;

				case UploadStatus.FileFinishedSuccessfully:
					// Success only records the name and time on the model; the label keeps its
					// started-file text.
					_model.LastUploadedFileName = msg.Content.FileName;
					_model.LastUploadTime = DateTime.Now;
					break;

				case UploadStatus.FileFailed:
                    // Errors accumulate per file. TaskFinishedSuccessfully reads the count to pick its
                    // message, and TaskStarted resets it.
                    _model.LastUploadErrorCount += 1;
					break;

				case UploadStatus.TaskStarted:
					ClearUploadStatusLabel();
					this._model.LastUploadErrorCount = 0;
					break;

				case UploadStatus.TaskFinishedSuccessfully:
					SetUploadStatusLabel(_model.LastUploadErrorCount > 0 ? Resources.TaskFinishedSuccessfully_Errors : Resources.TaskFinishedSuccessfully);
					HideFileProgress();
					break;

				case UploadStatus.TaskCanceled:
					ClearUploadStatusLabel();
					HideFileProgress();
					break;

				case UploadStatus.TaskFailed:
					SetUploadStatusLabel(Resources.TaskFailed);
					HideFileProgress();
					break;
				case UploadStatus.FilesSynchronized:
					SetUploadStatusLabel(Resources.FilesSynchronized);
					HideFileProgress();
					break;
			}
		}

		#region Actions - Tray Menu + View

		private void TrayIcon_DoubleClick(object sender, EventArgs e)
		{
			this.Show();
		}

		private void View_FormClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = !_canClose;
			if (_canClose == false)
			{
				this.Hide();
			}
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_canClose = true;

			this.Close();
			Application.Exit();
		}
		#endregion


		private void RuleContextMenu_Opening(object sender, CancelEventArgs e)
		{
			// Cancelling keeps the menu from opening with nothing selected, so its rule actions
			// are never offered without a rule.
			if (Rules.SelectedItems.Count == 0)
			{
				e.Cancel = true;
				return;
			}
			// The item reflects the rule's current state: an enabled rule offers Disable with the
			// pause icon.
			EnableDisableMenuItem.Image = SelectedRule.IsEnabled ? Resources.control_pause : Resources.control_play_blue;
			EnableDisableMenuItem.Text = SelectedRule.IsEnabled ? "Disable" : "Enable";
		}

		private void AddRule_Click(object sender, EventArgs e)
		{
			_model.AddRule();
		}

		/// <summary>
		/// Returns null when nothing is selected or when the selected item is not an
		/// UploadRuleListViewItem.
		/// </summary>
		private UploadRule SelectedRule
		{
			get
			{
				if (Rules.SelectedItems.Count == 0)
				{
					return null;
				}
				var item = Rules.SelectedItems[0] as UploadRuleListViewItem;
				return item?.UploadRule;
			}
		}

		private void EditRule_Click(object sender, EventArgs e)
		{
			_model.EditRule(SelectedRule, false);
		}

		private void Rules_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUiState(false);
		}

		/// <summary>
		/// This relies on the tab page Names being set from the identifier constants.
		/// </summary>
		public string SelectedTabIdentifier => tabControl.SelectedTab.Name;

		/// <summary>
		/// Edit, duplicate, delete and move need exactly one selection, a connection and the Rules
		/// tab. Add and Settings need only a connection and the Rules tab. Synchronize needs a
		/// connection and at least one rule, on any tab.
		/// </summary>
		public void UpdateUiState(bool refreshRules = true)
		{
			var hasSelection = Rules.SelectedItems.Count == 1;
			var isRulesTabSelected = (SelectedTabIdentifier == RulesTabIdentifier);

			EditRule.Enabled =
			DuplicateRule.Enabled =
			DeleteRule.Enabled =
			MoveRuleUp.Enabled =
			MoveRuleDown.Enabled =
				(hasSelection && _model.IsConnected && isRulesTabSelected);

			AddRule.Enabled =
			Settings.Enabled =
			SettingsMenu.Enabled =
				(_model.IsConnected && isRulesTabSelected);

			Synchronize.Enabled =
			SynchronizeMenu.Enabled = 
				(_model.IsConnected && _model.Rules.Count > 0);


			// Additional disables for up and down
			MoveRuleUp.Enabled &= _model.Rules.IndexOf(SelectedRule) != 0;
			// With three rules, a selection at index 2 turns Down off here, and one at index 0
			// turns Up off just above. These checks narrow the earlier conditions and never
			// re-enable a button.
			MoveRuleDown.Enabled &= _model.Rules.IndexOf(SelectedRule) != (_model.Rules.Count - 1);

			// Kind of hacky, but if user manually changes selected tab, this function
			// will run and disable currently-disabled buttons

			Username.Text = _model.UserName;
			ServiceStatus.Text = _model.IsConnected ? "Connected" : "Disconnected";
			ServiceStatus.Image = _model.IsConnected ? Resources.connect : Resources.disconnect;

			ConnectDisconnectMenu.Image = ConnectDisconnect.Image = _model.IsConnected ? Resources.disconnect : Resources.connect;
			ConnectDisconnect.Text = ConnectDisconnectMenu.Text = _model.IsConnected ? "Logout" : "Login";

			// Any leftover upload text is cleared once disconnected.
			if (!_model.IsConnected)
			{
				ClearUploadStatusLabel();
			}

			if (refreshRules == true)
			{ 
				// The selection is captured by UniqueId before clearing, so the rebuilt items
				// reselect the same rule even after it has moved.
				var selectedRuleId = (SelectedRule == null ? Guid.Empty : SelectedRule.UniqueId);
				// BeginUpdate and EndUpdate wrap the clear and refill so the list is not redrawn
				// in between.
				Rules.BeginUpdate();
				Rules.SelectedItems.Clear();
				Rules.Items.Clear();

				Rules.Items.AddRange(_model.Rules.Select(r => new UploadRuleListViewItem(r, Rules) { Selected = (r.UniqueId == selectedRuleId) }).ToArray());
				Rules.EndUpdate();
			}
		}

		/// <summary>
		/// Once the window handle exists, this runs UpdateUiState through a synchronous Invoke;
		/// before that it calls it directly.
		/// </summary>
		public void InvokeUpdateUiState(bool refreshRules = true)
		{
			if (this.IsHandleCreated)
				this.Invoke(new MethodInvoker(() => UpdateUiState(refreshRules)));
			else
				UpdateUiState(refreshRules);
		}

		/// <summary>
		/// When disconnected, an already open login dialog is brought forward rather than opening a
		/// second one. When connected, a logout message is published synchronously.
		/// </summary>
		private void ConnectDisconnect_Click(object sender, EventArgs e)
		{
			if (!_model.IsConnected)
			{
				if (Program.LoginDialog != null)
				{
					Program.LoginDialog.BringToFront();
				}
				else
				{
					var loginDialog = Root.Container.Resolve<ILoginDialog>();
					var cfgManager = Root.Container.Resolve<IConfigurationManager>();
					// The dialog is given the web service URL and authentication method from the
					// current configuration.
					loginDialog.ShowDialog(cfgManager.Configuration.WebserviceUrl, cfgManager.Configuration.AuthenticationMethod);
				}
			}
			else
			{
				_messengerHub.Publish(new UserLoggedOutMessage().ToMessage(this));
			}
		}

		/// <summary>
		/// The clone goes to EditRule with true, while Edit and double-click pass the rule itself
		/// with false.
		/// </summary>
		private void DuplicateRule_Click(object sender, EventArgs e)
		{
			var rule = SelectedRule.Clone();
			_model.EditRule(rule, true);
		}

		private void DeleteRule_Click(object sender, EventArgs e)
		{
			_model.DeleteRule(SelectedRule);
		}

		/// <summary>
		/// The guard checks the list position. The swap then uses the rule's index in _model.Rules,
		/// so a rule at index 3 trades places with the one at index 2. A configuration change is
		/// published asynchronously, and the list view is not rebuilt here.
		/// </summary>
		private void MoveRuleUp_Click(object sender, EventArgs e)
		{
			if (Rules.SelectedIndices.Count == 1 && Rules.SelectedIndices[0] > 0)
			{
				int index = _model.Rules.IndexOf(SelectedRule);
				var other = _model.Rules[index - 1];
				_model.Rules[index - 1] = SelectedRule;
				_model.Rules[index] = other;
				_messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
			}
		}

		/// <summary>
		/// This mirrors MoveRuleUp_Click: the last list position is excluded, and index 3 trades
		/// places with index 4.
		/// </summary>
		private void MoveRuleDown_Click(object sender, EventArgs e)
		{
			if (Rules.SelectedIndices.Count == 1 && Rules.SelectedIndices[0] < Rules.Items.Count - 1)
			{
				int index = _model.Rules.IndexOf(SelectedRule);
				var other = _model.Rules[index + 1];
				_model.Rules[index + 1] = SelectedRule;
				_model.Rules[index] = other;
				_messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
			}
		}

		/// <summary>
		/// Toggles the flag in place, then publishes a configuration change as the move handlers
		/// do.
		/// </summary>
		private void EnableDisableMenuItem_Click(object sender, EventArgs e)
		{
			SelectedRule.IsEnabled = !SelectedRule.IsEnabled;
			_messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
		}

		/// <summary>
		/// Follows the same pattern as login: an open settings dialog is brought forward instead of
		/// a second being opened.
		/// </summary>
		private void Settings_Click(object sender, EventArgs e)
		{
			if (Program.SettingsDialog != null)
			{
				Program.SettingsDialog.BringToFront();
			}
			else
			{
				var dlg = Root.Container.Resolve<FolderMonitor.Settings.View>();
				dlg.ShowDialog();
			}
		}

		private void Synchronize_Click(object sender, EventArgs e)
		{
			_messengerHub.Publish(new SynchronizeMessage().ToMessage(this));
		}

		/// <summary>
		/// Rebuilds the rule icons at a size scaled from 16×16, using the same keys the designer
		/// gave them.
		/// </summary>
		private void ScaleListView(float dpiScale)
		{
			ImageList scaledListImages = new ImageList
			{
				ImageSize = FormHelpers.ScaleSize(16, 16, dpiScale)
			};
			scaledListImages.Images.Add("control_pause.png", Resources.control_pause);
			scaledListImages.Images.Add("control_play_blue.png", Resources.control_play_blue);
			Rules.SmallImageList = scaledListImages;
		}

		/// <summary>
		/// Column widths scale by the layout factor, while tool strips and icons use the screen DPI
		/// relative to 96; at 192 DPI, dpiScale is 2.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			FormHelpers.ScaleColumnHeader(Description, factor);
			FormHelpers.ScaleColumnHeader(LocalFolder, factor);
			FormHelpers.ScaleColumnHeader(FileFilters, factor);
			FormHelpers.ScaleColumnHeader(Subfolders, factor);
			FormHelpers.ScaleColumnHeader(Destination, factor);
			FormHelpers.ScaleColumnHeader(MaxEntriesPerPage, factor);
			using var graphics = CreateGraphics();
			var dpiScale = graphics.DpiX / 96f;

			FormHelpers.ScaleToolStrip(Toolbar, dpiScale);
			FormHelpers.ScaleToolStrip(Status, dpiScale);
			FormHelpers.ScaleToolStrip(TrayIconMenu, dpiScale);
			FormHelpers.ScaleToolStrip(RuleContextMenu, dpiScale);
			ScaleListView(dpiScale);
		}

		/// <summary>
		/// Reruns the update without refilling the list, so the tab-dependent buttons follow the
		/// selected tab.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUiState(false);
		}

		/// <summary>
		/// Double-clicking opens the selected rule for editing, the same as the Edit action.
		/// </summary>
		private void Rules_DoubleClick(object sender, EventArgs e)
		{
			_model.EditRule(SelectedRule, false);
		}
	}
}
