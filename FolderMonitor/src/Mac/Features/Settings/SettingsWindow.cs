using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace FolderMonitor.Mac.Features.Settings
{
    /// <summary>
    /// Window class loaded from the SettingsWindow nib; both constructors exist so it can be
    /// created either from native code or from the XIB.
    /// </summary>
    [Register("SettingsWindow")]
    public class SettingsWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public SettingsWindow (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public SettingsWindow (NSCoder coder) : base (coder)
        {
            Initialize ();
        }
        // Shared initialization code
        void Initialize ()
        {
        }

        #endregion

        void ReleaseDesignerOutlets ()
        {
        }
    }
}
