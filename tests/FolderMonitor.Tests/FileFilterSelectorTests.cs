/*
 * Resolves the filter selector's view model with a list of preselected ids and checks its rules
 * against the static FilterRepository. The all-files filter excludes the others, added filters are
 * published and stored, and a filter still named by a rule cannot be deleted. The filter added by
 * the second test stays in the repository for the rest of the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The filter selector's view model as the rule editor resolves it, with the rule's filter ids.</summary>
    [Collection(EngineCollection.Name)]
    public class FileFilterSelectorTests
    {
        /// <summary>
        /// These are ids of filters the repository holds without any test adding them.
        /// </summary>
        private static readonly Guid AllFiles = new Guid("39b33ad0-2f2a-4bec-9f25-a59920baf5ec");
        private static readonly Guid Pdf = new Guid("f93e825f-669a-4a12-b6c8-0ee60f87e8fa");
        private static readonly Guid Images = new Guid("98e4a764-5ed0-46cc-8cdb-f388e9e70683");

        /// <summary>
        /// params lets each test list its preselected ids inline, and the selector receives them as
        /// a List.
        /// </summary>
        private static FileFilterSelector.ViewModel Selector(params Guid[] preselected) =>
            Engine.Resolve<FileFilterSelector.ViewModel>(new NamedParameterOverloads { { "preselected", preselected.ToList() } });

        [Fact]
        public void Checking_the_exclusive_filter_clears_the_others_and_checking_another_clears_it()
        {
            var model = Selector(Pdf, Images);
            // Checking AllFiles leaves it alone in the selection. Checking Pdf afterwards replaces
            // AllFiles rather than joining it.
            model.CheckFilter(FilterRepository.GetFilterById(AllFiles), true);
            Assert.Equal(new[] { AllFiles }, model.SelectedFilterIds);
            model.CheckFilter(FilterRepository.GetFilterById(Pdf), true);
            Assert.Equal(new[] { Pdf }, model.SelectedFilterIds);
        }

        [Fact]
        public void An_added_custom_filter_is_published_and_in_the_repository()
        {
            var filter = new FilenameFilter { Name = "Text", DefinitionText = "*.txt" };
            using (var changed = new Watch<ConfigurationChangedMessage>())
            {
                Selector(AllFiles).AddFilter(filter);
                // Adding a filter is a settings change that does not need the engine restarted.
                Assert.False(changed.Next().RequiresEngineRestart);
            }
            Assert.Same(filter, FilterRepository.GetFilterById(filter.Id));
        }

        [Fact]
        public void A_filter_in_use_is_not_deleted()
        {
            var filter = new FilenameFilter { Name = "Data", DefinitionText = "*.dat" };
            var model = Selector(filter.Id);
            model.AddFilter(filter);
            // One rule naming the filter's id is enough to block deletion: DeleteFilter returns
            // false and the filter stays.
            Engine.Config.UploadRules = new List<UploadRule> { new UploadRule { FileFilters = { filter.Id } } };
            Assert.False(model.DeleteFilter(filter));
            Assert.NotNull(FilterRepository.GetFilterById(filter.Id));

            Engine.Config.UploadRules = new List<UploadRule>();
            Assert.True(model.DeleteFilter(filter));
            Assert.Null(FilterRepository.GetFilterById(filter.Id));
            // A successful delete also drops the id from the selection it was preselected in.
            Assert.Empty(model.SelectedFilterIds);
        }
    }
}
