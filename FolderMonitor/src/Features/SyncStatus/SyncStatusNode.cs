/*
 * A tree of nodes that mirror local paths, each carrying a sync status for display. A node's full
 * path is rebuilt by walking up its parents. Its status is worked out once, in the constructor,
 * from the configured upload rules, the web service's size limit and the folder snapshot. Setting
 * the status also refreshes the cached tooltip. Image combines the shell icon for the path with an
 * overlay chosen from the status. Each node resolves its own services from the container.
 */
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using static FolderMonitor.Engine.Infrastructure.Root;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Infrastructure.UI;
using System.Drawing;
using System.IO;
using System.Linq;
using FolderMonitor.Features.SyncStatus;

namespace FolderMonitor.Features.SyncStatus
{
    public class SyncStatusNode
    { 
        /// <summary>
        /// This is a single path segment, except at the root, where Pathname returns Name
        /// unchanged, so the root holds the full starting path.
        /// </summary>
        public string Name;
        /// <summary>
        /// Directories get a list and files get null, so NodeNamed and AddLeaf can only be called
        /// on directory nodes.
        /// </summary>
        public System.Collections.Generic.List<SyncStatusNode> LeafNodes = null;
        private SyncStatus _syncStatus;

        public int ProgressPercentage = 0;

        /// <summary>
        /// The rules are read from the configuration on every access instead of being cached in the
        /// node.
        /// </summary>
        private System.Collections.Generic.IEnumerable<UploadRule> Rules => _configurationManager.Configuration.UploadRules;
        /// <summary>
        /// Field initializers run before the constructor body, so these services are ready when the
        /// constructor calls SyncStatusFromSnapshot.
        /// </summary>
        private readonly IConfigurationManager _configurationManager = Container.Resolve<IConfigurationManager>();
        private readonly IFolderSnapshotManager _folderSnapshotManager = Container.Resolve<IFolderSnapshotManager>();
        private readonly IWebServiceClient _webServiceClient = Container.Resolve<IWebServiceClient>();

        public SyncStatusNode(SyncStatusNode parentNode, string name, bool isDirectory)
        {
            ParentNode = parentNode;
            Name = name;
            IsDirectory = isDirectory;
            LeafNodes = IsDirectory ? new System.Collections.Generic.List<SyncStatusNode>() : null;
            // The status is computed last because it needs ParentNode, Name and IsDirectory, which
            // Pathname and the rule checks depend on.
            SyncStatus = SyncStatusFromSnapshot();
        }

        public SyncStatusNode ParentNode { get; private set; }

        public SyncStatusNode NodeNamed(string name)
        {
            // Names are compared with exact, case-sensitive string equality, and null is returned
            // when there is no match.
            return LeafNodes.Find(i => Equals(i.Name, name));
        }
        public string Pathname
        {
            get
            {
                if (ParentNode == null)
                {
                    return Name;
                }

                // Rebuilt recursively on each access; for example, root "C:\Data", child "docs"
                // and leaf "a.txt" give "C:\Data\docs\a.txt" on Windows.
                return ParentNode.Pathname + System.IO.Path.DirectorySeparatorChar + Name;
            }
        }

        /// <summary>
        /// A new FileInfo is made on each access, so every read sees the current state of the disk.
        /// </summary>
        public FileInfo FileInfo => new FileInfo(Pathname);

        public SyncStatusNode AddLeaf(string name)
        {
            // Adding a name that is already present returns the existing node, so repeated adds
            // never create duplicates.
            var existingNode = LeafNodes.Find(i => Equals(i.Name, name));
            if (existingNode != null)
            {
                return existingNode;
            }

            // AddLeaf only creates file nodes, so directory children must be built with the
            // constructor.
            var newNode = new SyncStatusNode(this, name, isDirectory: false);
            LeafNodes.Add(newNode);
            return newNode;
        }

        public System.Drawing.Image Image
        {
            get
            {
                // The icon is copied into a new bitmap and the overlay is drawn at its top-left
                // corner. The source bitmap is then disposed, and the caller owns the bitmap that
                // is returned.
                System.Drawing.Image MakeOverlayImage(System.Drawing.Image iconImage, System.Drawing.Image overlayImage)
                {
                    var fileBitmap = new Bitmap(iconImage);
                    using (var graphics = Graphics.FromImage(fileBitmap))
                    {
                        graphics.DrawImage(overlayImage, new Point(0, 0));
                        graphics.Save();
                    }
                    iconImage.Dispose();
                    return fileBitmap;
                }

                // An offline directory has no path the shell can query, so it gets the generic
                // folder icon.
                var image = IsOfflineDirectory ? ShellFileIcons.GetFolderIcon(Shell32.SHGFI.SmallIcon) : ShellFileIcons.GetHighResolutionIconForPath(Pathname, ShellFileIcons.IconSize.Small);
                var overlay = StatusImage;
                return overlay == null ? image.ToBitmap() : MakeOverlayImage(image.ToBitmap(), overlay);
            }
        }

