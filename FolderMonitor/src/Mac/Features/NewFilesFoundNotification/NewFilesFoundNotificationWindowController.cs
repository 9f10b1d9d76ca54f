/*
 * Shows a modal list of newly found or modified files and reports which ones to upload and which
 * to ignore. AwakeFromNib wraps the given files in a FilesListDataSource. The user checks rows and
 * picks a mode in a radio matrix, and both result lists are recomputed from the checks and that
 * mode each time they are read. ShowDialog runs the window modally over the main window controller
 * resolved from the container, and returns true only when the modal response is Stop, which OK
 * produces.
 */
using AppKit;
using Foundation;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.UI;
using FolderMonitor.Mac.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderMonitor.Mac.Features.NewFilesFoundNotification
{
    [Register("NewFilesFoundNotificationWindowController")]
    public class NewFilesFoundNotificationWindowController : NSWindowController, INewFilesFoundNotificationView
    {
        public NewFilesFoundNotificationWindowController(List<UploadFileInfo> files)
            : base("NewFilesFoundNotificationWindow")
        {
            _filesFound = files;
        }

        public override void AwakeFromNib()
        {
            // The outlet exists only once the nib has loaded, so the data source is attached here
            // rather than in the constructor.
            FilesList.DataSource = new FilesListDataSource(_filesFound);
            FilesList.ReloadData();
        }

        private List<UploadFileInfo> _filesFound;

        #region Properties

        // Strongly typed window accessor
        public new NewFilesFoundNotificationWindow Window
        {
            get { return (NewFilesFoundNotificationWindow)base.Window; }
        }

        public bool ShowDialog()
        {
            var parent = Root.Container.Resolve<MainWindow.MainWindowController>();
            var res = parent.Window.RunModal(Window);

            if (res == (int)NSModalResponse.Stop)
                return true;

            return false;
        }

        private bool UploadAllFiles
        {
            // Tag 10 is the upload-all mode; any other selected tag counts as not upload-all.
            get { return UploadOrIgnore.SelectedTag == 10; }
        }

        public List<UploadFileInfo> FilesToUpload
        {
            // Checks mark exceptions to the chosen mode. With tag 10 selected, unchecked files are
            // uploaded and checked ones are ignored; otherwise only checked files are uploaded.
            // FilesToIgnore uses the opposite test, so each file lands in exactly one of the two
            // lists.
            get { return (FilesList.DataSource as FilesListDataSource).Files.Where(i => i.IsChecked == !UploadAllFiles).Select(i => (UploadFileInfo)i).ToList(); }
        }

        public List<UploadFileInfo> FilesToIgnore
        {
            get
            {
                return (FilesList.DataSource as FilesListDataSource).Files.Where(i => i.IsChecked == UploadAllFiles).Select(i => (UploadFileInfo)i).ToList();
            }
        }

        [Outlet]
        private NSTableView FilesList { get; set; }

        [Outlet]
        private NSMatrix UploadOrIgnore { get; set; }

        #endregion
        #region Actions

        [Action("OkClick:")]
        private void OkClick(Foundation.NSObject sender)
        {
            // StopModal gives the Stop response that ShowDialog maps to true.
            NSApplication.SharedApplication.StopModal();
            Close();
        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
            if (FilesList != null)
            {
                FilesList.Dispose();
                FilesList = null;
            }

            if (UploadOrIgnore != null)
            {
                UploadOrIgnore.Dispose();
                UploadOrIgnore = null;
            }
        }
    }
}
