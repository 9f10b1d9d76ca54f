/*
 * Supplies the upload rules table with its row count and reorders the rules when the user changes
 * the sort column. Rows are read from the configuration's rule list through Rules, and Sort calls
 * List.Sort on that same list. The delegate indexes the same Rules list by row, so after
 * SortDescriptorsChanged reloads the table, the cells show the new order.
 */
using AppKit;
using Foundation;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Models;
using System.Collections.Generic;
using System;

namespace FolderMonitor.Mac.Features.MainWindow
{
    public class UploadRulesListController : NSTableViewDataSource
    {
        private readonly IConfigurationManager _configurationManager;

        /// <summary>
        /// Reads through to the configuration on every access rather than caching, so row counts
        /// and sorts use its current rule list.
        /// </summary>
        public List<UploadRule> Rules { get { return _configurationManager.Configuration.UploadRules; } }

        public UploadRulesListController(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
        }

        public override nint GetRowCount(NSTableView tableView)
        {
            return Rules.Count;
        }

        public void Sort(NSTableView tableView, string key, bool ascending)
        {
            // The cast runs for every key, not only Filters, so the table's delegate must be an
            // UploadRulesListDelegate or Sort throws.
            var Delegate = (UploadRulesListDelegate)tableView.Delegate;
            // Keys come from the column sort descriptors, and an unrecognized key leaves the list
            // unchanged.
            switch (key)
            {
                case "Name":
                    // Descending order negates the comparison: a CompareTo result of 1 becomes -1,
                    // which swaps the pair.
                    if (ascending)
                        Rules.Sort((x, y) => x.Description.CompareTo(y.Description));
                    else
                        Rules.Sort((x, y) => -1 * x.Description.CompareTo(y.Description));
                    break;
                case "LocalFolder":
                    if (ascending)
                        Rules.Sort((x, y) => x.LocalFolder.CompareTo(y.LocalFolder));
                    else
                        Rules.Sort((x, y) => -1 * x.LocalFolder.CompareTo(y.LocalFolder));
                    break;
                // Sorts on the same joined filter names that the cells display, so the order
                // matches what the user sees.
                case "Filters":
                    if (ascending)
                        Rules.Sort((x, y) => Delegate.GetFiltersText(x).CompareTo(Delegate.GetFiltersText(y)));
                    else
                        Rules.Sort((x, y) => -1 * Delegate.GetFiltersText(x).CompareTo(Delegate.GetFiltersText(y)));
                    break;
                case "Subfolders":
                    // Enum values are compared by their names as text, so the order is
                    // alphabetical rather than by declared value.
                    if (ascending)
                        Rules.Sort((x, y) => x.SubfolderHandling.ToString().CompareTo(y.SubfolderHandling.ToString()));
                    else
                        Rules.Sort((x, y) => -1 * x.SubfolderHandling.ToString().CompareTo(y.SubfolderHandling.ToString()));
                    break;
                case "LADestination":
                    if (ascending)
                        Rules.Sort((x, y) => x.DestinationLAFolder.Path.CompareTo(y.DestinationLAFolder.Path));
                    else
                        Rules.Sort((x, y) => -1 * x.DestinationLAFolder.Path.CompareTo(y.DestinationLAFolder.Path));
                    break;
                case "MaxEntries":
                    // Numeric comparison, so 9 sorts before 10.
                    if (ascending)
                        Rules.Sort((x, y) => x.PageMaxEntries.CompareTo(y.PageMaxEntries));
                    else
                        Rules.Sort((x, y) => -1 * x.PageMaxEntries.CompareTo(y.PageMaxEntries));
                    break;
            }
        }

        public override void SortDescriptorsChanged(NSTableView tableView, NSSortDescriptor[] oldDescriptors)
        {
            // Sort the data based on the new sort descriptors provided by AppKit.
            var newDescriptor = tableView.SortDescriptors[0];
            // Only the first descriptor is used, and an empty SortDescriptors array makes the
            // index above throw.
            Sort(tableView, newDescriptor.Key, newDescriptor.Ascending);
            // Refresh the table.
            tableView.ReloadData();
        }
    }
}
