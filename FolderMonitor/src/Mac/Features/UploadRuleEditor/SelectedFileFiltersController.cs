/*
 * Acts as the data source for a read-only table of filters, showing each filter's ToString text in
 * a single name column.
 */
using System;
using AppKit;
using Foundation;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Mac.Features.UploadRuleEditor
{
    public class SelectedFileFiltersController: NSTableViewDataSource
    {
        
        public SelectedFileFiltersController(NSTableView tableView)
        {
            // The controller attaches itself as the data source on construction, so creating it is
            // enough to wire up the table.
            _filtersList = tableView;
            _filtersList.DataSource = this;
        }

        public void SetFilters(IEnumerable<Filter> filters)
        {
            // Replaces the whole list rather than merging, then reloads so the table asks again
            // for row count and cells. Passing an empty sequence clears the table.
            _selectedFilters.Clear();
            _selectedFilters.AddRange(filters);
            _filtersList.ReloadData();
        }


        public override nint GetRowCount(NSTableView tableView)
        {
            return _selectedFilters.Count();
        }

        public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            if (tableColumn.Identifier == "name")
                return new NSString(_selectedFilters[(int) row].ToString());
            
            // Only the name column is supported; any other identifier throws.
            throw new System.NotImplementedException(string.Format("{0} is not recognized", tableColumn.Identifier));
        }

        private List<Filter> _selectedFilters { get; set; } = new List<Filter>();
        private NSTableView _filtersList;
    }
}
