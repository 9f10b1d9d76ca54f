/*
 * Fills each cell of the upload rules table from the rule at its row and passes selection changes
 * to an action the caller sets. Cells are chosen by column identifier, and rows index the
 * controller's Rules list, so the table follows whatever order the controller's Sort leaves.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Models;
using System;
using System.Globalization;
using System.Linq;

namespace FolderMonitor.Mac.Features.MainWindow
{
    public class UploadRulesListDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "RuleCell";

        private readonly UploadRulesListController _dataSource;

        /// <summary>
        /// Defaults to an empty action so SelectionDidChange can invoke it without a null check.
        /// </summary>
        public Action OnSelectionChanged { get; set; } = () => { };

        public UploadRulesListDelegate(UploadRulesListController datasource)
        {
            _dataSource = datasource;
        }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // Gets the cell view registered under the column's identifier, and the cast requires
            // that view to be an NSTableCellView.
            NSTableCellView view = (NSTableCellView)tableView.MakeView(tableColumn.Identifier, this);

            // An identifier that matches no case leaves the cell's text as MakeView returned it.
            switch (tableColumn.Identifier)
            {
                case "name":
                    view.TextField.StringValue = _dataSource.Rules[(int)row].Description;
                    break;
                case "localFolder":
                    view.TextField.StringValue = _dataSource.Rules[(int)row].LocalFolder;
                    break;
                case "filters":
                    view.TextField.StringValue = GetFiltersText(_dataSource.Rules[(int)row]);
                    break;
                case "subfolders":
                    view.TextField.StringValue = _dataSource.Rules[(int)row].SubfolderHandling.ToString();
                    break;
                case "laDestination":
                    view.TextField.StringValue = _dataSource.Rules[(int)row].DestinationLAFolder.Path;
                    break;
                case "maxEntries":
                    view.TextField.StringValue = GetMaxEntriesText(_dataSource.Rules[(int)row]);
                    break;
            }

            return view;
        }

        
        public override void SelectionDidChange(NSNotification notification)
        {
            OnSelectionChanged();
        }

        public string GetFiltersText(UploadRule rule)
        {
            var filters = FilterRepository.GetFiltersByIds(rule.FileFilters);

            // For example, filters named Images and Docs give "Images, Docs".
            return string.Join(", ", filters.Select(f => f.Name));
        }

        public string GetMaxEntriesText(UploadRule rule)
        {
            // Invariant culture keeps the number's format independent of locale, so PageMaxEntries
            // 50 with daily pages on gives "50, daily pages".
            var s = rule.PageMaxEntries.ToString(CultureInfo.InvariantCulture);
            if (rule.UseDailyPages)
                s += ", daily pages";
            return s;
        }
    }
}
