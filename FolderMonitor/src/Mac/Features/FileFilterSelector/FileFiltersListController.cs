/*
 * Backs the filter table. AllFilters holds the rows read from FilterRepository and CheckedFilters
 * holds the ticked ones, shown in the check, name and definition columns. Ticking an exclusive
 * filter unticks all others, and ticking any other filter unticks the exclusive ones. Every change
 * to the checked set is reported through the onFilterChecked callback. FileFiltersListDelegate
 * turns table selection changes into the onFilterSelection callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Mac.Features.FileFilterSelector
{
    public class FileFiltersListController : NSTableViewDataSource
    {
        #region fields

        private readonly Action _onFilterSelection;
        private Action<List<Filter>> _onFilterChecked;

        private NSTableView _filtersList;

        #endregion

        public FileFiltersListController(NSTableView tableView, Action onFilterSelection, Action<List<Filter>> onFilterChecked)
        {
            // Both callbacks are stored before LoadFilters, because LoadFilters invokes
            // onFilterChecked. The table's data source and delegate are attached only once
            // AllFilters is filled.
            _onFilterChecked = onFilterChecked;
            _onFilterSelection = onFilterSelection;

            _filtersList = tableView;
            LoadFilters();

            _filtersList.DataSource = this;
            _filtersList.Delegate = new FileFiltersListDelegate(this);
        }

        /// <summary>
        /// ElementAtOrDefault returns null for SelectedRow -1, which means no selection, and for
        /// any row past the end of AllFilters.
        /// </summary>
        public Filter SelectedFilter => AllFilters.ElementAtOrDefault((int) _filtersList.SelectedRow);

        public List<Filter>  AllFilters { get; set; } = new List<Filter>();

 
        public List<Filter> CheckedFilters { get; set; } = new List<Filter>();

        

        /// <summary>
        /// Rebuilds the rows from the repository and keeps the checked set. The callback then
        /// reports it.
        /// </summary>
        public void LoadFilters()
        {
            AllFilters.Clear();

            AllFilters.AddRange(FilterRepository.GetAllFilters ());
            _filtersList.ReloadData();

            _onFilterChecked(CheckedFilters);
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return AllFilters.Count();
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // Columns are matched by their identifiers; any other column throws.
            if (tableColumn.Identifier == "name")
            {
                return new NSString(AllFilters[(int)row].Name);
            }
            
            if (tableColumn.Identifier == "definition")
            {                
                return new NSString(AllFilters[(int)row].DefinitionText);
            }

            if (tableColumn.Identifier == "check")
            {
                var filter = AllFilters[(int)row];             
                // Filters are compared by Id, so a ticked filter stays ticked even when
                // LoadFilters brings back new instances with the same Id.
                return NSNumber.FromBoolean(CheckedFilters.Any(f => f.Id == filter.Id));
            }

            throw new NotImplementedException(string.Format("{0} is not recognized", tableColumn.Identifier));
        }

        public override void SetObjectValue(NSTableView tableView, NSObject theObject, NSTableColumn tableColumn, nint row)
        {
            if (tableColumn.Identifier != "check")
                return;

            // The check column's value arrives as an NSNumber holding the new checkbox state.
            var check = (theObject as NSNumber).BoolValue;

            var filter = AllFilters[(int) row];

            if (check)
            {
                // With A and B ticked, ticking exclusive X leaves only X. Ticking non-exclusive C
                // afterwards removes X and leaves only C.
                if(filter.IsExclusive)
                {
                    // the the user selects and exclusive filter, we need to uncheck all others
                    CheckedFilters.Clear();
                }
                else
                {
                   // only uncheck conflicting filters
                    CheckedFilters.RemoveAll(f => f.IsExclusive);
                }
                CheckedFilters.Add(filter);
                // we need to reload the data in order to uncheck other rows
                _filtersList.ReloadData();
            }
            else
            {
                CheckedFilters.Remove(filter);
            }
            // Runs after both ticking and unticking, so the window's OK button follows each
            // change.
            _onFilterChecked(CheckedFilters);
        }

        public void FilterSelected(Filter filter)
        {
           // The filter argument is not passed on; the receiver reads SelectedFilter instead.
           _onFilterSelection();
        }
    }

    public class FileFiltersListDelegate : NSTableViewDelegate
    {
        #region fields

        private readonly FileFiltersListController _controller;

        #endregion

        public FileFiltersListDelegate(FileFiltersListController controller)
        {
            _controller = controller;
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            if (notification.Object is NSTableView tableView)
            {
                // Uses the same row lookup as SelectedFilter, so it gives null when no row is
                // selected.
                var filter = _controller.AllFilters.ElementAtOrDefault((int)tableView.SelectedRow);
                _controller.FilterSelected(filter);
            }
        }
    }
}
