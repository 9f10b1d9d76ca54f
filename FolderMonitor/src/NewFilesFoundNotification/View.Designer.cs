namespace FolderMonitor.NewFilesFoundNotification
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
			this.InfoLabel = new System.Windows.Forms.Label();
			this.FilesList = new System.Windows.Forms.ListView();
			this.FileColumn = new System.Windows.Forms.ColumnHeader();
			this.StatusColumn = new System.Windows.Forms.ColumnHeader();
			this.RuleColumn = new System.Windows.Forms.ColumnHeader();
			this.UploadAllButChecked = new System.Windows.Forms.RadioButton();
			this.UploadOnlyChecked = new System.Windows.Forms.RadioButton();
			this.Ok = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// InfoLabel
			// 
			this.InfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.InfoLabel.Location = new System.Drawing.Point(12, 9);
			this.InfoLabel.Name = "InfoLabel";
			this.InfoLabel.Size = new System.Drawing.Size(660, 20);
			this.InfoLabel.TabIndex = 0;
			this.InfoLabel.Text = "These files were added or changed while Folder Monitor was not running:";
			// 
			// FilesList
			// 
			this.FilesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.FilesList.CheckBoxes = true;
			this.FilesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.FileColumn,
			this.StatusColumn,
			this.RuleColumn});
			this.FilesList.FullRowSelect = true;
			this.FilesList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.FilesList.Location = new System.Drawing.Point(12, 32);
			this.FilesList.Name = "FilesList";
			this.FilesList.Size = new System.Drawing.Size(660, 300);
			this.FilesList.TabIndex = 1;
			this.FilesList.UseCompatibleStateImageBehavior = false;
			this.FilesList.View = System.Windows.Forms.View.Details;
			// 
			// FileColumn
			// 
			this.FileColumn.Text = "File";
			this.FileColumn.Width = 400;
			// 
			// StatusColumn
			// 
			this.StatusColumn.Text = "Status";
			this.StatusColumn.Width = 80;
			// 
			// RuleColumn
			// 
			this.RuleColumn.Text = "Rule";
			this.RuleColumn.Width = 150;
			// 
			// UploadAllButChecked
			// 
			this.UploadAllButChecked.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.UploadAllButChecked.AutoSize = true;
			this.UploadAllButChecked.Checked = true;
			this.UploadAllButChecked.Location = new System.Drawing.Point(12, 342);
			this.UploadAllButChecked.Name = "UploadAllButChecked";
			this.UploadAllButChecked.Size = new System.Drawing.Size(246, 19);
			this.UploadAllButChecked.TabIndex = 2;
			this.UploadAllButChecked.TabStop = true;
			this.UploadAllButChecked.Text = "Upload all files except the checked ones";
			this.UploadAllButChecked.UseVisualStyleBackColor = true;
			// 
			// UploadOnlyChecked
			// 
			this.UploadOnlyChecked.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.UploadOnlyChecked.AutoSize = true;
			this.UploadOnlyChecked.Location = new System.Drawing.Point(12, 367);
			this.UploadOnlyChecked.Name = "UploadOnlyChecked";
			this.UploadOnlyChecked.Size = new System.Drawing.Size(190, 19);
			this.UploadOnlyChecked.TabIndex = 3;
			this.UploadOnlyChecked.Text = "Upload only the checked files";
			this.UploadOnlyChecked.UseVisualStyleBackColor = true;
			// 
			// Ok
			// 
			this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Ok.Location = new System.Drawing.Point(597, 364);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 25);
			this.Ok.TabIndex = 4;
			this.Ok.Text = "OK";
			this.Ok.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(684, 401);
			this.Controls.Add(this.InfoLabel);
			this.Controls.Add(this.FilesList);
			this.Controls.Add(this.UploadAllButChecked);
			this.Controls.Add(this.UploadOnlyChecked);
			this.Controls.Add(this.Ok);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(500, 300);
			this.Name = "View";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "New Files Found";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.ListView FilesList;
		private System.Windows.Forms.ColumnHeader FileColumn;
		private System.Windows.Forms.ColumnHeader StatusColumn;
		private System.Windows.Forms.ColumnHeader RuleColumn;
		private System.Windows.Forms.RadioButton UploadAllButChecked;
		private System.Windows.Forms.RadioButton UploadOnlyChecked;
		private System.Windows.Forms.Button Ok;
	}
}
