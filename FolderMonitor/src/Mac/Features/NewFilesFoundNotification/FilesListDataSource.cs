/*
 * Feeds a table that lists discovered files. Each file is wrapped in a checkable copy that starts
 * unchecked. The table reads four columns by identifier and writes back only the check column, so
 * the IsChecked flags in Files are the only state the user changes here.
 */
using System;
using AppKit;
using FolderMonitor.Engine.Infrastructure.Comparers;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using Foundation;
using System.Collections.Generic;
using System.Linq;

namespace FolderMonitor.Mac.Features.NewFilesFoundNotification
{
    public class FilesListDataSource : NSTableViewDataSource
    {
        public FilesListDataSource(List<UploadFileInfo> files)
        {
            // Copies each UploadFileInfo into a new wrapper, so toggling checks never touches the
            // items in the caller's list.
            Files = new List<CheckableUploadFileInfo>(files.Select(f => CheckableUploadFileInfo.FromUploadFileInfo(f)));
        }

        public List<CheckableUploadFileInfo> Files { get; private set; }

        public override nint GetRowCount(NSTableView tableView)
        {

            return Files.Count();
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            if (tableColumn.Identifier == "name")
                return new NSString(Files[(int)row].FileName);

            if (tableColumn.Identifier == "status")
                return new NSString(string.IsNullOrEmpty(Files[(int)row].EntryId) ? "New" : "Modified");

            if (tableColumn.Identifier == "rule")
                return new NSString(Files[(int)row].Rule.Description);

            if (tableColumn.Identifier == "check")
                return NSNumber.FromBoolean(Files[(int)row].IsChecked);

            // Any column identifier other than name, status, rule or check throws, so a column
            // added to the table needs a branch here.
            throw new System.NotImplementedException(string.Format("{0} is not recognized", tableColumn.Identifier));

        }

        public override void SetObjectValue(NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, nint row)
        {
            // Edits to every column except check are dropped.
            if (tableColumn.Identifier != "check")
                return;

            var flagValue = (theObject as NSNumber).BoolValue;
            Files[(int)row].IsChecked = flagValue;
        }

        /// <summary>
        /// Adds a check flag to UploadFileInfo. Because it derives from that type, callers can cast
        /// each item back to the base type.
        /// </summary>
        public class CheckableUploadFileInfo : UploadFileInfo
        {
            private CheckableUploadFileInfo(UploadFileInfo fi)
                : base(fi.FileName, fi.EntryId, fi.Rule)
            {
                IsChecked = false;
            }

            public bool IsChecked { get; set; }

            public static CheckableUploadFileInfo FromUploadFileInfo(UploadFileInfo fi)
            {
                return new CheckableUploadFileInfo(fi);
            }
        }
    }
}
