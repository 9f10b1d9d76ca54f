/*
 * Runs a modal editor for one UploadRule. Its exported keys bind window controls straight to the
 * rule's description, local folder, subfolder mode, destination, daily-page mode and per-page
 * entry limit. Radio tags are translated to an enum or a boolean on the way. Buttons open nested
 * modal choosers for file filters and for a FentaVik destination, plus an open panel for the local
 * folder. Each writes its result into the rule and raises change notifications for any bound key.
 * OK commits the active field edit, validates, and stops the session; Cancel aborts it, but edits
 * already bound into the rule stay on it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Comparers;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Mac.Features.FileFilterSelector;
using FolderMonitor.Mac.Features.FentaVikTarget;
using FolderMonitor.Mac.Infrastructure;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Infrastructure.WebService;

namespace FolderMonitor.Mac.Features.UploadRuleEditor
{
    [Register("UploadRuleEditorWindowController")]
    public class UploadRuleEditorWindowController : NSWindowController
    {
        #region Plumbing code

        [Export("description")]
        public string Desc 
        { 
            get { return Rule.Description; }
            set { Rule.Description = value; }
        }
        [Export("localFolder")]
        public string LocalFolder 
        { 
            get { return Rule.LocalFolder; }
            set { Rule.LocalFolder = value; }
        }

        /// <summary>
        /// Unexported bridge between the enum and the tag property below.
        /// </summary>
        public SubfolderHandling SubfoldersHandling
        {
            get { return Rule.SubfolderHandling; }
            set 
            {
                Rule.SubfolderHandling = value; 
            }
        }

        [Export("subfoldersHandling")]
        public int SubfoldersHandlingTag
        {
            get
            {
                // Radio tags 10, 20 and 30 stand for Ignore, Include and CreateASeparateEntry. Any
                // other enum value maps to 0, which matches no tag.
                switch (SubfoldersHandling)
                {
                    case SubfolderHandling.Ignore:
                        return 10;

                    case SubfolderHandling.Include:
                        return 20;

                    case SubfolderHandling.CreateASeparateEntry:
                        return 30;

                    default:
                        return 0;
                };
            }
            set
            {
                // Values other than 10, 20 or 30 leave the rule unchanged.
                if (value == 20)
                    SubfoldersHandling = SubfolderHandling.Include;

                if (value == 30)
                    SubfoldersHandling = SubfolderHandling.CreateASeparateEntry;

                if (value == 10)
                    SubfoldersHandling = SubfolderHandling.Ignore;
            }
        }

        [Export("laDestination")]
        public string LADestination
        {
            get 
            {
                // Returns an empty string when no destination has been chosen, which Validate
                // treats as missing.
                return Rule.DestinationLAFolder == null ? "" : Rule.DestinationLAFolder.Path;
            }
        }

        public bool DailyPages
        {
            get { return Rule.UseDailyPages; }
            set { Rule.UseDailyPages = value; }
        }

        [Export("dailyPages")]
        public int DailyPagesTag
        {
            // Tag 10 means daily pages on and tag 20 means off; the setter ignores any other tag.
            get { return DailyPages ? 10 : 20; }
            set
            {
                if(value == 10)
                    DailyPages = true;

                if (value == 20)
                    DailyPages = false;
            }
        }

        [Export("maxEntriesPerPage")]
        public int MaxEntriesPerPageValue
        {
            // Passed through unchecked; no range is enforced here.
            get { return Rule.PageMaxEntries; }
            set { Rule.PageMaxEntries = value; }
        }

        public UploadRuleEditorWindowController(UploadRule rule)
            : base("UploadRuleEditorWindow")
        {
            Rule = rule;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Created only after the nib loads because it needs the table outlet. It then shows
            // the filters whose ids the rule already holds.
            _selectedFileFiltersController = new SelectedFileFiltersController(FileFiltersTable);
            _selectedFileFiltersController.SetFilters(FilterRepository.GetFiltersByIds(Rule.FileFilters));
        }

        /// <summary>
        /// The rule passed in is edited in place, so callers read the results from this same
        /// object.
        /// </summary>
        public UploadRule Rule { get; private set; }
        private SelectedFileFiltersController _selectedFileFiltersController;

        #endregion
        #region Properties

        // Strongly typed window accessor
        public new UploadRuleEditorWindow Window
        {
            get { return (UploadRuleEditorWindow)base.Window; }
        }

        [Outlet]
        private NSTableView FileFiltersTable { get; set; }

        #endregion
        #region Validation

        public bool Validate()
        {
            // While a sheet is attached to the window, validation fails silently without listing
            // any errors.
            if (Window.AttachedSheet != null)
                return false;

            var errors = new List<string>();

            if (string.IsNullOrEmpty(Desc))
                errors.Add("- Name can't be empty.");

            if (string.IsNullOrEmpty(LocalFolder))
                errors.Add("- Local Folder can't be empty.");

            // Counts rows in the table, which SetFilters keeps in step with the rule's filter ids.
            if (FileFiltersTable.RowCount == 0)
                errors.Add("- At least one file filter has to be selected.");

            if (string.IsNullOrEmpty(LADestination))
                errors.Add("- FentaVik Destination Folder has to be selected.");

            if (errors.Count > 0)
            {
                // All collected errors appear in one message, one per line.
                MessageBox.Show("Please correct following errors: \r\n" + String.Join("\r\n", errors), "Errors in form", MessageBoxButton.OK, MessageBoxIcon.None);
                return false;
            }


            return true;
        }

        #endregion
        #region Actions

        [Action("CancelClick:")]
        private void CancelClick(NSObject sender)
        {
            NSApplication.SharedApplication.AbortModal();
            Close();
        }

        [Action("OkClick:")]
        private void OkClick(NSObject sender)
        {
            // Ends editing in the active text field so bound values reach the rule before Validate
            // reads them.
            this.Window.MakeFirstResponder(this.Window);
            if (!Validate())
                return;

            // StopModal is the success response the caller checks for; Cancel's AbortModal gives a
            // different one.
            NSApplication.SharedApplication.StopModal();
            Close();
        }

        [Action("SelectFiltersClick:")]
        private void SelectFiltersClick(NSObject sender)
        {
            // The selector is resolved from the container, with the currently selected filters
            // passed as its preselected parameter.
            var filterSelector = Root.Container.Resolve<FileFilterSelectorWindowController>(new NamedParameterOverloads() { {"preselected", FilterRepository.GetFiltersByIds(this.Rule.FileFilters) } });
            var res = this.Window.RunModal(filterSelector.Window);
            if (res == (int)NSModalResponse.Stop)//Result == Ok
            {
                // On OK, the rule's filter list is replaced wholesale rather than merged, and the
                // table is then refreshed from the new ids.
                this.Rule.FileFilters.Clear();
                this.Rule.FileFilters.AddRange(filterSelector.CheckedFilters );
                _selectedFileFiltersController.SetFilters(FilterRepository.GetFiltersByIds(this.Rule.FileFilters));
            }
        }

        [Action("SelectLaDestinationClick:")]
        private async void SelectLaDestinationClick(NSObject sender)
        {
            // Opens the destination chooser only after the web service client reports a successful
            // reconnect. If the reconnect fails, the click does nothing more.
            if (!await Root.Container.Resolve<IWebServiceClient>().Reconnect())
                return;

            var destinationChooser = Root.Container.Resolve<FentaVikTargetWindowController>();
            var res = this.Window.RunModal(destinationChooser.Window);
            if (res == (int)NSModalResponse.Stop)//Result == ok
            {
                // LADestination has no setter, so the key is announced by hand, letting bindings
                // re-read it after the rule changes.
                WillChangeValue("laDestination");
                this.Rule.DestinationLAFolder = destinationChooser.LAFolderInfo;
                DidChangeValue("laDestination");
            }
        }

        [Action("SelectLocalFolderClick:")]
        private void SelectLocalFolderClick(NSObject sender)
        {
            var openPanel = NSOpenPanel.OpenPanel;
            // Restricts the panel to picking exactly one directory, with creation of new folders
            // allowed.
            openPanel.CanChooseFiles = false;
            openPanel.CanChooseDirectories = true;
            openPanel.AllowsMultipleSelection = false;
            openPanel.CanCreateDirectories = true;
            var res = openPanel.RunModal();

            if (res == (int)NSModalResponse.OK)//Result == Ok
            {
                var url = openPanel.Url;
                if (url != null)
                {
                    // When the chosen folder cannot be monitored, the handler calls itself again
                    // on the main thread to reopen the panel. This repeats until the user picks a
                    // supported folder or cancels, and the rule is left unchanged in the meantime.
                    if (!_platformServices.FolderSupportsMonitoring(url.Path))
                    {
                        //When a sheet is closing we cannot show a new one immediately, thus delay the attempt
                        Task.Delay(0)
                            .ContinueWith(t => _platformServices.DispatchOnMainThread(() => SelectLocalFolderClick(sender)));
                        return;
                    }
                    // Notifies bindings around the write so the local folder field shows the new
                    // path.
                    WillChangeValue("localFolder");
                    LocalFolder = url.Path;
                    DidChangeValue("localFolder");
                }
            }
        }

        #endregion

        /// <summary>
        /// Disposes the table outlet if it is connected and sets it to null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (FileFiltersTable != null)
            {
                FileFiltersTable.Dispose();
                FileFiltersTable = null;
            }
        }

        /// <summary>
        /// Resolved once when the type is initialised, so the container must already provide
        /// IPlatformServices before this controller is first used.
        /// </summary>
        private static readonly IPlatformServices _platformServices = Root.Container.Resolve<IPlatformServices>();
    }
}
