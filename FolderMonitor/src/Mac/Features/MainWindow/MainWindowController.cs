/*
 * Hosts the main window: a toolbar for managing upload rules, a rules table, connection and user
 * status, and a label plus progress bar for the current upload. Engine events reach it as
 * messenger-hub messages, and each handler updates controls and then calls UpdateUiState, which
 * recomputes which buttons are active and reloads the rules table. Rule edits work on a copy in a
 * modal editor, are written back only when the editor ends with Stop, and are then announced with
 * a ConfigurationChangedMessage. That message returns through OnConfigurationChanged, so the table
 * is refreshed after each add, edit, delete or move. Closing the window disposes the
 * subscriptions, cancels web-service calls and terminates the application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Engine.UI;
using FolderMonitor.Mac.Features.Common;
using FolderMonitor.Mac.Features.Settings;
using FolderMonitor.Mac.Features.SyncStatus;
using FolderMonitor.Mac.Features.UploadRuleEditor;
using FolderMonitor.Mac.Infrastructure;
using Foundation;

namespace FolderMonitor.Mac.Features.MainWindow
{
    /// <summary>
    /// The registered name exposes the class to the Objective-C runtime, so the MainWindow nib can
    /// bind to it and set the outlets and actions declared below.
    /// </summary>
    [Register("MainWindowController")]
    public class MainWindowController : NSWindowController, INSWindowDelegate, INSTabViewDelegate
    {
        #region Constants

        /// <summary>
        /// Compared with the selected tab's identifier in UpdateUiState; the rule-editing buttons
        /// are active only while the tab with this identifier is showing.
        /// </summary>
        private const string RulesTabIdentifier = "Rules";
        private const string FoldersTabIdentifier = "Folders";

        #endregion

        #region Services

        /// <summary>
        /// Carries both directions: engine events arrive through subscriptions, and rule changes,
        /// logout and sync requests leave through Publish and PublishAsync.
        /// </summary>
        private readonly ITinyMessengerHub _messengerHub;
        /// <summary>
        /// The rules in Configuration.UploadRules are edited in place, and their list order is the
        /// order shown in the table.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;

        #endregion

        #region IBOutlet

        [Outlet]
        private ActivatableItem AddRuleButton { get; set; }

        [Outlet]
        private ActivatableItem ConnectDisconnectButton { get; set; }

        [Outlet]
        private NSImageView ConnectionStatusIcon { get; set; }

        [Outlet]
        private NSTextField ConnectionStatusLabel { get; set; }

        [Outlet]
        private ActivatableItem DeleteRuleButton { get; set; }

        [Outlet]
        private ActivatableItem DuplicateRuleButton { get; set; }

        [Outlet]
        private ActivatableItem EditRuleButton { get; set; }

        [Outlet]
        private NSTextField LastUploadLabel { get; set; }

        [Outlet]
        private ActivatableItem MoveRuleDownButton { get; set; }

        [Outlet]
        private ActivatableItem MoveRuleUpButton { get; set; }

        [Outlet]
        private NSTableView RulesTable { get; set; }

        [Outlet]
        private ActivatableItem SettingsButton { get; set; }

        [Outlet]
        private ActivatableItem SynchronizeButton { get; set; }

        [Outlet]
        private NSTabView TabView { get; set; }

        [Outlet]
        private NSProgressIndicator UploadProgress { get; set; }

        [Outlet]
        private NSTextField UserNameLabel { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Runs before the nib is loaded, so it only stores services and subscribes; the outlets
        /// are not set until AwakeFromNib.
        /// </summary>
        public MainWindowController(ITinyMessengerHub messengerHub, IConfigurationManager configurationManager)
            : base("MainWindow")
        {
            _configurationManager = configurationManager;
            _messengerHub = messengerHub;

            // The handlers subscribed below all change AppKit controls, and each subscription is
            // given this one shared proxy.
            var mainThreadMessagingProxy = new MainThreadTinyMessageProxy();

            // Each token is kept so WillClose can dispose it and stop further deliveries after the
            // window is gone.
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<ShowNotificationMessage>>(OnShowNotification, mainThreadMessagingProxy));
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<FileUploadProgressMessage>>(OnFileUploadProgress, mainThreadMessagingProxy));
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<FileUploadStatusMessage>>(OnFileUploadStatus, mainThreadMessagingProxy));
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<UserLoggedInMessage>>(UserLoggedIn, mainThreadMessagingProxy));
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<UserLoggedOutMessage>>(UserLoggedOut, mainThreadMessagingProxy));
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<ConfigurationChangedMessage>>(OnConfigurationChanged, mainThreadMessagingProxy));
            tinyMessageSubscriptionTokens.Add(messengerHub.Subscribe<GenericTinyMessage<ShowSettingsMessage>>(OnShowSettings, mainThreadMessagingProxy));
        }

        /// <summary>
        /// Outlets are set by now, so this is the first point where the table, labels and tab view
        /// can be wired and initialised.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            Window.Delegate = this;

            // The data source reads the rules from the configuration manager, and the delegate
            // reports selection changes back here through OnSelectionChanged.
            var dataSource = new UploadRulesListController(_configurationManager);
            var tableDelegate = new UploadRulesListDelegate(dataSource);
            tableDelegate.OnSelectionChanged = () =>
            {
                OnRuleSelected(dataSource);
            };

            RulesTable.DataSource = dataSource;
            RulesTable.Delegate = tableDelegate;
            RulesTable.ReloadData();

            // A double-click on empty space leaves SelectedRule null, so the editor opens only
            // when a row is selected.
            RulesTable.DoubleClick += (sender, e) =>
            {
                if (SelectedRule == null)
                    return;

                EditRule(this);
            };

            // The setter writes the status label, icon and connect button, so setting it here puts
            // the window in its logged-out look until a UserLoggedInMessage arrives.
            IsConnected = false;
            HideFileProgress();

            var syncStatusController = new FolderMonitor.Mac.Features.SyncStatus.SyncStatusViewController();
            // The sync status view is added to the second tab by position, and it is sized to
            // match that tab's view.
            var syncStatusTabItem = TabView.Items[1];
            syncStatusTabItem.View.AddSubview(syncStatusController.View);
            syncStatusController.View.SetFrameSize(syncStatusTabItem.View.Frame.Size);
        }

        #endregion

        #region INSWindowDelegate

        /// <summary>
        /// Returning false keeps the window open; only the Quit choice lets the close go ahead.
        /// </summary>
        [Export("windowShouldClose:")]
        public bool WindowShouldClose(NSObject sender)
        {
            var result = MessageBox.Show("Changes to monitored folders are detected only when the application is running.", "Quit FentaVik Folder Monitor?", MessageBoxButton.QuitCancel);
            return result == MessageBoxResult.Quit;
        }

        /// <summary>
        /// Closing this window ends the application: subscriptions are disposed first so no handler
        /// touches disposed views, then pending web-service calls are cancelled before Terminate.
        /// </summary>
        [Export("windowWillClose:")]
        public void WillClose(NSNotification notification)
        {
            tinyMessageSubscriptionTokens.ForEach(token => token.Dispose());
            Root.Container.Resolve<IWebServiceClient>().CancelAll();
            NSApplication.SharedApplication.Terminate(this);
            return;
        }

        #endregion

        #region INSTabViewDelegate

        /// <summary>
        /// Switching tabs changes whether the rules tab is active, which decides the state of most
        /// toolbar buttons.
        /// </summary>
        [Export("tabView:didSelectTabViewItem:")]
        public void DidSelect(NSTabView tabView, NSTabViewItem tabViewItem)
        {
            UpdateUiState();
        }

        #endregion

        #region IBAction

        /// <summary>
        /// A new empty rule goes into the editor with shouldAdd set, so it joins the configuration
        /// only if the editor is accepted.
        /// </summary>
        [Action("AddRule:")]
        private void AddRule(NSObject sender)
        {
            EditRule(new UploadRule(), true);
        }

        /// <summary>
        /// When connected, logout is published and UserLoggedOut resets the UI; when not connected,
        /// the login dialog opens with the configured web-service URL and authentication method,
        /// and IsConnected changes only once a UserLoggedInMessage arrives.
        /// </summary>
        [Action("ConnectDisconnect:")]
        private void ConnectDisconnect(NSObject sender)
        {
            if (IsConnected)
            {
                _messengerHub.Publish(new UserLoggedOutMessage().ToMessage(this));
            }
            else
            {
                var dialog = Root.Container.Resolve<ILoginDialog>();
                var configurationManager = Root.Container.Resolve<IConfigurationManager>();
                dialog.ShowDialog(configurationManager.Configuration.WebserviceUrl, configurationManager.Configuration.AuthenticationMethod);
            }
        }

        /// <summary>
        /// The rule is removed by reference from the configuration list. SelectedRule is cleared so
        /// UpdateUiState does not try to reselect it, and the published change triggers a second
        /// refresh through OnConfigurationChanged.
        /// </summary>
        [Action("DeleteRule:")]
        private void DeleteRule(NSObject sender)
        {
            var result = MessageBox.Show("Are sure you want to delete this upload rule?", "Confirm", MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                _configurationManager.Configuration.UploadRules.Remove(SelectedRule);
                SelectedRule = null;
                UpdateUiState();
                _messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
            }
        }

        /// <summary>
        /// The clone is edited as a new rule, so cancelling the editor leaves the configuration
        /// without the copy.
        /// </summary>
        [Action("DuplicateRule:")]
        private void DuplicateRule(NSObject sender)
        {
            var copy = SelectedRule.Clone();
            EditRule(copy, true);
        }

        [Action("EditRule:")]
        private void EditRule(NSObject sender)
        {
            EditRule(SelectedRule, false);
        }

        /// <summary>
        /// Ignored without a single selection or when the last row is selected. Example: with rules
        /// [A, B, C] and A selected, index 0 swaps with 1 to give [B, A, C]; the published change
        /// then reaches UpdateUiState, which reloads the table and reselects A at row 1 by its
        /// UniqueId.
        /// </summary>
        [Action("MoveRuleDown:")]
        private void MoveRuleDown(NSObject sender)
        {
            // The row checks stand in for list bounds: the table shows the same list, so index + 1
            // exists whenever the selection is not the last row.
            if (RulesTable.SelectedRowCount != 1 || RulesTable.SelectedRow == RulesTable.RowCount - 1)
                return;

            var index = _configurationManager.Configuration.UploadRules.IndexOf(SelectedRule);
            var nextRule = _configurationManager.Configuration.UploadRules[index + 1];
            _configurationManager.Configuration.UploadRules[index + 1] = SelectedRule;
            _configurationManager.Configuration.UploadRules[index] = nextRule;
            _messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
        }

        /// <summary>
        /// Mirror of MoveRuleDown: the rule at index - 1 swaps with the selected one, and row 0 or
        /// no selection returns early so index - 1 cannot go negative.
        /// </summary>
        [Action("MoveRuleUp:")]
        private void MoveRuleUp(NSObject sender)
        {
            if (RulesTable.SelectedRowCount != 1 || RulesTable.SelectedRow <= 0)
                return;

            var index = _configurationManager.Configuration.UploadRules.IndexOf(SelectedRule);
            var previousRule = _configurationManager.Configuration.UploadRules[index - 1];
            _configurationManager.Configuration.UploadRules[index - 1] = SelectedRule;
            _configurationManager.Configuration.UploadRules[index] = previousRule;
            _messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
        }

        /// <summary>
        /// The toolbar button opens the settings window directly; it is active only while
        /// connected, which matches the login check in OnShowSettings.
        /// </summary>
        [Action("Settings:")]
        private void Settings(NSObject sender)
        {
            var settingsWindow = Root.Container.Resolve<SettingsWindowController>();
            Window.RunModal(settingsWindow.Window);
        }

        /// <summary>
        /// Published with Publish, not PublishAsync; the handling of the sync request is left to
        /// the message's subscribers.
        /// </summary>
        [Action("Synchronize:")]
        private void Synchronize(NSObject sender)
        {
            _messengerHub.Publish(new SynchronizeMessage().ToMessage(this));
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Each outlet is disposed and then set to null, so the null checks make a second call do
        /// nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (TabView != null)
            {
                TabView.Dispose();
                TabView = null;
            }

            if (AddRuleButton != null)
            {
                AddRuleButton.Dispose();
                AddRuleButton = null;
            }

            if (ConnectDisconnectButton != null)
            {
                ConnectDisconnectButton.Dispose();
                ConnectDisconnectButton = null;
            }

            if (ConnectionStatusIcon != null)
            {
                ConnectionStatusIcon.Dispose();
                ConnectionStatusIcon = null;
            }

            if (ConnectionStatusLabel != null)
            {
                ConnectionStatusLabel.Dispose();
                ConnectionStatusLabel = null;
            }

            if (DeleteRuleButton != null)
            {
                DeleteRuleButton.Dispose();
                DeleteRuleButton = null;
            }

            if (DuplicateRuleButton != null)
            {
                DuplicateRuleButton.Dispose();
                DuplicateRuleButton = null;
            }

            if (EditRuleButton != null)
            {
                EditRuleButton.Dispose();
                EditRuleButton = null;
            }

            if (LastUploadLabel != null)
            {
                LastUploadLabel.Dispose();
                LastUploadLabel = null;
            }

            if (MoveRuleDownButton != null)
            {
                MoveRuleDownButton.Dispose();
                MoveRuleDownButton = null;
            }

            if (MoveRuleUpButton != null)
            {
                MoveRuleUpButton.Dispose();
                MoveRuleUpButton = null;
            }

            if (RulesTable != null)
            {
                RulesTable.Dispose();
                RulesTable = null;
            }

            if (SettingsButton != null)
            {
                SettingsButton.Dispose();
                SettingsButton = null;
            }

            if (SynchronizeButton != null)
            {
                SynchronizeButton.Dispose();
                SynchronizeButton = null;
            }

            if (UploadProgress != null)
            {
                UploadProgress.Dispose();
                UploadProgress = null;
            }

            if (UserNameLabel != null)
            {
                UserNameLabel.Dispose();
                UserNameLabel = null;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for IsConnected; write through the property so the status controls stay in
        /// step.
        /// </summary>
        private bool _isConnected;

        private List<TinyMessageSubscriptionToken> tinyMessageSubscriptionTokens = new List<TinyMessageSubscriptionToken>();

        /// <summary>
        /// The setter touches outlets, so it can be used only after AwakeFromNib. Each change also
        /// clears the upload status label.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                _isConnected = value;

                ConnectionStatusLabel.StringValue = value ? "Connected" : "Disconnected";
                ConnectDisconnectButton.Label = value ? "Disconnect" : "Connect";
                ConnectDisconnectButton.Image = value ? NSImage.ImageNamed("disconnect.png") : NSImage.ImageNamed("connect.png");
                ConnectionStatusIcon.Image = value ? NSImage.ImageNamed("connect.png") : NSImage.ImageNamed("disconnect.png");

                ClearUploadStatusLabel();
            }
        }

        /// <summary>
        /// Counts FinishedWithErrors reports since the last ClearLocalErrorCount; TaskFinished uses
        /// it to choose its message.
        /// </summary>
        public int LastUploadErrorCount;

        /// <summary>
        /// Set on each Finished status and reset to null on login and logout.
        /// </summary>
        public DateTime? LastUploadTime { get; private set; }

        public string LastUploadedFileName { get; private set; }

        #endregion

        #region Helpers

        /// <summary>
        /// A known total gives a determinate bar, with max set to the total and the value to the
        /// bytes sent. Example: 500,000 of 2,000,000 bytes fills a quarter. An unknown total
        /// switches the bar to indeterminate.
        /// </summary>
        private void OnFileUploadProgress(GenericTinyMessage<FileUploadProgressMessage> msg)
        {
            if (msg.Content.TotalBytes.HasValue)
            {
                UploadProgress.Indeterminate = false;
                UploadProgress.MaxValue = msg.Content.TotalBytes.Value;
                UploadProgress.DoubleValue = msg.Content.BytesTransferred;
            }
            else
            {
                UploadProgress.Indeterminate = true;
            }
        }

        /// <summary>
        /// The label is narrowed to end 8 points before the progress bar. Example: label left 20
        /// and bar left 300 give a width of 272.
        /// </summary>
        private void ShowFileProgress()
        {
            var uploadLabelFrame = LastUploadLabel.Frame;
            uploadLabelFrame.Width = UploadProgress.Frame.Left - uploadLabelFrame.Left - 8;
            LastUploadLabel.Frame = uploadLabelFrame;
            UploadProgress.Hidden = false;
        }

        /// <summary>
        /// The label is widened to the bar's right edge so it takes the bar's space. Example: label
        /// left 20 and bar right 450 give a width of 430.
        /// </summary>
        private void HideFileProgress()
        {
            var uploadLabelFrame = LastUploadLabel.Frame;
            uploadLabelFrame.Width = UploadProgress.Frame.Right - uploadLabelFrame.Left;
            LastUploadLabel.Frame = uploadLabelFrame;
            UploadProgress.Hidden = true;
        }

        private void ClearUploadStatusLabel()
        {
            LastUploadLabel.StringValue = "";
            LastUploadLabel.ToolTip = "";
        }

        /// <summary>
        /// Uploading shows the file name, with the full path as tooltip, and resets and shows the
        /// bar; every status that ends a task hides the bar. Finished and FinishedWithErrors change
        /// no controls and only record data for later messages.
        /// </summary>
        private void OnFileUploadStatus(GenericTinyMessage<FileUploadStatusMessage> msg)
        {
            switch (msg.Content.UploadStatus)
            {
                case UploadStatus.Uploading:
                    LastUploadLabel.StringValue = String.Format(Resources.FileStarted, Path.GetFileName(msg.Content.FileName));
                    LastUploadLabel.ToolTip = msg.Content.FileName;
                    UploadProgress.DoubleValue = 0;
                    ShowFileProgress();
                    break;
                case UploadStatus.Finished:
                    LastUploadedFileName = msg.Content.FileName;
                    LastUploadTime = DateTime.Now;
                    break;
                case UploadStatus.FinishedWithErrors:
                    // Errors add up across files within a task, so one TaskFinished after three
                    // failed files still shows the error message.
                    ++LastUploadErrorCount;
                    break;
                case UploadStatus.ClearLocalErrorCount:
                    ClearUploadStatusLabel();
                    LastUploadErrorCount = 0;
                    break;
                case UploadStatus.TaskFinished:
                    LastUploadLabel.StringValue = LastUploadErrorCount > 0 ? Resources.TaskFinishedSuccessfully_Errors : Resources.TaskFinishedSuccessfully;
                    HideFileProgress();
                    break;
                case UploadStatus.TaskCanceled:
                    ClearUploadStatusLabel();
                    HideFileProgress();
                    break;
                case UploadStatus.TaskFailed:
                    LastUploadLabel.StringValue = Resources.TaskFailed;
                    HideFileProgress();
                    break;
                case UploadStatus.Synchronize:
                    LastUploadLabel.StringValue = Resources.FilesSynchronized;
                    HideFileProgress();
                    break;
            }
        }

        private void OnConfigurationChanged(GenericTinyMessage<ConfigurationChangedMessage> msg)
        {
            UpdateUiState();
        }

        /// <summary>
        /// Resets the last-upload data and refreshes the buttons for the connected state; with no
        /// rules configured, the add-rule editor opens at once.
        /// </summary>
        private void UserLoggedIn(GenericTinyMessage<UserLoggedInMessage> msg)
        {
            IsConnected = true;
            UserNameLabel.StringValue = msg.Content.UserInfo.FullName;

            LastUploadTime = null;
            LastUploadedFileName = null;

            UpdateUiState();

            if (_configurationManager.Configuration.UploadRules.Count == 0)
            {
                AddRule(this);
            }
        }

        /// <summary>
        /// Clears the session display; UpdateUiState then turns off every rule and sync button
        /// because IsConnected is false.
        /// </summary>
        private void UserLoggedOut(GenericTinyMessage<UserLoggedOutMessage> msg)
        {
            IsConnected = false;
            UserNameLabel.StringValue = "none";
            LastUploadTime = null;
            LastUploadedFileName = null;

            UpdateUiState();
        }

        /// <summary>
        /// Error reports use the error dialog and questions use a Yes/No box; in both cases the
        /// callback runs only when the user answers Yes and a callback exists. Any other message is
        /// shown as plain information.
        /// </summary>
        private void OnShowNotification(GenericTinyMessage<ShowNotificationMessage> message)
        {
            var msg = message.Content;

            if (msg.ErrorReportMessage != null)
            {
                var dialog = new ErrorMessageDialog();
                var dialogResult = dialog.Show(msg);

                if (dialogResult == ErrorMessageResult.Yes && msg.ConfirmationCallback != null)
                    msg.ConfirmationCallback();
            }
            else if (msg.IsQuestion)
            {
                var result = MessageBox.Show(msg.Text, msg.Caption, MessageBoxButton.YesNo);

                if (result == MessageBoxResult.Yes && msg.ConfirmationCallback != null)
                    msg.ConfirmationCallback();
            }
            else
            {
                MessageBox.Show(msg.Text, msg.Caption);
            }
        }

        /// <summary>
        /// Null when no row is selected, and kept across table reloads by matching on UniqueId in
        /// UpdateUiState.
        /// </summary>
        UploadRule SelectedRule { get; set; }

        /// <summary>
        /// SelectedRow is -1 when nothing is selected, and ElementAtOrDefault returns null for
        /// out-of-range indexes, so an empty selection clears SelectedRule. The table is not
        /// reloaded here, because the selection has only just changed.
        /// </summary>
        private void OnRuleSelected(UploadRulesListController dataSource)
        {
            SelectedRule = dataSource.Rules.ElementAtOrDefault((int)RulesTable.SelectedRow);

            UpdateUiState(false);
        }

        /// <summary>
        /// Unlike the toolbar action, this route checks the login state and shows a notice when
        /// logged out.
        /// </summary>
        private void OnShowSettings(GenericTinyMessage<ShowSettingsMessage> msg)
        {
            if (!IsConnected)
            {
                MessageBox.Show("You need to be logged-in first.", "Information", MessageBoxButton.OK);
            }
            else
            {
                var settingsWindow = Root.Container.Resolve<SettingsWindowController>();
                Window.RunModal(settingsWindow.Window);
            }
        }

        #endregion

        #region Window getter

        /// <summary>
        /// Hides the base property with a typed one; the cast fails if the nib's window is not a
        /// MainWindow.
        /// </summary>
        public new MainWindow Window
        {
            get
            {
                return (MainWindow)base.Window;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// The editor gets WorkingCopy, not the rule itself, so cancelling leaves the rule
        /// untouched. On Stop each edited field is copied back, and FileFilters gets a new list so
        /// the rule does not share the editor's list. New rules are appended only at this point.
        /// </summary>
        private void EditRule(UploadRule selectedRule, bool shouldAdd)
        {
            // The override key "rule" is matched by name when the container builds the editor
            // controller.
            var ruleEditor = Root.Container.Resolve<UploadRuleEditorWindowController>(new NamedParameterOverloads
            {
                     { "rule", selectedRule.WorkingCopy() }
            });

            var editorResponse = Window.RunModal(ruleEditor.Window);
            if (editorResponse == (int)NSModalResponse.Stop)
            {
                selectedRule.Description = ruleEditor.Rule.Description;
                selectedRule.LocalFolder = ruleEditor.Rule.LocalFolder;

                selectedRule.FileFilters = new List<Guid>(ruleEditor.Rule.FileFilters);
                selectedRule.SubfolderHandling = ruleEditor.Rule.SubfolderHandling;
                selectedRule.DestinationLAFolder = ruleEditor.Rule.DestinationLAFolder;
                selectedRule.UseDailyPages = ruleEditor.Rule.UseDailyPages;
                selectedRule.PageMaxEntries = ruleEditor.Rule.PageMaxEntries;

                if (shouldAdd)
                    _configurationManager.Configuration.UploadRules.Add(selectedRule);

                UpdateUiState();
                _messengerHub.PublishAsync(new ConfigurationChangedMessage(true).ToMessage(this));
            }
        }

        /// <summary>
        /// Reads the selected tab's identifier as an NSString so it can be compared with the string
        /// constants.
        /// </summary>
        public String SelectedTabIdentifier
        {
            get
            {
                return TabView.Selected.Identifier as NSString;
            }
        }

        /// <summary>
        /// Five rule buttons need a selected rule, a connection and the rules tab; Add and Settings
        /// need the connection and the rules tab; Synchronize needs only the connection. The move
        /// buttons are then limited by position: with 3 rows, row 0 turns off Up and row 2 turns
        /// off Down.
        /// </summary>
        public void UpdateUiState(bool refreshRules = true)
        {
            var isRuleSelected = SelectedRule != null;
            var rulesTabActive = SelectedTabIdentifier == RulesTabIdentifier;

            MoveRuleDownButton.Active = MoveRuleUpButton.Active = DeleteRuleButton.Active = DuplicateRuleButton.Active = EditRuleButton.Active = (isRuleSelected && IsConnected) && rulesTabActive;
            SettingsButton.Active = AddRuleButton.Active = IsConnected && rulesTabActive;
            SynchronizeButton.Active = IsConnected;

            MoveRuleUpButton.Active &= (RulesTable.SelectedRow != 0);
            MoveRuleDownButton.Active &= (RulesTable.SelectedRow != RulesTable.RowCount - 1);

            if (refreshRules)
            {
                // The selection is remembered by UniqueId before ReloadData and searched for in
                // the reloaded rules. A rule that has been removed is not found, so no row is
                // reselected.
                var lastSelectedGuid = SelectedRule == null ? Guid.Empty : SelectedRule.UniqueId;

                RulesTable.ReloadData();
                var newSelectIndex = (RulesTable.DataSource as UploadRulesListController).Rules.FindIndex(r => r.UniqueId == lastSelectedGuid);
                if (newSelectIndex >= 0)
                    RulesTable.SelectRow(newSelectIndex, false);
            }
        }

        #endregion
    }
}
