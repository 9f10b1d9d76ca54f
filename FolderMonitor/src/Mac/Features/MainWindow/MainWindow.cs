/*
 * Window class registered with the Objective-C runtime as MainWindow; both constructors, for a
 * native handle and for nib decoding, call Initialize, whose body is empty.
 */
using System;
using AppKit;
using Foundation;

namespace FolderMonitor.Mac.Features.MainWindow
{
    [Register("MainWindow")]
    public class MainWindow : NSWindow
    {
        #region Constructors

        public MainWindow(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MainWindow(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        #endregion
        private void Initialize()
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
