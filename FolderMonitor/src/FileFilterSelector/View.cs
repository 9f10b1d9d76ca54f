/*
 * Lists every filter with a check box and opens the editor dialog to add or edit custom filters.
 * Each action goes to the model first. LoadFilters then rebuilds the rows from the model's
 * refreshed list, and UpdateUiState rewrites every check box and the button states from the model.
 * A user's click on a check box reaches the model through Filters_ItemChecked and CheckFilter,
 * which may clear other filters. That is why the boxes are redrawn from SelectedFilterIds instead
 * of being left as clicked.
 */
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using FolderMonitor.Infrastructure.UI;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.FileFilterSelector
{
	public partial class View : Form
	{
		private readonly ViewModel _model;
		// Set while the check boxes are written from the model, so ItemChecked ignores them.
		private bool _updatingChecks;

		public View()
		{
			InitializeComponent();
		}

		public View(ViewModel model) : this()
		{
			_model = model;
			LoadFilters();
		}

		/// <summary>
		/// Null when no row is selected.
		/// </summary>
		private Filter SelectedFilter => (Filters.SelectedItems.Count == 0) ? null : ((FilterListViewItem)Filters.SelectedItems[0]).Filter;

		private void LoadFilters()
		{
			var selectedId = SelectedFilter?.Id;
			_updatingChecks = true;
			Filters.BeginUpdate();
			Filters.Items.Clear();
			// The rows are new items, so the old selection is found again by id. An edited filter
			// keeps its Id and stays selected; a newly added one is not selected.
			Filters.Items.AddRange(_model.AllFilters.Select(f => new FilterListViewItem(f) { Selected = (f.Id == selectedId) }).ToArray());
			Filters.EndUpdate();
			_updatingChecks = false;
			UpdateUiState();
		}

		/// <summary>
		/// Built-in filters can never be edited or deleted; OK needs at least one checked filter.
		/// </summary>
		private void UpdateUiState()
		{
			_updatingChecks = true;
			foreach (FilterListViewItem item in Filters.Items)
			{
				// Redrawn from the model because CheckFilter may have removed other ids; checking
				// an exclusive filter, for example, unchecks every other row here.
				item.Checked = _model.SelectedFilterIds.Contains(item.Filter.Id);
			}
			_updatingChecks = false;
			EditFilter.Enabled = DeleteFilter.Enabled = SelectedFilter != null && !SelectedFilter.IsBuiltIn;
			Ok.Enabled = _model.CanAccept;
		}

		private void Filters_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (_updatingChecks)
				return;
			// For example, checking a normal filter while an exclusive one is checked drops the
			// exclusive id, and UpdateUiState then clears that row's box.
			_model.CheckFilter(((FilterListViewItem)e.Item).Filter, e.Item.Checked);
			UpdateUiState();
		}

		private void Filters_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateUiState();
		}

		private void AddFilter_Click(object sender, EventArgs e)
		{
			// The editor gets a new empty filter, which is added to the configuration only after
			// OK, so Cancel adds nothing.
			var editorModel = Root.Container.Resolve<FileFilterEditor.ViewModel>(new NamedParameterOverloads { { "filter", new FilenameFilter() } });
			using (var editor = Root.Container.Resolve<FileFilterEditor.View>(new NamedParameterOverloads { { "model", editorModel } }))
			{
				if (editor.ShowDialog(this) != DialogResult.OK)
					return;
			}
			_model.AddFilter(editorModel.Filter);
			LoadFilters();
		}

		private void EditFilter_Click(object sender, EventArgs e)
		{
			var filter = SelectedFilter;
			if (_model.IsInUse(filter) && MessageBox.Show("This filter is in use by at least one upload rule. " +
				"If you change its definition, all these upload rules will be affected.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
				return;

			// The editor works on a copy, so cancelling leaves the filter unchanged.
			var editorModel = Root.Container.Resolve<FileFilterEditor.ViewModel>(new NamedParameterOverloads { { "filter", new FilenameFilter { Name = filter.Name, DefinitionText = filter.DefinitionText } } });
			using (var editor = Root.Container.Resolve<FileFilterEditor.View>(new NamedParameterOverloads { { "model", editorModel } }))
			{
				if (editor.ShowDialog(this) != DialogResult.OK)
					return;
			}
			// The copy's name and definition are written onto the original object, so its Id and
			// any references to it stay the same.
			_model.UpdateFilter(filter, editorModel.Filter);
			LoadFilters();
		}

		private void DeleteFilter_Click(object sender, EventArgs e)
		{
			var filter = SelectedFilter;
			// Checked here so the user gets a message; the model's DeleteFilter would only return
			// false.
			if (_model.IsInUse(filter))
			{
				MessageBox.Show("Can't delete this filter as it is in use by at least one upload rule", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (MessageBox.Show("Are you sure you want to delete this file name filter?", "Confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				return;
			_model.DeleteFilter(filter);
			LoadFilters();
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			FormHelpers.ScaleColumnHeader(FilterNameColumn, factor);
			FormHelpers.ScaleColumnHeader(PatternsColumn, factor);
			using var graphics = CreateGraphics();
			// Scaled by the screen DPI relative to the 96 DPI design size, e.g. 144 DPI gives a
			// factor of 1.5.
			FormHelpers.ScaleToolStrip(Toolbar, graphics.DpiX / 96f);
		}
	}
}
