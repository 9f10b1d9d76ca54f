namespace FolderMonitor.Features.SyncStatus
{
    partial class SyncStatusView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.FoldersTreeView = new SyncStatusTreeView();
            this.contextMenuStrip_folders = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FoldersImageList = new System.Windows.Forms.ImageList(this.components);
            this.SplitContainer = new System.Windows.Forms.SplitContainer();
            this.FilesListView = new SyncStatusListView();
            this.FileNameColumn = new System.Windows.Forms.ColumnHeader();
            this.DateModifiedColumn = new System.Windows.Forms.ColumnHeader();
            this.FileSizeColumn = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip_files = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showFileInExplorerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FilesImageList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip_folders.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).BeginInit();
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            this.contextMenuStrip_files.SuspendLayout();
            this.SuspendLayout();
            // 
            // FoldersTreeView
            // 
            this.FoldersTreeView.ContextMenuStrip = this.contextMenuStrip_folders;
            this.FoldersTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FoldersTreeView.HideSelection = false;
            this.FoldersTreeView.ImageIndex = 0;
            this.FoldersTreeView.ImageList = this.FoldersImageList;
            this.FoldersTreeView.Location = new System.Drawing.Point(0, 0);
            this.FoldersTreeView.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.FoldersTreeView.Name = "FoldersTreeView";
            this.FoldersTreeView.SelectedImageIndex = 0;
            this.FoldersTreeView.ShowNodeToolTips = true;
            this.FoldersTreeView.Size = new System.Drawing.Size(450, 877);
            this.FoldersTreeView.TabIndex = 0;
            this.FoldersTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.FoldersTreeView_AfterSelect);
            // 
            // contextMenuStrip_folders
            // 
            this.contextMenuStrip_folders.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showInExplorerToolStripMenuItem});
            this.contextMenuStrip_folders.Name = "contextMenuStrip_folders";
            this.contextMenuStrip_folders.Size = new System.Drawing.Size(162, 26);
            this.contextMenuStrip_folders.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_FoldersOpening);
            // 
            // showInExplorerToolStripMenuItem
            // 
            this.showInExplorerToolStripMenuItem.Name = "showInExplorerToolStripMenuItem";
            this.showInExplorerToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.showInExplorerToolStripMenuItem.Text = "Show in Explorer";
            this.showInExplorerToolStripMenuItem.Click += new System.EventHandler(this.FolderContextMenu_ShowInExplorer);
            // 
            // FoldersImageList
            // 
            this.FoldersImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.FoldersImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.FoldersImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SplitContainer
            // 
            this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SplitContainer.Name = "SplitContainer";
            // 
            // SplitContainer.Panel1
            // 
            this.SplitContainer.Panel1.Controls.Add(this.FoldersTreeView);
            // 
            // SplitContainer.Panel2
            // 
            this.SplitContainer.Panel2.Controls.Add(this.FilesListView);
            this.SplitContainer.Size = new System.Drawing.Size(1613, 877);
            this.SplitContainer.SplitterDistance = 450;
            this.SplitContainer.TabIndex = 1;
            // 
            // FilesListView
            // 
            this.FilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FileNameColumn,
            this.DateModifiedColumn,
            this.FileSizeColumn});
            this.FilesListView.ContextMenuStrip = this.contextMenuStrip_files;
            this.FilesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FilesListView.HideSelection = false;
            this.FilesListView.Location = new System.Drawing.Point(0, 0);
            this.FilesListView.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.FilesListView.Name = "FilesListView";
            this.FilesListView.ShowItemToolTips = true;
            this.FilesListView.Size = new System.Drawing.Size(1159, 877);
            this.FilesListView.SmallImageList = this.FilesImageList;
            this.FilesListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.FilesListView.TabIndex = 0;
            this.FilesListView.UseCompatibleStateImageBehavior = false;
            this.FilesListView.View = System.Windows.Forms.View.Details;
            this.FilesListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.FileListView_ColumnClick);
            this.FilesListView.DoubleClick += new System.EventHandler(this.FileListView_DoubleClick);
            this.FilesListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FilesListView_KeyDown);
            // 
            // FileNameColumn
            // 
            this.FileNameColumn.Text = "Name";
            this.FileNameColumn.Width = 400;
            // 
            // DateModifiedColumn
            // 
            this.DateModifiedColumn.Text = "Date Modified";
            this.DateModifiedColumn.Width = 125;
            // 
            // FileSizeColumn
            // 
            this.FileSizeColumn.Text = "Size";
            this.FileSizeColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.FileSizeColumn.Width = 150;
            // 
            // contextMenuStrip_files
            // 
            this.contextMenuStrip_files.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showFileInExplorerToolStripMenuItem});
            this.contextMenuStrip_files.Name = "contextMenuStrip";
            this.contextMenuStrip_files.Size = new System.Drawing.Size(162, 26);
            this.contextMenuStrip_files.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuStrip_FilesOpening);
            // 
            // showFileInExplorerToolStripMenuItem
            // 
            this.showFileInExplorerToolStripMenuItem.Name = "showFileInExplorerToolStripMenuItem";
            this.showFileInExplorerToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            this.showFileInExplorerToolStripMenuItem.Text = "Show in Explorer";
            this.showFileInExplorerToolStripMenuItem.Click += new System.EventHandler(this.FileContextMenu_ShowInExplorer);
            // 
            // FilesImageList
            // 
            this.FilesImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.FilesImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.FilesImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SyncStatusView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.SplitContainer);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "SyncStatusView";
            this.Size = new System.Drawing.Size(1613, 877);
            this.contextMenuStrip_folders.ResumeLayout(false);
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer)).EndInit();
            this.SplitContainer.ResumeLayout(false);
            this.contextMenuStrip_files.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private SyncStatusTreeView FoldersTreeView;
        private System.Windows.Forms.ImageList FoldersImageList;
        private System.Windows.Forms.SplitContainer SplitContainer;
        private SyncStatusListView FilesListView;
        private System.Windows.Forms.ColumnHeader FileNameColumn;
        private System.Windows.Forms.ColumnHeader DateModifiedColumn;
        private System.Windows.Forms.ColumnHeader FileSizeColumn;
        private System.Windows.Forms.ImageList FilesImageList;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_folders;
        private System.Windows.Forms.ToolStripMenuItem showInExplorerToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_files;
        private System.Windows.Forms.ToolStripMenuItem showFileInExplorerToolStripMenuItem;
    }
}
