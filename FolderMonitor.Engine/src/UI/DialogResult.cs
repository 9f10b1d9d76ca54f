/*
 * Dialog outcomes whose values equal the modal stop codes 1 and 2.
 */
namespace FolderMonitor.Engine.UI
{
	public enum DialogResult
	{
		OK = 1,
		Cancel = 2
	}
}
