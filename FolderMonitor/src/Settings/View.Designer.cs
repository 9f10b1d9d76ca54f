namespace FolderMonitor.Settings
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
			this.AutoStart = new System.Windows.Forms.CheckBox();
			this.ShowHiddenNotebooks = new System.Windows.Forms.CheckBox();
			this.ShowStudentNotebooks = new System.Windows.Forms.CheckBox();
			this.Ok = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// AutoStart
			// 
			this.AutoStart.AutoSize = true;
			this.AutoStart.Location = new System.Drawing.Point(12, 12);
			this.AutoStart.Name = "AutoStart";
			this.AutoStart.Size = new System.Drawing.Size(238, 19);
			this.AutoStart.TabIndex = 0;
			this.AutoStart.Text = "Start Folder Monitor with the computer";
			this.AutoStart.UseVisualStyleBackColor = true;
			// 
			// ShowHiddenNotebooks
			// 
			this.ShowHiddenNotebooks.AutoSize = true;
			this.ShowHiddenNotebooks.Location = new System.Drawing.Point(12, 37);
			this.ShowHiddenNotebooks.Name = "ShowHiddenNotebooks";
			this.ShowHiddenNotebooks.Size = new System.Drawing.Size(155, 19);
			this.ShowHiddenNotebooks.TabIndex = 1;
			this.ShowHiddenNotebooks.Text = "Show hidden notebooks";
			this.ShowHiddenNotebooks.UseVisualStyleBackColor = true;
			// 
			// ShowStudentNotebooks
			// 
			this.ShowStudentNotebooks.AutoSize = true;
			this.ShowStudentNotebooks.Location = new System.Drawing.Point(12, 62);
			this.ShowStudentNotebooks.Name = "ShowStudentNotebooks";
			this.ShowStudentNotebooks.Size = new System.Drawing.Size(158, 19);
			this.ShowStudentNotebooks.TabIndex = 2;
			this.ShowStudentNotebooks.Text = "Show student notebooks";
			this.ShowStudentNotebooks.UseVisualStyleBackColor = true;
			// 
			// Ok
			// 
			this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Ok.Location = new System.Drawing.Point(176, 100);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 26);
			this.Ok.TabIndex = 3;
			this.Ok.Text = "OK";
			this.Ok.UseVisualStyleBackColor = true;
			this.Ok.Click += new System.EventHandler(this.Ok_Click);
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(257, 100);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 26);
			this.Cancel.TabIndex = 4;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(344, 138);
			this.Controls.Add(this.AutoStart);
			this.Controls.Add(this.ShowHiddenNotebooks);
			this.Controls.Add(this.ShowStudentNotebooks);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.Cancel);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = Resources.FolderMonitor;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "View";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.View_FormClosed);
			this.Load += new System.EventHandler(this.View_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox AutoStart;
		private System.Windows.Forms.CheckBox ShowHiddenNotebooks;
		private System.Windows.Forms.CheckBox ShowStudentNotebooks;
		private System.Windows.Forms.Button Ok;
		private System.Windows.Forms.Button Cancel;
	}
}
