namespace FolderMonitor.FileFilterEditor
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
			this.FilterName = new System.Windows.Forms.TextBox();
			this.PatternsLabel = new System.Windows.Forms.Label();
			this.Patterns = new System.Windows.Forms.TextBox();
			this.PatternsHint = new System.Windows.Forms.Label();
			this.Ok = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// NameLabel
			// 
			this.NameLabel.AutoSize = true;
			this.NameLabel.Location = new System.Drawing.Point(12, 15);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(42, 15);
			this.NameLabel.TabIndex = 0;
			this.NameLabel.Text = "Name:";
			// 
			// FilterName
			// 
			this.FilterName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.FilterName.Location = new System.Drawing.Point(130, 12);
			this.FilterName.Name = "FilterName";
			this.FilterName.Size = new System.Drawing.Size(298, 23);
			this.FilterName.TabIndex = 1;
			// 
			// PatternsLabel
			// 
			this.PatternsLabel.AutoSize = true;
			this.PatternsLabel.Location = new System.Drawing.Point(12, 44);
			this.PatternsLabel.Name = "PatternsLabel";
			this.PatternsLabel.Size = new System.Drawing.Size(106, 15);
			this.PatternsLabel.TabIndex = 2;
			this.PatternsLabel.Text = "Filename patterns:";
			// 
			// Patterns
			// 
			this.Patterns.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.Patterns.Location = new System.Drawing.Point(130, 41);
			this.Patterns.Name = "Patterns";
			this.Patterns.Size = new System.Drawing.Size(298, 23);
			this.Patterns.TabIndex = 3;
			// 
			// PatternsHint
			// 
			this.PatternsHint.AutoSize = true;
			this.PatternsHint.Location = new System.Drawing.Point(127, 67);
			this.PatternsHint.Name = "PatternsHint";
			this.PatternsHint.Size = new System.Drawing.Size(260, 15);
			this.PatternsHint.TabIndex = 4;
			this.PatternsHint.Text = "Separate patterns with commas, e.g. *.pdf, *.doc";
			// 
			// Ok
			// 
			this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Ok.Location = new System.Drawing.Point(272, 98);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 25);
			this.Ok.TabIndex = 5;
			this.Ok.Text = "OK";
			this.Ok.UseVisualStyleBackColor = true;
			this.Ok.Click += new System.EventHandler(this.Ok_Click);
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(353, 98);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 25);
			this.Cancel.TabIndex = 6;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(440, 135);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.FilterName);
			this.Controls.Add(this.PatternsLabel);
			this.Controls.Add(this.Patterns);
			this.Controls.Add(this.PatternsHint);
			this.Controls.Add(this.Ok);
			this.Controls.Add(this.Cancel);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "View";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "File Name Filter";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.TextBox FilterName;
		private System.Windows.Forms.Label PatternsLabel;
		private System.Windows.Forms.TextBox Patterns;
		private System.Windows.Forms.Label PatternsHint;
		private System.Windows.Forms.Button Ok;
		private System.Windows.Forms.Button Cancel;
	}
}
