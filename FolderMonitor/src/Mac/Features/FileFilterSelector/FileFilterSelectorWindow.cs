using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace FolderMonitor.Mac.Features.FileFilterSelector
{
    /// <summary>
    /// Window class for the file filter selector nib; both constructors run the same empty
    /// Initialize.
    /// </summary>
    [Register("FileFilterSelectorWindow")]
    public class FileFilterSelectorWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public FileFilterSelectorWindow(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public FileFilterSelectorWindow(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        private void Initialize()
        {
        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
