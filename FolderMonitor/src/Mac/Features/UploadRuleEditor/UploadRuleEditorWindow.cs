using System;

using Foundation;
using AppKit;

namespace FolderMonitor.Mac.Features.UploadRuleEditor
{
	[Register ("UploadRuleEditorWindow")]
	public class UploadRuleEditorWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public UploadRuleEditorWindow (IntPtr handle) : base (handle)
		{
			// Both construction paths share Initialize.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public UploadRuleEditorWindow (NSCoder coder) : base (coder)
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
