using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Infrastructure.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FolderMonitor.UploadRuleEditor
{
	/// <summary>
	/// Edits the rule it is given in place; the caller passes a working copy and keeps it only
	/// when the editor closes with OK.
	/// </summary>
	public class ViewModel : PropertyChangedBase
	{
		private readonly IWebServiceClient _webServiceClient;
		private readonly IPlatformServices _platformServices;

		public ViewModel(UploadRule rule, IWebServiceClient webServiceClient, IPlatformServices platformServices)
		{
			Rule = rule;
			_webServiceClient = webServiceClient;
			_platformServices = platformServices;
		}

		public UploadRule Rule { get; private set; }

		public string Description
		{
			get { return Rule.Description; }
			set { Rule.Description = value; }
		}

		public string LocalFolder
		{
			get { return Rule.LocalFolder; }
			set { Rule.LocalFolder = value; NotifyOfPropertyChange(); }
		}

		// One property per radio button; only the button being checked writes the rule.
		public bool ExcludeSubfolders
		{
			get { return Rule.SubfolderHandling == SubfolderHandling.Exclude; }
			set { if (value) Rule.SubfolderHandling = SubfolderHandling.Exclude; }
		}

		public bool CombineSubfolders
		{
			get { return Rule.SubfolderHandling == SubfolderHandling.Combine; }
			set { if (value) Rule.SubfolderHandling = SubfolderHandling.Combine; }
		}

		public bool MapSubfolders
		{
			get { return Rule.SubfolderHandling == SubfolderHandling.Map; }
			set { if (value) Rule.SubfolderHandling = SubfolderHandling.Map; }
		}

		public bool DailyPages
		{
			get { return Rule.UseDailyPages; }
			set { if (value) Rule.UseDailyPages = true; }
		}

		public bool SinglePage
		{
			get { return !Rule.UseDailyPages; }
			set { if (value) Rule.UseDailyPages = false; }
		}

		public decimal PageMaxEntries
		{
			get { return Rule.PageMaxEntries; }
			set { Rule.PageMaxEntries = (int)value; }
		}

		/// <summary>
		/// Ids of filters that no longer exist are left out.
		/// </summary>
		public Filter[] Filters
		{
			get { return FilterRepository.GetFiltersByIds(Rule.FileFilters); }
		}

		public string Destination
		{
			get { return Rule.DestinationLAFolder == null ? "" : Rule.DestinationLAFolder.Path; }
		}

		/// <summary>
		/// FolderSupportsMonitoring tells the user why a folder is refused; a refused folder is
		/// not taken.
		/// </summary>
		public bool SetLocalFolder(string path)
		{
			if (!_platformServices.FolderSupportsMonitoring(path))
			{
				return false;
			}
			LocalFolder = path;
			return true;
		}

		/// <summary>
		/// The rule's filters are replaced only when the selector closes with OK.
		/// </summary>
		public bool SelectFilters()
		{
			var vm = Root.Container.Resolve<FileFilterSelector.ViewModel>(new NamedParameterOverloads { { "preselected", new List<Guid>(Rule.FileFilters) } });
			using (var view = Root.Container.Resolve<FileFilterSelector.View>(new NamedParameterOverloads { { "model", vm } }))
			{
				if (view.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
			}
			Rule.FileFilters.Clear();
			Rule.FileFilters.AddRange(vm.SelectedFilterIds);
			return true;
		}

		/// <summary>
		/// Choosing a destination needs the notebook service, so nothing happens unless it
		/// reconnects.
		/// </summary>
		public async Task<bool> SelectDestination()
		{
			if (!await _webServiceClient.Reconnect())
			{
				return false;
			}
			var vm = Root.Container.Resolve<FentaVikTarget.ViewModel>();
			using (var view = Root.Container.Resolve<FentaVikTarget.View>(new NamedParameterOverloads { { "model", vm } }))
			{
				if (view.ShowDialog() != DialogResult.OK)
				{
					return false;
				}
			}
			Rule.DestinationLAFolder = vm.LAFolderInfo;
			return true;
		}

		/// <summary>
		/// Returns one line per problem; an empty list means the rule can be kept.
		/// </summary>
		public List<string> Validate()
		{
			var errors = new List<string>();

			if (string.IsNullOrEmpty(Description))
				errors.Add("- Name can't be empty.");

			if (string.IsNullOrEmpty(LocalFolder))
				errors.Add("- Local Folder can't be empty.");

			if (Filters.Length == 0)
				errors.Add("- At least one file filter has to be selected.");

			if (string.IsNullOrEmpty(Destination))
				errors.Add("- FentaVik Destination Folder has to be selected.");

			return errors;
		}
	}
}
