/*
 * Checks in isolation which paths a rule takes and how filters are listed and matched.
 * UploadRule.Matches combines the rule's folder, subfolder handling, filter ids and enabled flag.
 * FilterRepository merges the bundled filters with the configured custom ones and tells which are
 * used. FilenameFilter matches comma-separated wildcard patterns against a file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Models;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so the shared config changed below is
    /// not read by another test meanwhile.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class RuleAndFilterTests
    {
        private const string Pdf = "f93e825f-669a-4a12-b6c8-0ee60f87e8fa";

        [Fact]
        public void UploadRule_matches_files_of_its_folder_that_pass_a_filter_while_enabled()
        {
            var dir = Path.Combine(Engine.Root, "Docs");
            var rule = new UploadRule { LocalFolder = dir };
            Assert.True(rule.Matches(Path.Combine(dir, "a.txt")));
            // A sibling folder whose path merely starts with the rule's folder is not inside it.
            Assert.False(rule.Matches(Path.Combine(dir + "2", "a.txt")));
            // Files in subfolders stay outside the rule until SubfolderHandling is Combine.
            Assert.False(rule.Matches(Path.Combine(dir, "sub", "a.txt")));
            rule.SubfolderHandling = SubfolderHandling.Combine;
            Assert.True(rule.Matches(Path.Combine(dir, "sub", "a.txt")));

            // With a filter id set, only names that filter matches pass.
            rule.FileFilters = new List<Guid> { new Guid(Pdf) };
            Assert.True(rule.Matches(Path.Combine(dir, "b.pdf")));
            Assert.False(rule.Matches(Path.Combine(dir, "a.txt")));
            rule.FileFilters.Clear();
            // Once the list is emptied, even the file that passed before no longer matches.
            Assert.False(rule.Matches(Path.Combine(dir, "b.pdf")));
            rule.FileFilters.Add(new Guid(Pdf));
            // A disabled rule matches nothing, even a file its filter passes.
            rule.IsEnabled = false;
            Assert.False(rule.Matches(Path.Combine(dir, "b.pdf")));
        }

        [Fact]
        public void FilterRepository_puts_bundled_filters_first_drops_a_custom_one_with_a_bundled_id_and_tells_which_are_in_use()
        {
            var custom = new FilenameFilter { Name = "Data", DefinitionText = "*.dat" };
            // The first custom filter reuses the Pdf id with other patterns; the repository drops
            // it, so that id still resolves to the bundled "*.pdf" filter.
            Engine.Config.CustomFilters = new List<Filter> { new FilenameFilter(Pdf, "Not PDF", "*.xyz", false), custom };
            // The rule refers to the second custom filter, which makes that filter in use.
            Engine.Config.UploadRules = new List<UploadRule> { new UploadRule { FileFilters = { custom.Id } } };
            try
            {
                var all = FilterRepository.GetAllFilters();
                // Eight bundled filters come first, then the one custom filter that survives.
                Assert.Equal(9, all.Count);
                Assert.True(all.Take(8).All(f => f.IsBuiltIn));
                Assert.True(all[0].IsExclusive);
                Assert.Same(custom, all[8]);
                Assert.Equal("*.pdf", FilterRepository.GetFilterById(new Guid(Pdf)).DefinitionText);
                Assert.True(FilterRepository.IsFilterInUse(custom.Id));
                // The first bundled filter is exclusive and counts as in use though no rule names
                // it; the Pdf filter, named by no rule, does not.
                Assert.True(FilterRepository.IsFilterInUse(all[0].Id));
                Assert.False(FilterRepository.IsFilterInUse(new Guid(Pdf)));
            }
            finally
            {
                // Resets the shared config so later tests see no custom filters or rules.
                Engine.Config.CustomFilters = new List<Filter>();
                Engine.Config.UploadRules = new List<UploadRule>();
            }
        }

        [Fact]
        public void FilenameFilter_matches_its_patterns_without_regard_to_case_and_star_matches_all()
        {
            // Patterns are comma-separated, the space after the comma is not part of a pattern,
            // and ? stands for one character.
            var office = new FilenameFilter(Pdf, "Office", "*.doc, report-?.xls", false);
            Assert.True(office.Matches(Path.Combine(Engine.Root, "A.DOC")));
            Assert.True(office.Matches("report-1.xls"));
            // A pattern must match the whole name, so a.docx does not pass *.doc.
            Assert.False(office.Matches("a.docx"));
            // Only the file's own name is matched, never a folder in its path.
            Assert.False(office.Matches(Path.Combine(Engine.Root, "x.doc", "a.txt")));
            Assert.True(new FilenameFilter { DefinitionText = "*" }.Matches("README"));
            // *.* also matches a name that has no dot.
            Assert.True(new FilenameFilter { DefinitionText = "*.*" }.Matches("README"));
            // A filter with no definition matches nothing.
            Assert.False(new FilenameFilter().Matches("a.txt"));
        }
    }
}
