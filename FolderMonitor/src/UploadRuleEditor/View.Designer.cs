namespace FolderMonitor.UploadRuleEditor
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
			this.NameLabel = new System.Windows.Forms.Label();
			this.Description = new System.Windows.Forms.TextBox();
			this.LocalFolderLabel = new System.Windows.Forms.Label();
			this.LocalFolder = new System.Windows.Forms.TextBox();
			this.SelectLocalFolder = new System.Windows.Forms.Button();
			this.FiltersGroup = new System.Windows.Forms.GroupBox();
			this.FileFilters = new System.Windows.Forms.ListView();
			this.FilterName = new System.Windows.Forms.ColumnHeader();
			this.FilterDefinition = new System.Windows.Forms.ColumnHeader();
			this.SelectFilters = new System.Windows.Forms.Button();
			this.SubfoldersGroup = new System.Windows.Forms.GroupBox();
			this.ExcludeSubfolders = new System.Windows.Forms.RadioButton();
			this.CombineSubfolders = new System.Windows.Forms.RadioButton();
			this.MapSubfolders = new System.Windows.Forms.RadioButton();
			this.DestinationLabel = new System.Windows.Forms.Label();
			this.Destination = new System.Windows.Forms.TextBox();
			this.SelectDestination = new System.Windows.Forms.Button();
			this.PagesGroup = new System.Windows.Forms.GroupBox();
			this.DailyPages = new System.Windows.Forms.RadioButton();
			this.SinglePage = new System.Windows.Forms.RadioButton();
			this.PageMaxEntriesLabel = new System.Windows.Forms.Label();
			this.PageMaxEntries = new System.Windows.Forms.NumericUpDown();
			this.Ok = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.FiltersGroup.SuspendLayout();
			this.SubfoldersGroup.SuspendLayout();
			this.PagesGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageMaxEntries)).BeginInit();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.AutoSize = true;
			this.NameLabel.Location = new System.Drawing.Point(12, 15);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(38, 13);
			this.NameLabel.TabIndex = 0;
			this.NameLabel.Text = "Name:";
			// 
			// Description
			// 
			this.Description.Location = new System.Drawing.Point(130, 12);
			this.Description.Name = "Description";
			this.Description.Size = new System.Drawing.Size(378, 20);
			this.Description.TabIndex = 1;
			// 
			// LocalFolderLabel
			// 
			this.LocalFolderLabel.AutoSize = true;
			this.LocalFolderLabel.Location = new System.Drawing.Point(12, 44);
			this.LocalFolderLabel.Name = "LocalFolderLabel";
			this.LocalFolderLabel.Size = new System.Drawing.Size(68, 13);
			this.LocalFolderLabel.TabIndex = 2;
			this.LocalFolderLabel.Text = "Local folder:";
			// 
			// LocalFolder
			// 
			this.LocalFolder.Location = new System.Drawing.Point(130, 41);
			this.LocalFolder.Name = "LocalFolder";
			this.LocalFolder.ReadOnly = true;
			this.LocalFolder.Size = new System.Drawing.Size(297, 20);
			this.LocalFolder.TabIndex = 3;
			// 
			// SelectLocalFolder
			// 
			this.SelectLocalFolder.Location = new System.Drawing.Point(433, 39);
			this.SelectLocalFolder.Name = "SelectLocalFolder";
			this.SelectLocalFolder.Size = new System.Drawing.Size(75, 23);
			this.SelectLocalFolder.TabIndex = 4;
			this.SelectLocalFolder.Text = "Browse...";
			this.SelectLocalFolder.UseVisualStyleBackColor = true;
			this.SelectLocalFolder.Click += new System.EventHandler(this.SelectLocalFolder_Click);
			// 
			// FiltersGroup
			// 
			this.FiltersGroup.Controls.Add(this.FileFilters);
			this.FiltersGroup.Controls.Add(this.SelectFilters);
			this.FiltersGroup.Location = new System.Drawing.Point(12, 70);
			this.FiltersGroup.Name = "FiltersGroup";
			this.FiltersGroup.Size = new System.Drawing.Size(496, 140);
			this.FiltersGroup.TabIndex = 5;
			this.FiltersGroup.TabStop = false;
			this.FiltersGroup.Text = "File filters";
			// 
			// FileFilters
			// 
			this.FileFilters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.FilterName,
			this.FilterDefinition});
			this.FileFilters.FullRowSelect = true;
			this.FileFilters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.FileFilters.Location = new System.Drawing.Point(9, 19);
			this.FileFilters.Name = "FileFilters";
			this.FileFilters.Size = new System.Drawing.Size(400, 112);
			this.FileFilters.TabIndex = 0;
			this.FileFilters.UseCompatibleStateImageBehavior = false;
			this.FileFilters.View = System.Windows.Forms.View.Details;
			// 
			// FilterName
			// 
			this.FilterName.Text = "Name";
			this.FilterName.Width = 150;
			// 
			// FilterDefinition
			// 
			this.FilterDefinition.Text = "Patterns";
			this.FilterDefinition.Width = 225;
			// 
			// SelectFilters
			// 
			this.SelectFilters.Location = new System.Drawing.Point(415, 19);
			this.SelectFilters.Name = "SelectFilters";
			this.SelectFilters.Size = new System.Drawing.Size(75, 23);
			this.SelectFilters.TabIndex = 1;
			this.SelectFilters.Text = "Select...";
			this.SelectFilters.UseVisualStyleBackColor = true;
			this.SelectFilters.Click += new System.EventHandler(this.SelectFilters_Click);
			// 
			// SubfoldersGroup
			// 
			this.SubfoldersGroup.Controls.Add(this.ExcludeSubfolders);
			this.SubfoldersGroup.Controls.Add(this.CombineSubfolders);
			this.SubfoldersGroup.Controls.Add(this.MapSubfolders);
			this.SubfoldersGroup.Location = new System.Drawing.Point(12, 216);
			this.SubfoldersGroup.Name = "SubfoldersGroup";
			this.SubfoldersGroup.Size = new System.Drawing.Size(496, 92);
			this.SubfoldersGroup.TabIndex = 6;
			this.SubfoldersGroup.TabStop = false;
			this.SubfoldersGroup.Text = "Subfolders";
			// 
			// ExcludeSubfolders
			// 
			this.ExcludeSubfolders.AutoSize = true;
			this.ExcludeSubfolders.Location = new System.Drawing.Point(9, 19);
			this.ExcludeSubfolders.Name = "ExcludeSubfolders";
			this.ExcludeSubfolders.Size = new System.Drawing.Size(113, 17);
			this.ExcludeSubfolders.TabIndex = 0;
			this.ExcludeSubfolders.TabStop = true;
			this.ExcludeSubfolders.Text = "Exclude subfolders";
			this.ExcludeSubfolders.UseVisualStyleBackColor = true;
			// 
			// CombineSubfolders
			// 
			this.CombineSubfolders.AutoSize = true;
			this.CombineSubfolders.Location = new System.Drawing.Point(9, 42);
			this.CombineSubfolders.Name = "CombineSubfolders";
			this.CombineSubfolders.Size = new System.Drawing.Size(290, 17);
			this.CombineSubfolders.TabIndex = 1;
			this.CombineSubfolders.TabStop = true;
			this.CombineSubfolders.Text = "Include subfolders, upload their files to the destination";
			this.CombineSubfolders.UseVisualStyleBackColor = true;
			// 
			// MapSubfolders
			// 
			this.MapSubfolders.AutoSize = true;
			this.MapSubfolders.Location = new System.Drawing.Point(9, 65);
			this.MapSubfolders.Name = "MapSubfolders";
			this.MapSubfolders.Size = new System.Drawing.Size(300, 17);
			this.MapSubfolders.TabIndex = 2;
			this.MapSubfolders.TabStop = true;
			this.MapSubfolders.Text = "Include subfolders, keep them as folders in the notebook";
			this.MapSubfolders.UseVisualStyleBackColor = true;
			// 
			// DestinationLabel
			// 
			this.DestinationLabel.AutoSize = true;
			this.DestinationLabel.Location = new System.Drawing.Point(12, 317);
			this.DestinationLabel.Name = "DestinationLabel";
			this.DestinationLabel.Size = new System.Drawing.Size(110, 13);
			this.DestinationLabel.TabIndex = 7;
			this.DestinationLabel.Text = "FentaVik destination:";
			// 
			// Destination
			// 
			this.Destination.Location = new System.Drawing.Point(130, 314);
			this.Destination.Name = "Destination";
			this.Destination.ReadOnly = true;
			this.Destination.Size = new System.Drawing.Size(297, 20);
			this.Destination.TabIndex = 8;
			// 
			// SelectDestination
			// 
			this.SelectDestination.Location = new System.Drawing.Point(433, 312);
			this.SelectDestination.Name = "SelectDestination";
			this.SelectDestination.Size = new System.Drawing.Size(75, 23);
			this.SelectDestination.TabIndex = 9;
			this.SelectDestination.Text = "Select...";
			this.SelectDestination.UseVisualStyleBackColor = true;
			this.SelectDestination.Click += new System.EventHandler(this.SelectDestination_Click);
			// 
			// PagesGroup
			// 
			this.PagesGroup.Controls.Add(this.DailyPages);
			this.PagesGroup.Controls.Add(this.SinglePage);
			this.PagesGroup.Controls.Add(this.PageMaxEntriesLabel);
			this.PagesGroup.Controls.Add(this.PageMaxEntries);
			this.PagesGroup.Location = new System.Drawing.Point(12, 343);
			this.PagesGroup.Name = "PagesGroup";
			this.PagesGroup.Size = new System.Drawing.Size(496, 70);
			this.PagesGroup.TabIndex = 10;
			this.PagesGroup.TabStop = false;
			this.PagesGroup.Text = "Pages";
			// 
			// DailyPages
			// 
			this.DailyPages.AutoSize = true;
			this.DailyPages.Location = new System.Drawing.Point(9, 19);
			this.DailyPages.Name = "DailyPages";
			this.DailyPages.Size = new System.Drawing.Size(130, 17);
			this.DailyPages.TabIndex = 0;
			this.DailyPages.TabStop = true;
			this.DailyPages.Text = "A new page every day";
			this.DailyPages.UseVisualStyleBackColor = true;
			// 
			// SinglePage
			// 
			this.SinglePage.AutoSize = true;
			this.SinglePage.Location = new System.Drawing.Point(9, 42);
			this.SinglePage.Name = "SinglePage";
			this.SinglePage.Size = new System.Drawing.Size(130, 17);
			this.SinglePage.TabIndex = 1;
			this.SinglePage.TabStop = true;
			this.SinglePage.Text = "One page for all files";
			this.SinglePage.UseVisualStyleBackColor = true;
			// 
			// PageMaxEntriesLabel
			// 
			this.PageMaxEntriesLabel.AutoSize = true;
			this.PageMaxEntriesLabel.Location = new System.Drawing.Point(260, 21);
			this.PageMaxEntriesLabel.Name = "PageMaxEntriesLabel";
			this.PageMaxEntriesLabel.Size = new System.Drawing.Size(92, 13);
			this.PageMaxEntriesLabel.TabIndex = 2;
			this.PageMaxEntriesLabel.Text = "Entries per page:";
			// 
			// PageMaxEntries
			// 
			this.PageMaxEntries.Location = new System.Drawing.Point(370, 19);
			this.PageMaxEntries.Maximum = new decimal(new int[] {
			1000,
			0,
			0,
			0});
			this.PageMaxEntries.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.PageMaxEntries.Name = "PageMaxEntries";
			this.PageMaxEntries.Size = new System.Drawing.Size(80, 20);
			this.PageMaxEntries.TabIndex = 3;
			this.PageMaxEntries.Value = new decimal(new int[] {
			20,
			0,
			0,
			0});
			// 
			// Ok
			// 
			this.Ok.Location = new System.Drawing.Point(352, 425);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 23);
			this.Ok.TabIndex = 11;
			this.Ok.Text = "OK";
			this.Ok.UseVisualStyleBackColor = true;
			this.Ok.Click += new System.EventHandler(this.Ok_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(433, 425);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 12;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(520, 460);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.Description);
			this.Controls.Add(this.LocalFolderLabel);
			this.Controls.Add(this.LocalFolder);
			this.Controls.Add(this.SelectLocalFolder);
			this.Controls.Add(this.FiltersGroup);
			this.Controls.Add(this.SubfoldersGroup);
			this.Controls.Add(this.DestinationLabel);
			this.Controls.Add(this.Destination);
			this.Controls.Add(this.SelectDestination);
			this.Controls.Add(this.PagesGroup);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.Cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "View";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Upload Rule";
			this.FiltersGroup.ResumeLayout(false);
			this.SubfoldersGroup.ResumeLayout(false);
			this.SubfoldersGroup.PerformLayout();
			this.PagesGroup.ResumeLayout(false);
			this.PagesGroup.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.PageMaxEntries)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.TextBox Description;
		private System.Windows.Forms.Label LocalFolderLabel;
		private System.Windows.Forms.TextBox LocalFolder;
		private System.Windows.Forms.Button SelectLocalFolder;
		private System.Windows.Forms.GroupBox FiltersGroup;
		private System.Windows.Forms.ListView FileFilters;
		private System.Windows.Forms.ColumnHeader FilterName;
		private System.Windows.Forms.ColumnHeader FilterDefinition;
		private System.Windows.Forms.Button SelectFilters;
		private System.Windows.Forms.GroupBox SubfoldersGroup;
		private System.Windows.Forms.RadioButton ExcludeSubfolders;
		private System.Windows.Forms.RadioButton CombineSubfolders;
		private System.Windows.Forms.RadioButton MapSubfolders;
		private System.Windows.Forms.Label DestinationLabel;
		private System.Windows.Forms.TextBox Destination;
		private System.Windows.Forms.Button SelectDestination;
		private System.Windows.Forms.GroupBox PagesGroup;
		private System.Windows.Forms.RadioButton DailyPages;
		private System.Windows.Forms.RadioButton SinglePage;
		private System.Windows.Forms.Label PageMaxEntriesLabel;
		private System.Windows.Forms.NumericUpDown PageMaxEntries;
		private System.Windows.Forms.Button Ok;
		private System.Windows.Forms.Button Cancel;
	}
}
