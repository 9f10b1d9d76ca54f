namespace FolderMonitor.FileFilterSelector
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
			this.Toolbar = new System.Windows.Forms.ToolStrip();
			this.AddFilter = new System.Windows.Forms.ToolStripButton();
			this.EditFilter = new System.Windows.Forms.ToolStripButton();
			this.DeleteFilter = new System.Windows.Forms.ToolStripButton();
			this.Filters = new System.Windows.Forms.ListView();
			this.FilterNameColumn = new System.Windows.Forms.ColumnHeader();
			this.PatternsColumn = new System.Windows.Forms.ColumnHeader();
			this.ButtonsPanel = new System.Windows.Forms.Panel();
			this.Ok = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.Toolbar.SuspendLayout();
			this.ButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Toolbar
			// 
			this.Toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.Toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.AddFilter,
			this.EditFilter,
			this.DeleteFilter});
			this.Toolbar.Location = new System.Drawing.Point(0, 0);
			this.Toolbar.Name = "Toolbar";
			this.Toolbar.Size = new System.Drawing.Size(584, 25);
			this.Toolbar.TabIndex = 0;
			// 
			// AddFilter
			// 
			this.AddFilter.Image = Resources.filter_add;
			this.AddFilter.Name = "AddFilter";
			this.AddFilter.Size = new System.Drawing.Size(49, 22);
			this.AddFilter.Text = "Add";
			this.AddFilter.ToolTipText = "Add a custom filter";
			this.AddFilter.Click += new System.EventHandler(this.AddFilter_Click);
			// 
			// EditFilter
			// 
			this.EditFilter.Image = Resources.edit;
			this.EditFilter.Name = "EditFilter";
			this.EditFilter.Size = new System.Drawing.Size(47, 22);
			this.EditFilter.Text = "Edit";
			this.EditFilter.ToolTipText = "Edit the selected filter";
			this.EditFilter.Click += new System.EventHandler(this.EditFilter_Click);
			// 
			// DeleteFilter
			// 
			this.DeleteFilter.Image = Resources.filter_delete;
			this.DeleteFilter.Name = "DeleteFilter";
			this.DeleteFilter.Size = new System.Drawing.Size(60, 22);
			this.DeleteFilter.Text = "Delete";
			this.DeleteFilter.ToolTipText = "Delete the selected filter";
			this.DeleteFilter.Click += new System.EventHandler(this.DeleteFilter_Click);
			// 
			// Filters
			// 
			this.Filters.CheckBoxes = true;
			this.Filters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.FilterNameColumn,
			this.PatternsColumn});
			this.Filters.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Filters.FullRowSelect = true;
			this.Filters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.Filters.HideSelection = false;
			this.Filters.Location = new System.Drawing.Point(0, 25);
			this.Filters.MultiSelect = false;
			this.Filters.Name = "Filters";
			this.Filters.Size = new System.Drawing.Size(584, 297);
			this.Filters.TabIndex = 1;
			this.Filters.UseCompatibleStateImageBehavior = false;
			this.Filters.View = System.Windows.Forms.View.Details;
			this.Filters.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.Filters_ItemChecked);
			this.Filters.SelectedIndexChanged += new System.EventHandler(this.Filters_SelectedIndexChanged);
			// 
			// FilterNameColumn
			// 
			this.FilterNameColumn.Text = "Name";
			this.FilterNameColumn.Width = 220;
			// 
			// PatternsColumn
			// 
			this.PatternsColumn.Text = "Filename patterns";
			this.PatternsColumn.Width = 340;
			// 
			// ButtonsPanel
			// 
			this.ButtonsPanel.Controls.Add(this.Ok);
			this.ButtonsPanel.Controls.Add(this.Cancel);
			this.ButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ButtonsPanel.Location = new System.Drawing.Point(0, 322);
			this.ButtonsPanel.Name = "ButtonsPanel";
			this.ButtonsPanel.Size = new System.Drawing.Size(584, 39);
			this.ButtonsPanel.TabIndex = 2;
			// 
			// Ok
			// 
			this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Ok.Location = new System.Drawing.Point(416, 7);
			this.Ok.Name = "Ok";
			this.Ok.Size = new System.Drawing.Size(75, 25);
			this.Ok.TabIndex = 0;
			this.Ok.Text = "OK";
			this.Ok.UseVisualStyleBackColor = true;
			// 
			// Cancel
			// 
			this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(497, 7);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 25);
			this.Cancel.TabIndex = 1;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			// 
			// View
			// 
			this.AcceptButton = this.Ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(584, 361);
			this.Controls.Add(this.Filters);
			this.Controls.Add(this.ButtonsPanel);
			this.Controls.Add(this.Toolbar);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 250);
			this.Name = "View";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "File Name Filters";
			this.Toolbar.ResumeLayout(false);
			this.Toolbar.PerformLayout();
			this.ButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolStrip Toolbar;
		private System.Windows.Forms.ToolStripButton AddFilter;
		private System.Windows.Forms.ToolStripButton EditFilter;
		private System.Windows.Forms.ToolStripButton DeleteFilter;
		private System.Windows.Forms.ListView Filters;
		private System.Windows.Forms.ColumnHeader FilterNameColumn;
		private System.Windows.Forms.ColumnHeader PatternsColumn;
		private System.Windows.Forms.Panel ButtonsPanel;
		private System.Windows.Forms.Button Ok;
		private System.Windows.Forms.Button Cancel;
	}
}
