/*
 * Lets the user edit one upload rule through its ViewModel. The constructor ties each text, check
 * and number control to a model property. It also fills the filter list and the destination label,
 * which have no binding, so they are redrawn only when a selector dialog reports a change. The
 * button handlers pass the work to the model and then refresh the display from it.
 */
using FolderMonitor.Infrastructure.UI;
using System;
using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.UploadRuleEditor
{
	/// <summary>
	/// Edits one upload rule. OK closes the form only when the rule passes the model's checks.
	/// </summary>
	public partial class View : Form
	{
		private readonly ViewModel _model;

		/// <summary>
		/// Only the other constructor sets _model, and every handler reads it.
		/// </summary>
		public View()
		{
			InitializeComponent();
		}

		public View(ViewModel model) : this()
		{
			_model = model;

			Description.BindProperty(() => Description.Text, _model, () => _model.Description);
			LocalFolder.BindProperty(() => LocalFolder.Text, _model, () => _model.LocalFolder);
			ExcludeSubfolders.BindProperty(() => ExcludeSubfolders.Checked, _model, () => _model.ExcludeSubfolders);
			CombineSubfolders.BindProperty(() => CombineSubfolders.Checked, _model, () => _model.CombineSubfolders);
			MapSubfolders.BindProperty(() => MapSubfolders.Checked, _model, () => _model.MapSubfolders);
			DailyPages.BindProperty(() => DailyPages.Checked, _model, () => _model.DailyPages);
			SinglePage.BindProperty(() => SinglePage.Checked, _model, () => _model.SinglePage);
			PageMaxEntries.BindProperty(() => PageMaxEntries.Value, _model, () => _model.PageMaxEntries);

			// Filters and Destination have no binding, so they are filled here and again after
			// their selectors return true.
			RefreshFilters();
			Destination.Text = _model.Destination;
		}

		private void RefreshFilters()
		{
			// The list is rebuilt from scratch each time, so removed filters disappear and
			// duplicates never build up.
			FileFilters.Items.Clear();
			FileFilters.Items.AddRange(_model.Filters.Select(f => new FilterListViewItem(f)).ToArray<ListViewItem>());
		}

		/// <summary>
		/// A refused folder brings the browser back, until a folder is taken or the browser is
		/// cancelled.
		/// </summary>
		private void SelectLocalFolder_Click(object sender, EventArgs e)
		{
			using (var dlg = new FolderBrowserDialog { SelectedPath = _model.LocalFolder ?? "" })
			{
				while (dlg.ShowDialog(this) == DialogResult.OK && !_model.SetLocalFolder(dlg.SelectedPath))
				{
				}
			}
		}

		private void SelectFilters_Click(object sender, EventArgs e)
		{
			if (_model.SelectFilters())
			{
				RefreshFilters();
			}
		}

		/// <summary>
		/// The label changes only when the service reconnects and the target dialog closes with OK;
		/// otherwise the old destination stays.
		/// </summary>
		private async void SelectDestination_Click(object sender, EventArgs e)
		{
			if (await _model.SelectDestination())
			{
				Destination.Text = _model.Destination;
			}
		}

		private void Ok_Click(object sender, EventArgs e)
		{
			var errors = _model.Validate();
			if (errors.Count > 0)
			{
				MessageBox.Show(this, "Please correct following errors: \r\n" + String.Join("\r\n", errors), "Errors in form", MessageBoxButtons.OK, MessageBoxIcon.None);
				return;
			}
			// Setting DialogResult closes the modal form, whereas on errors the form stays open
			// with every entry kept.
			DialogResult = DialogResult.OK;
		}
	}
}
