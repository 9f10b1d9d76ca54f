using System;
using Foundation;
using AppKit;

namespace FolderMonitor.Mac.Features.FentaVikTarget
{
    /// <summary>
    /// Window for choosing the notebook folder that uploads go to.
    /// </summary>
    [Register ("FentaVikTargetWindow")]
    public class FentaVikTargetWindow : NSWindow
	{
		#region Constructors
		// Called when created from unmanaged code
		public FentaVikTargetWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public FentaVikTargetWindow (NSCoder coder) : base (coder)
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
