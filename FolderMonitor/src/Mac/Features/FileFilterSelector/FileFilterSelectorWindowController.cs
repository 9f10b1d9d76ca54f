/*
 * Lets the user tick file name filters in a modal window and manage the custom ones. A
 * FileFiltersListController owns the table rows and the checked set, and it calls back on every
 * selection and every change to the checked set. Those callbacks drive the Edit, Delete and OK
 * buttons. Add, edit and delete run a FileFilterEditorWindowController modally or ask for
 * confirmation. Each then changes the configuration's custom filters, reloads the list and
 * publishes a ConfigurationChangedMessage. CheckedFilters gives the caller the Ids of the ticked
 * filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Mac.Features.FileFilterEditor;
using FolderMonitor.Mac.Infrastructure;

namespace FolderMonitor.Mac.Features.FileFilterSelector
{
	[Register ("FileFilterSelectorWindowController")]
	public class FileFilterSelectorWindowController : NSWindowController
	{
	    private IConfigurationManager _configurationManager;
	    private ITinyMessengerHub _messengerHub;
	    private FileFiltersListController _filtersListController;
	    private IEnumerable<Filter> _preselected;


	    public FileFilterSelectorWindowController(IConfigurationManager configurationManager, ITinyMessengerHub messengerHub, IEnumerable<Filter> preselected) : base ("FileFilterSelectorWindow")
	    {
	        _preselected = preselected;
	        _messengerHub = messengerHub;
	        _configurationManager = configurationManager;
	    }

	    public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();

	        // setup file filter grid view
	        _filtersListController = new FileFiltersListController(FiltersList, OnFilterSelected, OnFiltersChecked);
	        // The list controller's constructor creates CheckedFilters and reports it empty, so the
	        // preselection is added after construction and then reported.
	        _filtersListController.CheckedFilters.AddRange(_preselected);
	        OnFiltersChecked(_filtersListController.CheckedFilters);

	        FiltersList.ReloadData ();

            // initially disable the edit and delete buttons
            DeleteFilterButton.Active = EditFilterButton.Active = false;
	    }

        public IEnumerable<Guid> CheckedFilters => _filtersListController.CheckedFilters.Select(f => f.Id);

	
	    private void OnFilterSelected()
	    {
	        // Built-in filters can be ticked but not edited or deleted. Having no selection also
	        // deactivates both buttons.
	        DeleteFilterButton.Active = EditFilterButton.Active = _filtersListController.SelectedFilter != null && !_filtersListController.SelectedFilter.IsBuiltIn;
	    }

	    private void OnFiltersChecked(IEnumerable<Filter> checkedFilters)
	    {
	        // OK requires at least one ticked filter. This runs for the preselection and after
	        // every reload or tick change.
	        OkButton.Enabled = checkedFilters.Any();
	    }

        #region Window
        public new FileFilterSelectorWindow Window {
			get { return (FileFilterSelectorWindow)base.Window; }
		}
		#endregion

		#region OUTLETS 
		[Outlet]
		private ActivatableItem DeleteFilterButton { get; set; }

		[Outlet]
		private ActivatableItem EditFilterButton { get; set; }

		[Outlet]
		private NSTableView FiltersList { get; set; }

        [Outlet]
        NSButton OkButton { get; set; }
		#endregion

		#region ACTIONS 
		[Action ("AddFilterClick:")]
		private void AddFilterClick (NSObject sender) {
            // The editor receives a fresh, empty FilenameFilter through the named constructor
            // parameter "filter".
            var editor = Root.Container.Resolve<FileFilterEditorWindowController> (new NamedParameterOverloads { { "filter", new FilenameFilter ()} });
			var result = Window.RunModal (editor.Window);

		    // Only a Stop response counts as confirmation; any other response leaves the
		    // configuration unchanged.
		    if (result != (int) NSModalResponse.Stop)
		        return;
		    
		    _configurationManager.Configuration.CustomFilters.Add(editor.Filter);
		    // LoadFilters keeps the checked filters, so the checkmarks in the list survive an add.
		    _filtersListController.LoadFilters();

            // notify all other objects about the configuration changed.
            _messengerHub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
        }

		[Action ("CancelClick:")]
		private void CancelClick (NSObject sender) {
            NSApplication.SharedApplication.AbortModal ();
            Close ();
		}
		
		[Action ("DeleteFilterClick:")]
		private void DeleteFilterClick (NSObject sender) {
            var filter = _filtersListController.SelectedFilter;
		    // A filter referenced by an upload rule is not deleted; the user is warned and nothing
		    // changes.
		    if(FilterRepository.IsFilterInUse(filter.Id))
		    {
                MessageBox.Show("Can't delete this filter as it is in use by at least one upload rule", 
                    "Warning", MessageBoxButton.OK);
                return;
		    }

		    var result = MessageBox.Show ("Are sure you want to delete this file name filter?", "Confirm", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK) return;

		    // The filter leaves the checked set first, so the reload below does not report it as
		    // ticked or keep OK enabled for it.
		    if (_filtersListController.CheckedFilters.Contains(filter))
		    {
		        _filtersListController.CheckedFilters.Remove(filter);
		    }

            // The filter is removed from the configuration before the reload, so the rebuilt rows
            // read from FilterRepository come after the change.
            _configurationManager.Configuration.CustomFilters.Remove(filter);
		    _filtersListController.LoadFilters();

            // notify all other objects about the configuration changed.
            _messengerHub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
        }

		[Action ("EditFilterClick:")]
		private void EditFilterClick (NSObject sender) {
		    var viewAffected = false;
		    if (FilterRepository.IsFilterInUse(_filtersListController.SelectedFilter.Id))
		    {
		        // viewAffected records that upload rules use this filter, and it is passed on in
		        // the published message.
		        viewAffected = true;
		        var confirm = MessageBox.Show("This filter is in use by at least one upload rule. " +
		                                      "If you change its definition, all these upload rules will be affected.",
		            "Warning",
		            MessageBoxButton.OKCancel);
                if(confirm == MessageBoxResult.Cancel)
                    return;
            } 
             // The editor works on a copy holding the selected filter's name and definition, so
             // cancelling leaves the selected filter untouched. The two values are copied back
             // only on a Stop response.
             var editor = Root.Container.Resolve<FileFilterEditorWindowController>(new NamedParameterOverloads { { "filter", new FilenameFilter { Name = _filtersListController.SelectedFilter.Name,DefinitionText = _filtersListController.SelectedFilter.DefinitionText }  }});
            var result = Window.RunModal (editor.Window);

		    if (result != (int) NSModalResponse.Stop) return;
		    _filtersListController.SelectedFilter.Name = editor.Filter.Name;
		    _filtersListController.SelectedFilter.DefinitionText = editor.Filter.DefinitionText;

		    // The reload redraws the edited name and definition. The message that follows is
		    // published asynchronously, while Add and Delete publish directly.
		    _filtersListController.LoadFilters();

		    // notify all other objects about the configuration changed.
		    _messengerHub.PublishAsync (new ConfigurationChangedMessage(viewAffected).ToMessage (this));
        }

		[Action ("OkClick:")]
		private void OkClick (NSObject sender) {
            // StopModal gives the caller the Stop response that confirms the ticked filters;
            // CancelClick aborts instead.
            NSApplication.SharedApplication.StopModal ();
            Close ();
		}
		#endregion
		
		void ReleaseDesignerOutlets ()
		{
		    // Each outlet is disposed and its reference cleared, so a second call skips it.
		    if (DeleteFilterButton != null) {
				DeleteFilterButton.Dispose ();
				DeleteFilterButton = null;
			}

			if (EditFilterButton != null) {
				EditFilterButton.Dispose ();
				EditFilterButton = null;
			}

            if (OkButton != null) {
                OkButton.Dispose ();
                OkButton = null;
            }

            if (FiltersList != null) {
		    	FiltersList.Dispose ();
		    	FiltersList = null;
		    }
        }
    }
}
