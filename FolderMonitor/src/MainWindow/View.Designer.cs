namespace FolderMonitor.MainWindow
{
	partial class View
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(View));
			System.Windows.Forms.ListViewGroup listViewGroup1 = new System.Windows.Forms.ListViewGroup("Enabled", System.Windows.Forms.HorizontalAlignment.Center);
			System.Windows.Forms.ListViewGroup listViewGroup2 = new System.Windows.Forms.ListViewGroup("Disabled", System.Windows.Forms.HorizontalAlignment.Center);
			this.TrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.TrayIconMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.openFolderMonitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SettingsMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.SynchronizeMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.TrayIconMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.ConnectDisconnectMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.Status = new System.Windows.Forms.StatusStrip();
			this.ServiceStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.Username = new System.Windows.Forms.ToolStripStatusLabel();
			this.UploadStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.UploadProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.Rules = new System.Windows.Forms.ListView();
			this.Description = new System.Windows.Forms.ColumnHeader();
			this.LocalFolder = new System.Windows.Forms.ColumnHeader();
			this.FileFilters = new System.Windows.Forms.ColumnHeader();
			this.Subfolders = new System.Windows.Forms.ColumnHeader();
			this.Destination = new System.Windows.Forms.ColumnHeader();
			this.MaxEntriesPerPage = new System.Windows.Forms.ColumnHeader();
			this.RuleContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.EditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.DuplicateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.DeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.RuleContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.MoveUpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MoveDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.EnableDisableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.ListImages = new System.Windows.Forms.ImageList(this.components);
			this.Toolbar = new System.Windows.Forms.ToolStrip();
			this.AddRule = new System.Windows.Forms.ToolStripButton();
			this.EditRule = new System.Windows.Forms.ToolStripButton();
			this.DuplicateRule = new System.Windows.Forms.ToolStripButton();
			this.DeleteRule = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.MoveRuleUp = new System.Windows.Forms.ToolStripButton();
			this.MoveRuleDown = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ConnectDisconnect = new System.Windows.Forms.ToolStripButton();
			this.Synchronize = new System.Windows.Forms.ToolStripButton();
			this.Settings = new System.Windows.Forms.ToolStripButton();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.rulesTabPage = new System.Windows.Forms.TabPage();
			this.foldersTabPage = new System.Windows.Forms.TabPage();
			toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.TrayIconMenu.SuspendLayout();
			this.Status.SuspendLayout();
			this.RuleContextMenu.SuspendLayout();
			this.Toolbar.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.rulesTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripStatusLabel1
			// 
			toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			toolStripStatusLabel1.Size = new System.Drawing.Size(95, 32);
			toolStripStatusLabel1.Text = "Service:";
			// 
			// TrayIcon
			// 
			this.TrayIcon.ContextMenuStrip = this.TrayIconMenu;
			this.TrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("TrayIcon.Icon")));
			this.TrayIcon.Text = "FentaVik Folder Monitor";
			this.TrayIcon.Visible = true;
			// 
			// TrayIconMenu
			// 
			this.TrayIconMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.TrayIconMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.openFolderMonitorToolStripMenuItem,
			this.SettingsMenu,
			this.SynchronizeMenu,
			this.TrayIconMenuSeparator,
			this.ConnectDisconnectMenu,
			this.exitToolStripMenuItem});
			this.TrayIconMenu.Name = "TrayIconMenu";
			this.TrayIconMenu.Size = new System.Drawing.Size(490, 210);
			// 
			// openFolderMonitorToolStripMenuItem
			// 
			this.openFolderMonitorToolStripMenuItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.openFolderMonitorToolStripMenuItem.Image = Resources.folder_magnify;
			this.openFolderMonitorToolStripMenuItem.Name = "openFolderMonitorToolStripMenuItem";
			this.openFolderMonitorToolStripMenuItem.Size = new System.Drawing.Size(489, 40);
			this.openFolderMonitorToolStripMenuItem.Text = "Open FentaVik Folder Monitor";
			this.openFolderMonitorToolStripMenuItem.Click += new System.EventHandler(this.TrayIcon_DoubleClick);
			// 
			// SettingsMenu
			// 
			this.SettingsMenu.Image = Resources.cog;
			this.SettingsMenu.Name = "SettingsMenu";
			this.SettingsMenu.Size = new System.Drawing.Size(489, 40);
			this.SettingsMenu.Text = "Settings";
			this.SettingsMenu.Click += new System.EventHandler(this.Settings_Click);
			// 
			// SynchronizeMenu
			// 
			this.SynchronizeMenu.Image = Resources.Synchronize_16x;
			this.SynchronizeMenu.Name = "SynchronizeMenu";
			this.SynchronizeMenu.Size = new System.Drawing.Size(489, 40);
			this.SynchronizeMenu.Text = "Synchronize";
			this.SynchronizeMenu.Click += new System.EventHandler(this.Synchronize_Click);
			// 
			// TrayIconMenuSeparator
			// 
			this.TrayIconMenuSeparator.Name = "TrayIconMenuSeparator";
			this.TrayIconMenuSeparator.Size = new System.Drawing.Size(486, 6);
			// 
			// ConnectDisconnectMenu
			// 
			this.ConnectDisconnectMenu.Image = Resources.disconnect;
			this.ConnectDisconnectMenu.Name = "ConnectDisconnectMenu";
			this.ConnectDisconnectMenu.Size = new System.Drawing.Size(489, 40);
			this.ConnectDisconnectMenu.Text = "Logout";
			this.ConnectDisconnectMenu.Click += new System.EventHandler(this.ConnectDisconnect_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Image = Resources.door_in;
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(489, 40);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// Status
			// 
			this.Status.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.Status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			toolStripStatusLabel1,
			this.ServiceStatus,
			this.Username,
			this.UploadStatusLabel,
			this.UploadProgressBar});
			this.Status.Location = new System.Drawing.Point(0, 1080);
			this.Status.Name = "Status";
			this.Status.Padding = new System.Windows.Forms.Padding(4, 0, 60, 0);
			this.Status.ShowItemToolTips = true;
			this.Status.Size = new System.Drawing.Size(2490, 42);
			this.Status.TabIndex = 1;
			this.Status.Text = "statusStrip1";
			// 
			// ServiceStatus
			// 
			this.ServiceStatus.Image = Resources.disconnect;
			this.ServiceStatus.Name = "ServiceStatus";
			this.ServiceStatus.Size = new System.Drawing.Size(191, 32);
			this.ServiceStatus.Text = "Disconnected";
			// 
			// Username
			// 
			this.Username.Image = Resources.user;
			this.Username.Margin = new System.Windows.Forms.Padding(10, 3, 0, 2);
			this.Username.Name = "Username";
			this.Username.Size = new System.Drawing.Size(101, 37);
			this.Username.Text = "none";
			// 
			// UploadStatusLabel
			// 
			this.UploadStatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.UploadStatusLabel.Name = "UploadStatusLabel";
			this.UploadStatusLabel.Size = new System.Drawing.Size(2029, 32);
			this.UploadStatusLabel.Spring = true;
			this.UploadStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// UploadProgressBar
			// 
			this.UploadProgressBar.AutoSize = false;
			this.UploadProgressBar.Margin = new System.Windows.Forms.Padding(1, 8, 1, 8);
			this.UploadProgressBar.Name = "UploadProgressBar";
			this.UploadProgressBar.Size = new System.Drawing.Size(434, 26);
			this.UploadProgressBar.Visible = false;
			// 
			// Rules
			// 
			this.Rules.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.Rules.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.Description,
			this.LocalFolder,
			this.FileFilters,
			this.Subfolders,
			this.Destination,
			this.MaxEntriesPerPage});
			this.Rules.ContextMenuStrip = this.RuleContextMenu;
			this.Rules.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Rules.FullRowSelect = true;
			listViewGroup1.Header = "Enabled";
			listViewGroup1.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
			listViewGroup1.Name = "EnabledGroup";
			listViewGroup2.Header = "Disabled";
			listViewGroup2.HeaderAlignment = System.Windows.Forms.HorizontalAlignment.Center;
			listViewGroup2.Name = "DisabledGroup";
			this.Rules.Groups.AddRange(new System.Windows.Forms.ListViewGroup[] {
			listViewGroup1,
			listViewGroup2});
			this.Rules.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.Rules.HideSelection = false;
			this.Rules.Location = new System.Drawing.Point(6, 8);
			this.Rules.Margin = new System.Windows.Forms.Padding(14, 16, 14, 16);
			this.Rules.MultiSelect = false;
			this.Rules.Name = "Rules";
			this.Rules.Size = new System.Drawing.Size(2462, 968);
			this.Rules.SmallImageList = this.ListImages;
			this.Rules.TabIndex = 2;
			this.Rules.UseCompatibleStateImageBehavior = false;
			this.Rules.View = System.Windows.Forms.View.Details;
			this.Rules.SelectedIndexChanged += new System.EventHandler(this.Rules_SelectedIndexChanged);
			this.Rules.DoubleClick += new System.EventHandler(this.Rules_DoubleClick);
			// 
			// Description
			// 
			this.Description.Text = "Name";
			this.Description.Width = 150;
			// 
			// LocalFolder
			// 
			this.LocalFolder.Text = "Local Folder";
			this.LocalFolder.Width = 375;
			// 
			// FileFilters
			// 
			this.FileFilters.Text = "Filters";
			this.FileFilters.Width = 200;
			// 
			// Subfolders
			// 
			this.Subfolders.Text = "Subfolders";
			this.Subfolders.Width = 80;
			// 
			// Destination
			// 
			this.Destination.Text = "LA Destination";
			this.Destination.Width = 300;
			// 
			// MaxEntriesPerPage
			// 
			this.MaxEntriesPerPage.Text = "Max Entries";
			this.MaxEntriesPerPage.Width = 120;
			// 
			// RuleContextMenu
			// 
			this.RuleContextMenu.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.RuleContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.EditMenuItem,
			this.DuplicateMenuItem,
			this.DeleteMenuItem,
			this.RuleContextMenuSeparator,
			this.MoveUpMenuItem,
			this.MoveDownMenuItem,
			this.EnableDisableMenuItem});
			this.RuleContextMenu.Name = "RuleContextMenu";
			this.RuleContextMenu.Size = new System.Drawing.Size(235, 250);
			this.RuleContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.RuleContextMenu_Opening);
			// 
			// EditMenuItem
			// 
			this.EditMenuItem.Image = Resources.edit;
			this.EditMenuItem.Name = "EditMenuItem";
			this.EditMenuItem.Size = new System.Drawing.Size(234, 40);
			this.EditMenuItem.Text = "Edit";
			this.EditMenuItem.Click += new System.EventHandler(this.EditRule_Click);
			// 
			// DuplicateMenuItem
			// 
			this.DuplicateMenuItem.Image = Resources.page_copy;
			this.DuplicateMenuItem.Name = "DuplicateMenuItem";
			this.DuplicateMenuItem.Size = new System.Drawing.Size(234, 40);
			this.DuplicateMenuItem.Text = "Duplicate";
			this.DuplicateMenuItem.Click += new System.EventHandler(this.DuplicateRule_Click);
			// 
			// DeleteMenuItem
			// 
			this.DeleteMenuItem.Image = Resources.delete;
			this.DeleteMenuItem.Name = "DeleteMenuItem";
			this.DeleteMenuItem.Size = new System.Drawing.Size(234, 40);
			this.DeleteMenuItem.Text = "Delete";
			this.DeleteMenuItem.Click += new System.EventHandler(this.DeleteRule_Click);
			// 
			// RuleContextMenuSeparator
			// 
			this.RuleContextMenuSeparator.Name = "RuleContextMenuSeparator";
			this.RuleContextMenuSeparator.Size = new System.Drawing.Size(231, 6);
			// 
			// MoveUpMenuItem
			// 
			this.MoveUpMenuItem.Image = Resources.arrow_up;
			this.MoveUpMenuItem.Name = "MoveUpMenuItem";
			this.MoveUpMenuItem.Size = new System.Drawing.Size(234, 40);
			this.MoveUpMenuItem.Text = "Move Up";
			this.MoveUpMenuItem.Click += new System.EventHandler(this.MoveRuleUp_Click);
			// 
			// MoveDownMenuItem
			// 
			this.MoveDownMenuItem.Image = Resources.arrow_down;
			this.MoveDownMenuItem.Name = "MoveDownMenuItem";
			this.MoveDownMenuItem.Size = new System.Drawing.Size(234, 40);
			this.MoveDownMenuItem.Text = "Move Down";
			this.MoveDownMenuItem.Click += new System.EventHandler(this.MoveRuleDown_Click);
			// 
			// EnableDisableMenuItem
			// 
			this.EnableDisableMenuItem.Image = Resources.control_pause;
			this.EnableDisableMenuItem.Name = "EnableDisableMenuItem";
			this.EnableDisableMenuItem.Size = new System.Drawing.Size(234, 40);
			this.EnableDisableMenuItem.Text = "Disable";
			this.EnableDisableMenuItem.Click += new System.EventHandler(this.EnableDisableMenuItem_Click);
			// 
			// ListImages
			// 
			this.ListImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ListImages.ImageStream")));
			this.ListImages.TransparentColor = System.Drawing.Color.Transparent;
			this.ListImages.Images.SetKeyName(0, "control_pause.png");
			this.ListImages.Images.SetKeyName(1, "control_play_blue.png");
			// 
			// Toolbar
			// 
			this.Toolbar.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.Toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.AddRule,
			this.EditRule,
			this.DuplicateRule,
			this.DeleteRule,
			this.toolStripSeparator1,
			this.MoveRuleUp,
			this.MoveRuleDown,
			this.toolStripSeparator2,
			this.ConnectDisconnect,
			this.Synchronize,
			this.Settings});
			this.Toolbar.Location = new System.Drawing.Point(0, 0);
			this.Toolbar.Name = "Toolbar";
			this.Toolbar.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.Toolbar.Size = new System.Drawing.Size(2490, 42);
			this.Toolbar.TabIndex = 3;
			this.Toolbar.Text = "toolStrip1";
			// 
			// AddRule
			// 
			this.AddRule.Image = Resources.add;
			this.AddRule.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.AddRule.Name = "AddRule";
			this.AddRule.Size = new System.Drawing.Size(147, 36);
			this.AddRule.Text = "Add Rule";
			this.AddRule.Click += new System.EventHandler(this.AddRule_Click);
			// 
			// EditRule
			// 
			this.EditRule.Enabled = false;
			this.EditRule.Image = Resources.edit;
			this.EditRule.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.EditRule.Name = "EditRule";
			this.EditRule.Size = new System.Drawing.Size(90, 36);
			this.EditRule.Text = "Edit";
			this.EditRule.Click += new System.EventHandler(this.EditRule_Click);
			// 
			// DuplicateRule
			// 
			this.DuplicateRule.Enabled = false;
			this.DuplicateRule.Image = Resources.page_copy;
			this.DuplicateRule.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.DuplicateRule.Name = "DuplicateRule";
			this.DuplicateRule.Size = new System.Drawing.Size(151, 36);
			this.DuplicateRule.Text = "Duplicate";
			this.DuplicateRule.Click += new System.EventHandler(this.DuplicateRule_Click);
			// 
			// DeleteRule
			// 
			this.DeleteRule.Enabled = false;
			this.DeleteRule.Image = Resources.delete;
			this.DeleteRule.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.DeleteRule.Name = "DeleteRule";
			this.DeleteRule.Size = new System.Drawing.Size(120, 36);
			this.DeleteRule.Text = "Delete";
			this.DeleteRule.Click += new System.EventHandler(this.DeleteRule_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 42);
			// 
			// MoveRuleUp
			// 
			this.MoveRuleUp.Enabled = false;
			this.MoveRuleUp.Image = Resources.arrow_up;
			this.MoveRuleUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.MoveRuleUp.Name = "MoveRuleUp";
			this.MoveRuleUp.Size = new System.Drawing.Size(148, 36);
			this.MoveRuleUp.Text = "Move Up";
			this.MoveRuleUp.Click += new System.EventHandler(this.MoveRuleUp_Click);
			// 
			// MoveRuleDown
			// 
			this.MoveRuleDown.Enabled = false;
			this.MoveRuleDown.Image = Resources.arrow_down;
			this.MoveRuleDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.MoveRuleDown.Name = "MoveRuleDown";
			this.MoveRuleDown.Size = new System.Drawing.Size(180, 36);
			this.MoveRuleDown.Text = "Move Down";
			this.MoveRuleDown.Click += new System.EventHandler(this.MoveRuleDown_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 42);
			// 
			// ConnectDisconnect
			// 
			this.ConnectDisconnect.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.ConnectDisconnect.Image = Resources.connect;
			this.ConnectDisconnect.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ConnectDisconnect.Name = "ConnectDisconnect";
			this.ConnectDisconnect.Size = new System.Drawing.Size(109, 36);
			this.ConnectDisconnect.Text = "Login";
			this.ConnectDisconnect.Click += new System.EventHandler(this.ConnectDisconnect_Click);
			// 
			// Synchronize
			// 
			this.Synchronize.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.Synchronize.Image = Resources.Synchronize_16x;
			this.Synchronize.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.Synchronize.Name = "Synchronize";
			this.Synchronize.Size = new System.Drawing.Size(179, 36);
			this.Synchronize.Text = "Synchronize";
			this.Synchronize.Click += new System.EventHandler(this.Synchronize_Click);
			// 
			// Settings
			// 
			this.Settings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.Settings.Image = Resources.cog;
			this.Settings.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.Settings.Name = "Settings";
			this.Settings.Size = new System.Drawing.Size(136, 36);
			this.Settings.Text = "Settings";
			this.Settings.Click += new System.EventHandler(this.Settings_Click);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.rulesTabPage);
			this.tabControl.Controls.Add(this.foldersTabPage);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(0, 42);
			this.tabControl.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(2490, 1038);
			this.tabControl.TabIndex = 4;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// rulesTabPage
			// 
			this.rulesTabPage.Controls.Add(this.Rules);
			this.rulesTabPage.Location = new System.Drawing.Point(8, 46);
			this.rulesTabPage.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.rulesTabPage.Name = RulesTabIdentifier;
			this.rulesTabPage.Padding = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.rulesTabPage.Size = new System.Drawing.Size(2474, 984);
			this.rulesTabPage.TabIndex = 0;
			this.rulesTabPage.Text = "Rules";
			this.rulesTabPage.UseVisualStyleBackColor = true;
			// 
			// foldersTabPage
			// 
			this.foldersTabPage.Location = new System.Drawing.Point(8, 46);
			this.foldersTabPage.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.foldersTabPage.Name = FoldersTabIdentifier;
			this.foldersTabPage.Padding = new System.Windows.Forms.Padding(6, 8, 6, 8);
			this.foldersTabPage.Size = new System.Drawing.Size(2474, 974);
			this.foldersTabPage.TabIndex = 1;
			this.foldersTabPage.Text = "Folders";
			this.foldersTabPage.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(2490, 1122);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.Toolbar);
			this.Controls.Add(this.Status);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(14, 16, 14, 16);
			this.Name = "View";
			this.Text = "FentaVik Folder Monitor v";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.View_FormClosing);
			this.TrayIconMenu.ResumeLayout(false);
			this.Status.ResumeLayout(false);
			this.Status.PerformLayout();
			this.RuleContextMenu.ResumeLayout(false);
			this.Toolbar.ResumeLayout(false);
			this.Toolbar.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.rulesTabPage.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.NotifyIcon TrayIcon;
		private System.Windows.Forms.ContextMenuStrip TrayIconMenu;
		private System.Windows.Forms.ToolStripSeparator TrayIconMenuSeparator;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.StatusStrip Status;
		private System.Windows.Forms.ListView Rules;
		private System.Windows.Forms.ColumnHeader LocalFolder;
		private System.Windows.Forms.ColumnHeader FileFilters;
		private System.Windows.Forms.ColumnHeader Subfolders;
		private System.Windows.Forms.ColumnHeader Destination;
		private System.Windows.Forms.ColumnHeader MaxEntriesPerPage;
		private System.Windows.Forms.ToolStrip Toolbar;
		private System.Windows.Forms.ColumnHeader Description;
		private System.Windows.Forms.ToolStripButton AddRule;
		private System.Windows.Forms.ImageList ListImages;
		private System.Windows.Forms.ToolStripButton EditRule;
		private System.Windows.Forms.ToolStripButton DuplicateRule;
		private System.Windows.Forms.ToolStripButton DeleteRule;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton MoveRuleUp;
		private System.Windows.Forms.ToolStripButton MoveRuleDown;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton Settings;
		private System.Windows.Forms.ContextMenuStrip RuleContextMenu;
		private System.Windows.Forms.ToolStripMenuItem EditMenuItem;
		private System.Windows.Forms.ToolStripMenuItem DuplicateMenuItem;
		private System.Windows.Forms.ToolStripMenuItem DeleteMenuItem;
		private System.Windows.Forms.ToolStripSeparator RuleContextMenuSeparator;
		private System.Windows.Forms.ToolStripMenuItem MoveUpMenuItem;
		private System.Windows.Forms.ToolStripMenuItem MoveDownMenuItem;
		private System.Windows.Forms.ToolStripMenuItem EnableDisableMenuItem;
		private System.Windows.Forms.ToolStripMenuItem openFolderMonitorToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem SettingsMenu;
		private System.Windows.Forms.ToolStripMenuItem ConnectDisconnectMenu;
		public System.Windows.Forms.ToolStripStatusLabel ServiceStatus;
		public System.Windows.Forms.ToolStripStatusLabel Username;
		public System.Windows.Forms.ToolStripButton ConnectDisconnect;
		private System.Windows.Forms.ToolStripButton Synchronize;
		private System.Windows.Forms.ToolStripMenuItem SynchronizeMenu;
		private System.Windows.Forms.ToolStripStatusLabel UploadStatusLabel;
		private System.Windows.Forms.ToolStripProgressBar UploadProgressBar;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage rulesTabPage;
		private System.Windows.Forms.TabPage foldersTabPage;
	}
}
