using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace FolderMonitor.Mac.Features.NewFilesFoundNotification
{
    /// <summary>
    /// Window class for the new-files notification nib; both constructors run the same empty
    /// Initialize.
    /// </summary>
    [Register("NewFilesFoundNotificationWindow")]
    public class NewFilesFoundNotificationWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public NewFilesFoundNotificationWindow(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public NewFilesFoundNotificationWindow(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }
}
