using FolderMonitor.Engine.Models;
using FolderMonitor.Infrastructure.UI;
using System.Collections.Generic;

namespace FolderMonitor.FileFilterEditor
{
	/// <summary>
	/// Edits the filter it is given in place, so the caller passes a new filter or a copy and
	/// keeps it only when the dialog ends with OK.
	/// </summary>
	public class ViewModel : PropertyChangedBase
	{
		public ViewModel(FilenameFilter filter)
		{
			Filter = filter;
		}

		public FilenameFilter Filter { get; private set; }

		public string Name
		{
			get { return Filter.Name; }
			set { Filter.Name = value; NotifyOfPropertyChange(); }
		}

		public string Patterns
		{
			get { return Filter.DefinitionText; }
			set { Filter.DefinitionText = value; NotifyOfPropertyChange(); }
		}

		/// <summary>
		/// A name and some pattern text are required; the patterns themselves are not checked.
		/// Returns one line for each error, none when the filter can be kept.
		/// </summary>
		public List<string> Validate()
		{
			var errors = new List<string>();
			if (string.IsNullOrEmpty(Name))
				errors.Add("- Filter name can't be empty.");
			if (string.IsNullOrEmpty(Patterns))
				errors.Add("- Filename patterns can't be empty.");
			return errors;
		}
	}
}
