namespace FolderMonitor.FentaVikTarget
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
			this.HintLabel = new System.Windows.Forms.Label();
			this.Folders = new System.Windows.Forms.TreeView();
			this.FolderImages = new System.Windows.Forms.ImageList(this.components);
			this.Ok = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// HintLabel
			// 
			this.HintLabel.AutoSize = true;
			this.HintLabel.Location = new System.Drawing.Point(12, 9);
			this.HintLabel.Name = "HintLabel";
			this.HintLabel.Size = new System.Drawing.Size(250, 13);
			this.HintLabel.TabIndex = 0;
			this.HintLabel.Text = "Choose the notebook or folder to upload the files to:";
			// 
			// Folders
			// 
			this.Folders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.Folders.HideSelection = false;
			this.Folders.ImageIndex = 0;
			this.Folders.ImageList = this.FolderImages;
			this.Folders.Location = new System.Drawing.Point(12, 28);
			this.Folders.Name = "Folders";
			this.Folders.SelectedImageIndex = 0;
			this.Folders.Size = new System.Drawing.Size(360, 290);
			this.Folders.TabIndex = 1;
			this.Folders.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.Folders_BeforeExpand);
			this.Folders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Folders_AfterSelect);
			// 
			// FolderImages
			// 
			this.FolderImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.FolderImages.ImageSize = new System.Drawing.Size(16, 16);
			this.FolderImages.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Ok
			// 
			this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Ok.Enabled = false;
			this.Ok.Location = new System.Drawing.Point(216, 326);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 23);
			this.Ok.TabIndex = 2;
			this.Ok.Text = "OK";
			this.Ok.UseVisualStyleBackColor = true;
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(297, 326);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(384, 361);
			this.Controls.Add(this.HintLabel);
			this.Controls.Add(this.Folders);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.Cancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 250);
			this.Name = "View";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FentaVik Destination Folder";
			this.Load += new System.EventHandler(this.View_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label HintLabel;
		private System.Windows.Forms.TreeView Folders;
		private System.Windows.Forms.ImageList FolderImages;
		private System.Windows.Forms.Button Ok;
		private System.Windows.Forms.Button Cancel;
	}
}
