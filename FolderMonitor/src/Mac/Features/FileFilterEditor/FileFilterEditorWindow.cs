using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace FolderMonitor.Mac.Features.FileFilterEditor
{
    /// <summary>
    /// Window class for the filename filter editor nib; both constructors run the same empty
    /// Initialize.
    /// </summary>
    [Register("FileFilterEditorWindow")]
    public class FileFilterEditorWindow : NSWindow
    {
        #region Constructors

        // Called when created from unmanaged code
        public FileFilterEditorWindow (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public FileFilterEditorWindow (NSCoder coder) : base (coder)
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
