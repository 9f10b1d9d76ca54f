/*
 * List row for a Filter, showing its name in the first column and its definition text as a second
 * column.
 */
using FolderMonitor.Engine.Models;
using System.Windows.Forms;
using Resource = FolderMonitor.Engine.Resource;

namespace FolderMonitor.Infrastructure.UI
{
    public class FilterListViewItem : ListViewItem
    {
        public Filter Filter { get; private set; }

        public bool IsBuiltIn
        {
            get
            {
                return Filter.IsBuiltIn;
            }
        }

        public FilterListViewItem (Filter filter)
        {
            Filter = filter;
            RefreshView();
        }

        private void RefreshView()
        {
            // Clearing first means a repeat call rebuilds the row rather than adding another
            // definition column.
            SubItems.Clear();

            Text = Filter.Name;
            SubItems.Add(Filter.DefinitionText);
        }
    }
}
