using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace FolderMonitor.Mac.Features.Login
{
    /// <summary>
    /// Window for signing in.
    /// </summary>
    [Register ("LoginWindow")]
    public class LoginWindow : NSWindow
	{
		#region Constructors
		// Called when created from unmanaged code
		public LoginWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public LoginWindow (NSCoder coder) : base (coder)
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
