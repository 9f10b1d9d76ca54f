using System;
using Foundation;
using AppKit;

namespace Authentication.WebAuthenticationSession {
	/// <summary>
	/// Registered under this name so the XIB's window class resolves to this type; the controller
	/// casts its window to it.
	/// </summary>
	[Register ("WebAuthenticationSession")]
	public class WebAuthenticationSession : NSWindow {
		#region Constructors
		public WebAuthenticationSession ()
		{
		}
		// Called when created from unmanaged code
		public WebAuthenticationSession (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public WebAuthenticationSession (NSCoder coder) : base (coder)
		{
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Adds no behaviour beyond the base; loading the sign-in page happens in the controller.
		/// </summary>
		public override void AwakeFromNib() {
			base.AwakeFromNib ();

		}
		#endregion
	}
}
