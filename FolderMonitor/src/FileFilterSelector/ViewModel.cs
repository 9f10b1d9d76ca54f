using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FolderMonitor.FileFilterSelector
{
	/// <summary>
	/// Every filter of the repository and the ids of the checked ones; adds, edits and deletes
	/// custom filters in the configuration and tells the others of each change.
	/// </summary>
	public class ViewModel
	{
		private readonly IConfigurationManager _configurationManager;
		private readonly ITinyMessengerHub _messengerHub;

		public ViewModel(List<Guid> preselected, IConfigurationManager configurationManager, ITinyMessengerHub messengerHub)
		{
			_configurationManager = configurationManager;
			_messengerHub = messengerHub;
			// A copy, so a cancelled selector leaves the caller's list as it was.
			SelectedFilterIds = new List<Guid>(preselected);
			LoadFilters();
		}

		public List<Filter> AllFilters { get; private set; }

		/// <summary>
		/// The checked filters' ids, which the caller reads after OK.
		/// </summary>
		public List<Guid> SelectedFilterIds { get; private set; }

		public bool CanAccept => SelectedFilterIds.Any();

		/// <summary>
		/// Exclusive filters cannot be combined: checking one clears all others, and checking a
		/// normal filter clears the exclusive ones.
		/// </summary>
		public void CheckFilter(Filter filter, bool isChecked)
		{
			SelectedFilterIds.Remove(filter.Id);
			if (!isChecked)
				return;
			if (filter.IsExclusive)
				SelectedFilterIds.Clear();
			else
				SelectedFilterIds.RemoveAll(id => AllFilters.Any(f => f.Id == id && f.IsExclusive));
			SelectedFilterIds.Add(filter.Id);
		}

		public bool IsInUse(Filter filter)
		{
			return FilterRepository.IsFilterInUse(filter.Id);
		}

		public void AddFilter(FilenameFilter filter)
		{
			_configurationManager.Configuration.CustomFilters.Add(filter);
			LoadFilters();
			_messengerHub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
		}

		/// <summary>
		/// Writes the edited copy back. The engine restarts only when rules use the filter and so
		/// are affected by the edit.
		/// </summary>
		public void UpdateFilter(Filter filter, FilenameFilter edited)
		{
			var inUse = IsInUse(filter);
			filter.Name = edited.Name;
			filter.DefinitionText = edited.DefinitionText;
			LoadFilters();
			_messengerHub.PublishAsync(new ConfigurationChangedMessage(inUse).ToMessage(this));
		}

		/// <summary>
		/// A filter that an upload rule uses is not removed, since the rule would point to a
		/// missing filter; returns false then.
		/// </summary>
		public bool DeleteFilter(Filter filter)
		{
			if (IsInUse(filter))
				return false;
			SelectedFilterIds.Remove(filter.Id);
			_configurationManager.Configuration.CustomFilters.Remove(filter);
			LoadFilters();
			_messengerHub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
			return true;
		}

		private void LoadFilters()
		{
			AllFilters = FilterRepository.GetAllFilters();
		}
	}
}