        public SyncStatus SyncStatus
        {
            get
            {
                return _syncStatus;
            }
            set
            {
                _syncStatus = value;
                // The tooltip is cached when the status is set. InProgress has no tooltip case, so
                // it gets null even though it shows the sync overlay.
                StatusImageTooltip = GetStatusTooltip();
            }
        }

        public System.Drawing.Image StatusImage
        {
            get { return GetStatusImage(); }
        }
        public string StatusImageTooltip
        {
            get;
            set;
        }

        public long Size
        {
            get
            {
                if (IsDirectory)
                {
                    // Directories and missing files report 0, so the size-limit check in
                    // SyncStatusFromSnapshot never fails them.
                    return 0;
                }

                if (!FileInfo.Exists)
                {
                    return 0;
                }

                return FileInfo.Length;
            }
        }
        
        public bool IsDirectory { get; private set; }

        public bool IsOfflineDirectory => IsDirectory && !Directory.Exists(Pathname);

        private bool IsSubdirectory(string parent, string sub)
        {
            // The trailing separator stops "C:\Data" from counting as the parent of "C:\Data2",
            // because "C:\Data2\" does not start with "C:\Data\".
            parent += Path.DirectorySeparatorChar;
            sub += Path.DirectorySeparatorChar;

            if (string.Equals(parent, sub, System.StringComparison.CurrentCultureIgnoreCase))
            {
                return false;
            }

            return sub.StartsWith(parent, System.StringComparison.CurrentCultureIgnoreCase);
        }

        public bool IsRootParentDirectory
        {
            get
            {
                if (!IsDirectory)
                {
                    return false;
                }

                // True when some rule's LocalFolder lies strictly below this directory, meaning
                // this directory is an ancestor of a watched folder. A directory equal to a rule's
                // folder gives false.
                return Rules.FirstOrDefault(r => IsSubdirectory(Pathname, r.LocalFolder)) != null;  
            }   
        }


        #region Private

        private System.Drawing.Image GetStatusImage()
        {
            // Pending and InProgress share one overlay. None, and any other value, returns null,
            // so Image shows the plain icon.
            switch (SyncStatus)
            {
                case SyncStatus.Uploaded:
                    return Resources.StatusOK_overlay_16x;
                case SyncStatus.Pending:
                case SyncStatus.InProgress:
                    return Resources.Synchronize_overlay_16x;
                case SyncStatus.Offline:
                    return Resources.StatusOffline_overlay_16x;
                case SyncStatus.Failed:
                    return Resources.StatusInvalid_overlay_16x;
                case SyncStatus.Ignored:
                    return Resources.StatusNo_overlay_16x;
                default:
                    return null;
            }
        }

        private string GetStatusTooltip()
        {
            switch (SyncStatus)
            {
                case SyncStatus.Uploaded:
                    return Resources.SyncStatus_Uploaded;
                case SyncStatus.Pending:
                    return Resources.SyncStatus_Pending;
                case SyncStatus.Offline:
                    return Resources.SyncStatus_Offline;
                case SyncStatus.Failed:
                    return Resources.SyncStatus_Failed;
                case SyncStatus.Ignored:
                    return Resources.SyncStatus_Ignored;

                default:
                    return null;
            }
        }
        
        public SyncStatus SyncStatusFromSnapshot()
        {
            if (IsDirectory)
            {
                // An ancestor of a watched folder shows no overlay. Any other directory counts as
                // Uploaded unless it no longer exists.
                if (IsRootParentDirectory)
                {
                    return IsOfflineDirectory ? SyncStatus.Offline : SyncStatus.None;
                }
                return IsOfflineDirectory ? SyncStatus.Offline : SyncStatus.Uploaded;
            }

            // The first matching rule wins, so the order of the rules in the configuration
            // matters.
            var rule = Rules.FirstOrDefault(r => r.Matches(Pathname));
            if (rule == null)
            {
                return SyncStatus.Ignored;
            }
            // This check comes before the snapshot lookup: with a limit of 100 bytes, a 150-byte
            // file is Failed whatever the snapshot holds.
            if (Size > _webServiceClient.MaxFileSize)
            {
                // too big, can't upload
                return SyncStatus.Failed;
            }
            // The snapshot comparison alone decides between Uploaded and Pending.
            if (!_folderSnapshotManager.GetSnapshotInfo(rule, Pathname).NeedsUploading)
            {
                return SyncStatus.Uploaded;
            }

            return SyncStatus.Pending;
        }
        #endregion
    }
}
