using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// A specialized ListViewItem control to provide 
    /// visual representation for UploadRule entities.
    /// </summary>
    public class UploadRuleListViewItem : ListViewItem
    {
        /// <summary>
        /// The underlying data provider.
        /// </summary>
        public UploadRule UploadRule { get; private set; }

        /// <summary>
        /// Gets the string representation of the uplaod rule's 
        /// file filters.
        /// </summary>
        private string FiltersText
        {
            get
            {
                return String.Join(", ",
                   FilterRepository.GetFiltersByIds(UploadRule.FileFilters)
                   .Select(f => f.Name));
            }
        }
        /// <summary>
        /// Gets the string representation of the uplaod rule's 
        /// subfolder handling setting.
        /// </summary>
        private string SubfolderHandlingText
        {
            get
            {
                return UploadRule.SubfolderHandling.ToString();
            }
        }
        /// <summary>
        /// Gets the string representation of the upload rule's Page Max Entries
        /// setting.
        /// </summary>
        private string PageMaxEntriesText
        {
            get
            {
                // Invariant culture keeps the number free of user-locale formatting. For example,
                // 50 with daily pages shows as "50, daily pages".
                var text = UploadRule.PageMaxEntries.ToString(CultureInfo.InvariantCulture);
                if (UploadRule.UseDailyPages)
                {
                    text += ", daily pages";
                }

                return text;
            }
        }

        /// <summary>
        /// Constructs a new UploadRuleListViewItem control
        /// for the specified UploadRule entity.
        /// </summary>
        /// <param name="uploadRule">Target UploadRule entity.</param>
        public UploadRuleListViewItem(UploadRule uploadRule, ListView parent)
        {

            // This must be set first because FiltersText, SubfolderHandlingText and
            // PageMaxEntriesText all read UploadRule.
            UploadRule = uploadRule;

            // The key must exist in the parent list view's image list for the play or pause icon
            // to appear.
            ImageKey = uploadRule.IsEnabled ? "control_play_blue.png" : "control_pause.png";
            // The parent list view must define groups keyed "EnabledGroup" and "DisabledGroup" so
            // that enabled and paused rules are listed apart.
            Group = uploadRule.IsEnabled ? parent.Groups["EnabledGroup"] : parent.Groups["DisabledGroup"];

            this.Text = UploadRule.Description;
            // The sub-item order must match the list view's column order after the description
            // column.
            this.SubItems.AddRange(new string[]
            {
                UploadRule.LocalFolder,
                FiltersText,
                SubfolderHandlingText,
                UploadRule.DestinationLAFolder.Path,
                PageMaxEntriesText
            });
        }
    }
}
