using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.Root;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Mac.Features.SyncStatus
{
	/// <summary>
	/// Registered by name so the key-value bindings in the outline view can observe its exported
	/// properties.
	/// </summary>
	[Register("SyncStatusNode")]
	public class SyncStatusNode : NSObject
	{
		#region Private Variables

		/// <summary>
		/// Gets all of the upload rules from the configuration manager
		/// </summary>
		/// <value>The rules.</value>
		private IEnumerable<UploadRule> Rules
		{
			get
			{
				return _configurationManager.Configuration.UploadRules;
			} // get
		} // property Rules

		private readonly IConfigurationManager _configurationManager =
			Container.Resolve<IConfigurationManager>();
		private readonly IFolderSnapshotManager _folderSnapshotManager =
			Container.Resolve<IFolderSnapshotManager>();
		private readonly IWebServiceClient _webServiceClient =
			Container.Resolve<IWebServiceClient>();

		/// <summary>
		/// The file information.
		/// </summary>
		private FileInfo _fileInfo;
		private string _Name;
		private NSImage _StatusImage;
		private NSString _StatusImageTooltip;
		private bool _StatusImageHidden;
		private bool _ProgressHidden;
		private int _ProgressPercentage;
		private string _FormattedDateModified;
		private string _FormattedSize;
		private SyncStatus _syncStatus;
		#endregion

		public SyncStatusNode ParentNode;

		public SyncStatusNode(SyncStatusNode parentNode, string name, bool isDirectory)
		{
			ParentNode = parentNode;
			Name = name;
			IsDirectory = isDirectory;
			// Files keep a null child collection. The collection exists only for directories.
			ChildNodes = IsDirectory ? new NSMutableArray<SyncStatusNode>() : null;

			// File info must be loaded before the status is computed, since the size check reads
			// _fileInfo.
			RefreshFileProperties();

			// Set the sync status last because refreshing the file properties may cause it to be changed,
			// which would trigger redrawing and flickering
			SyncStatus = SyncStatusFromSnapshot();
		} // constructor

		#region NSObject Overrides

		#region For Actual Bound Properties

		/// <summary>
		/// Used for binding - returns the children of a node as an NSMutableArray if it is a directory,
		/// or null if it is a file.
		/// </summary>
		[Export("childNodes")]
		public NSMutableArray<SyncStatusNode> ChildNodes { get; private set; }

		/// <summary>
		/// Used for binding -- returns true for a file, which has no child collection.
		/// </summary>
		[Export("isLeaf")]
		public bool IsLeaf { get { return ChildNodes == null; } }

		/// <summary>
		/// Gets the native file/directory icon.
		/// </summary>
		[Export("image")]
		public NSImage Image
		{
			get
			{
				// If folder exists, return actual icon, otherwise return generic folder icon
				if (!IsOfflineDirectory)
				{
					// Asks the workspace for the icon at the node path, which begins at the
					// separator. An offline directory falls back to the generic folder icon.
					return NSWorkspace.SharedWorkspace.IconForFile(Pathname);
				} // if
				else
				{
					return NSImage.ImageNamed(NSImageName.Folder);
				} // if else
			} // getter
		} // property Image

		/// <summary>
		/// The node's path, relative to the node tree root.
		/// </summary>
		public string Pathname
		{
			[Export("pathname")]
			get
			{
				if (ParentNode != null)
				{
					// Builds the path by joining the ancestor names. A root named "Users" with
					// child "a" gives "/Users/a" on macOS.
					return ParentNode.Pathname + Path.DirectorySeparatorChar + Name;
				} // if
				return Path.DirectorySeparatorChar + Name;
			} // getter
		} // property Pathname

		/// <summary>
		/// Returns the filename of the file or directory.
		/// </summary>
		public string Name
		{
			[Export("fileName")]
			get
			{
				return _Name;
			} // getter
			[Export("setFileName:")]
			set
			{
				// Will/DidChangeValue bracket each setter so bound cells redraw when the value
				// changes.
				WillChangeValue("fileName");
				_Name = value;
				DidChangeValue("fileName");
			} // setter
		} // Name property

		/// <summary>
		/// The image corresponding to the node's status.
		/// </summary>
		public NSImage StatusImage
		{
			[Export("statusImage")]
			get
			{
				return _StatusImage;
			} // getter
			[Export("setStatusImage:")]
			set
			{
				WillChangeValue("statusImage");
				_StatusImage = value;
				DidChangeValue("statusImage");
			} // setter
		} // StatusImage property

		/// <summary>
		/// The tooltip for the node's status image.
		/// </summary>
		public NSString StatusImageTooltip
		{
			[Export("statusImageTooltip")]
			get
			{
				return _StatusImageTooltip;
			} // getter
			[Export("setStatusImageTooltip:")]
			set
			{
				WillChangeValue("statusImageTooltip");
				_StatusImageTooltip = value;
				DidChangeValue("statusImageTooltip");
			} // setter
		} // StatusImageTooltip property

		/// <summary>
		/// Whether or not the status image should be hidden.
		/// </summary>
		public bool StatusImageHidden
		{
			[Export("statusImageHidden")]
			get
			{
				return _StatusImageHidden;
			} // getter
			[Export("setStatusImageHidden:")]
			set
			{
				WillChangeValue("statusImageHidden");
				_StatusImageHidden = value;
				DidChangeValue("statusImageHidden");
			} // setter
		} // StatusImageHidden property

		/// <summary>
		/// Whether or not the upload progress indicator should be hidden.
		/// </summary>
		public bool ProgressHidden
		{
			[Export("progressHidden")]
			get
			{
				return _ProgressHidden;
			} // getter
			[Export("setProgressHidden:")]
			set
			{
				WillChangeValue("progressHidden");
				_ProgressHidden = value;
				DidChangeValue("progressHidden");
			} // setter
		} // ProgressHidden property

		/// <summary>
		/// The percentage to show for the node's upload progress indicator.
		/// </summary>
		public int ProgressPercentage
		{
			[Export("progressPercentage")]
			get
			{
				return _ProgressPercentage;
			} // getter
			[Export("setProgressPercentage:")]
			set
			{
				WillChangeValue("progressPercentage");
				_ProgressPercentage = value;
				DidChangeValue("progressPercentage");
			} // setter
		} // ProgressPercentage property

		/// <summary>
		/// The formatted date modified to show in the table.
		/// </summary>
		[Export("formattedDateModified")]
		public string FormattedDateModified
		{
			get
			{
				return _FormattedDateModified;
			} // getter
			set
			{
				WillChangeValue("formattedDateModified");
				_FormattedDateModified = value;
				DidChangeValue("formattedDateModified");
			} // setter
		} // FormattedDateModified property

		/// <summary>
		/// The formatted size to show in the table.
		/// </summary>
		[Export("formattedSize")]
		public string FormattedSize
		{
			get
			{
				return _FormattedSize;
			} // getter
			set
			{
				WillChangeValue("formattedSize");
				_FormattedSize = value;
				DidChangeValue("formattedSize");
			} // setter
		} // FormattedSize property
		#endregion
		#endregion

		/// <summary>
		/// Gets a value indicating whether this <see cref="SyncStatusNode"/> is directory.
		/// </summary>
		/// <value><c>true</c> if is directory; otherwise, <c>false</c>.</value>
		public bool IsDirectory { get; private set; }

		/// <summary>
		/// Gets whether the directory exists but we cannot access it because it is a networked drive and it is offline
		/// </summary>
		/// <value><c>true</c> if offline; otherwise, <c>false</c>.</value>
		public bool IsOfflineDirectory
		{
			get
			{
				// A directory that no longer exists at its path is treated as offline. No
				// distinction is made for other causes of absence.
				return IsDirectory && !System.IO.Directory.Exists(Pathname);
			} // getter
		} // property IsOfflineDirectory

		/// <summary>
		/// An implementation of is sub-directory that works in all platforms
		/// </summary>
		/// <returns><c>true</c>, if sub is a sub-directory of parent, <c>false</c> otherwise.</returns>
		private bool IsSubdirectory(string parent, string sub)
		{
			// The trailing separator stops "/data" from matching "/database". The equality check
			// excludes a folder from being its own subdirectory.
			parent += Path.DirectorySeparatorChar;
			sub += Path.DirectorySeparatorChar;
			// Both tests ignore case and use the current culture.
			return !String.Equals(parent, sub, StringComparison.CurrentCultureIgnoreCase) && sub.StartsWith(parent, StringComparison.CurrentCultureIgnoreCase);
		} // method IsSubdirectory

		/// <summary>
		/// Gets whether or not the directory is a root parent directory (i.e., one that has a study child directory
		/// somewhere under it)
		/// </summary>
		/// <value><c>true</c> if is root parent directory; otherwise, <c>false</c>.</value>
		public bool IsRootParentDirectory
		{
			get
			{
				if (!IsDirectory)
				{
					return false;
				}
				// True when some rule's local folder lies strictly below this directory. The
				// rule's folder itself does not count.
				return Rules.FirstOrDefault(r => IsSubdirectory(Pathname, r.LocalFolder)) != null;
			} // getter
		} // property IsRootParentDirectory

        public SyncStatus SyncStatus
		{
			get
			{
				return _syncStatus;
			} // getter
			set
			{
				// Each status change resets the progress to 0. It also shows either the progress
				// indicator (InProgress) or the status image, never both.
				_syncStatus = value;

				StatusImage = StatusImageForStatus(value);
				StatusImageTooltip = StatusImageTooltipForStatus(value);

				if (value == SyncStatus.InProgress)
				{
					StatusImageHidden = true;
					ProgressPercentage = 0;
					ProgressHidden = false;
				} // if
				else
				{
					ProgressHidden = true;
					ProgressPercentage = 0;
					StatusImageHidden = false;
				} // if else
			} // setter
		} // property SyncStatus

		/// <summary>
		/// Gets the image to use for the given sync status
		/// </summary>
		/// <returns>The image for status.</returns>
		private NSImage StatusImageForStatus(SyncStatus syncStatus)
        {
			// InProgress and None have no image. InProgress hides the image anyway, and None
			// relies on the icon-less cell.
			switch (syncStatus)
			{
				case SyncStatus.Uploaded:
					return NSImage.ImageNamed("StatusOK_16x.png");
				case SyncStatus.Pending:
					return NSImage.ImageNamed("StatusSynchronize_16x.png");
				case SyncStatus.Offline:
					return NSImage.ImageNamed("StatusOffline_16x.png");
				case SyncStatus.Failed:
					return NSImage.ImageNamed("StatusInvalid_16x");
				case SyncStatus.Ignored:
					return NSImage.ImageNamed("StatusNo_16x.png");
				default:
					return null;
			} // switch
        } // method StatusImageForStatus

		/// <summary>
		/// Gets the status image tooltip for the given sync status.
		/// </summary>
		/// <returns>The image tooltip for status.</returns>
		/// <param name="syncStatus">Sync status.</param>
		private NSString StatusImageTooltipForStatus(SyncStatus syncStatus)
		{
			// Statuses without a case get no tooltip, matching the image mapping.
			switch (syncStatus)
			{
				case SyncStatus.Uploaded:
					return (NSString)Resources.SyncStatus_Uploaded;
				case SyncStatus.Pending:
					return (NSString)Resources.SyncStatus_Pending;
				case SyncStatus.Offline:
					return (NSString)Resources.SyncStatus_Offline;
				case SyncStatus.Failed:
					return (NSString)Resources.SyncStatus_Failed;
				case SyncStatus.Ignored:
					return (NSString)Resources.SyncStatus_Ignored;
				default:
					return null;
			} // switch
		} // method StatusImageTooltipForStatus

		/// <summary>
		/// Deduces the sync status from the snapshot.
		/// </summary>
		/// <returns>The sync status from snapshot.</returns>
		public SyncStatus SyncStatusFromSnapshot()
		{
			// Branch based on whether this is a directory or a file node
			if (IsDirectory)
			{
				// Directory -- if it's an offline directory, then return offline,
				// otherwise, return uploaded
				if (IsRootParentDirectory)
				{
					// If it's a root parent directory, return no status manually, since AppKit will not
					// show the native icons
					return IsOfflineDirectory ? SyncStatus.Offline : SyncStatus.None;
				} // if
				else
				{
					// An online directory that is not above any rule's folder is reported as
					// Uploaded without inspecting its contents.
					return IsOfflineDirectory ? SyncStatus.Offline : SyncStatus.Uploaded;
				} // if else
			} // if
			else
			{
				// The first matching rule wins when several rules match the same path.
				var matchingRule = Rules.FirstOrDefault(r => r.Matches(Pathname));

				// File -- only files can generate errors -- if it has no rules, return ignored
				if (matchingRule == null)
				{
					return SyncStatus.Ignored;
				} // if

				// Check if the file is too large
				var f = _fileInfo;
				// Oversize files are marked Failed before any snapshot lookup. A missing file
				// skips this check.
				if (f.Exists && f.Length > _webServiceClient.MaxFileSize)
				{
					return SyncStatus.Failed;
				} // if

				// Pending versus Uploaded comes from the snapshot manager's record for this rule
				// and path.
				var snapshotInfo = _folderSnapshotManager.GetSnapshotInfo(matchingRule, Pathname);

				// Return based on whether the file needs uploading or not
				return snapshotInfo.NeedsUploading ? SyncStatus.Pending : SyncStatus.Uploaded;
			} // if
		} // method SyncStatusFromSnapshot

		/// <summary>
		/// Clears the file information cache and retrieves the file information
		/// </summary>
		public void RefreshFileProperties()
		{
			if (IsOfflineDirectory)
			{
				// Offline directories show "--" for both date and size, and have no cached file
				// info.
				_fileInfo = null;
				FormattedDateModified = FormattedSize = "--";
				return;
			} // if

			_fileInfo = new FileInfo(Pathname);
			// Directories and missing paths return here and keep their previous formatted values.
			// FileInfo.Exists is false for directories.
			if (!_fileInfo.Exists)
			{
				return;
			} // if

			// Medium date with short time, localised by the system formatter.
			FormattedDateModified = NSDateFormatter.ToLocalizedString((NSDate)_fileInfo.LastWriteTime,
				NSDateFormatterStyle.Medium, NSDateFormatterStyle.Short);
			// File-style byte counting. The exact unit base is left to NSByteCountFormatter.
			FormattedSize = NSByteCountFormatter.Format(_fileInfo.Length, NSByteCountFormatterCountStyle.File);
		} // method RefreshFileProperties

	} // class SyncStatusNode
}
