using FolderMonitor.Infrastructure.UI;
using System;
using System.Windows.Forms;

namespace FolderMonitor.FileFilterEditor
{
	public partial class View : Form
	{
		private readonly ViewModel _model;

		public View()
		{
			InitializeComponent();
		}

		public View(ViewModel model) : this()
		{
			_model = model;
			FilterName.BindProperty(() => FilterName.Text, _model, () => _model.Name);
			Patterns.BindProperty(() => Patterns.Text, _model, () => _model.Patterns);
		}

		/// <summary>
		/// The dialog stays open, with one message listing what is missing, until the filter has a
		/// name and patterns.
		/// </summary>
		private void Ok_Click(object sender, EventArgs e)
		{
			var errors = _model.Validate();
			if (errors.Count > 0)
			{
				MessageBox.Show("Please correct following errors: \r\n" + string.Join("\r\n", errors), "Errors in form", MessageBoxButtons.OK, MessageBoxIcon.None);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
