using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.UI;
using FolderMonitor.Infrastructure.UI;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.NewFilesFoundNotification
{
	/// <summary>
	/// Lists the files found while the application was not running; the user checks some of them
	/// and chooses whether the checked ones are the only ones uploaded or the only ones ignored.
	/// </summary>
	public partial class View : Form, INewFilesFoundNotificationView
	{
		public View()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Every file starts unchecked, so the meaning of the check marks depends on the choice.
		/// </summary>
		public View(List<UploadFileInfo> files) : this()
		{
			FilesList.Items.AddRange(files.Select(f => new NewFilesListViewItem(f)).ToArray());
		}

		bool INewFilesFoundNotificationView.ShowDialog()
		{
			return ShowDialog() == System.Windows.Forms.DialogResult.OK;
		}

		/// <summary>
		/// The checked files are uploaded unless "upload all but the checked" is chosen, in which
		/// case the unchecked ones are. FilesToIgnore is the exact complement.
		/// </summary>
		public List<UploadFileInfo> FilesToUpload => Files(!UploadAllButChecked.Checked);

		public List<UploadFileInfo> FilesToIgnore => Files(UploadAllButChecked.Checked);

		private List<UploadFileInfo> Files(bool isChecked)
		{
			return FilesList.Items.Cast<NewFilesListViewItem>().Where(i => i.Checked == isChecked).Select(i => i.FileInfo).ToList();
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			FormHelpers.ScaleColumnHeader(FileColumn, factor);
			FormHelpers.ScaleColumnHeader(StatusColumn, factor);
			FormHelpers.ScaleColumnHeader(RuleColumn, factor);
		}
	}
}
