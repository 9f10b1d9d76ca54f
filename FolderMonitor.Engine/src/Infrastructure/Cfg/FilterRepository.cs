/*
 * Builds the list of file filters that upload rules can use: a fixed set of bundled filename
 * filters plus the custom filters stored in configuration. It also answers lookups by id over that
 * combined list. Both dependencies are resolved from the container once, when the class is first
 * touched, so the container must be set up before any member here is called. Every lookup rebuilds
 * the list from scratch, so configuration changes show up on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FolderMonitor.Engine.Models;

namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    public static class FilterRepository
    {
        private static readonly IConfigurationManager ConfigurationManager = Root.Container.Resolve<IConfigurationManager>();
        private static readonly IPlatformServices PlatformServices = Root.Container.Resolve<IPlatformServices>();

        public static List<Filter> GetAllFilters()
        {
            // Hardcoded filters (bundled)
            List<Filter> hardcoded = new List<Filter>
            {
                new FilenameFilter("39b33ad0-2f2a-4bec-9f25-a59920baf5ec", "All Files", ((PlatformID)PlatformServices.Platform == PlatformID.Win32S) ? "*.*" : "*", true) { IsExclusive = true },
                new FilenameFilter("8986116a-4fc7-482e-88f7-da828933afe2", "GraphPad Prism Files", "*.pzfx, *.pzf, *.pzt, *.pzb, *.pzm, *.pzc", true),
                new FilenameFilter("eb703ede-be7b-43eb-a734-0744297131c4", "Flow Cytometry Files", "*.fcs", true),
                new FilenameFilter("8c0931f2-e925-4455-a0b1-e56aded87c2f", "FlowJo Files", "*.wsp", true),
                new FilenameFilter("3214b5bc-507e-489e-9fe8-905192c9e90f", "Wolfram Research Mathematica Files", "*.nb, *.nbp", true),
                new FilenameFilter("5130c011-ecc4-4515-852d-454025723846", "Microsoft Office Files", "*.doc, *.docx, *.xls, *.xlsx, *.ppt, *.pptx", true),
                new FilenameFilter("f93e825f-669a-4a12-b6c8-0ee60f87e8fa", "Adobe Acrobat Files", "*.pdf", true),
                new FilenameFilter("98e4a764-5ed0-46cc-8cdb-f388e9e70683", "Image Files", "*.gif, *.png, *.tif, *.tiff, *.jpg, *.jpeg, *.jpe, *.jfif, *.bmp, *.dib", true)
            };

            // Custom filters whose Id equals a bundled filter's Id are dropped, so a stored filter
            // can never replace a bundled one.
            var custom = ConfigurationManager.Configuration.CustomFilters
                .Where(f => hardcoded.All(bif => bif.Id != f.Id));

            // Bundled filters come first in the result, followed by the remaining custom filters.
            return hardcoded.Union(custom).ToList();
        }

        public static bool IsFilterInUse(Guid id)
        {
            // True when any upload rule lists the id among its FileFilters; rules with empty
            // filter lists contribute nothing.
            return ConfigurationManager.Configuration.UploadRules.SelectMany(r => r.FileFilters).Contains(id);
        }

        public static Filter GetFilterById(Guid id)
        {
            return GetAllFilters().FirstOrDefault(f => f.Id == id);
        }

        public static Filter[] GetFiltersByIds(IEnumerable<Guid> ids)
        {
            // The result follows the order of GetAllFilters, not the order of ids, and unknown ids
            // are simply absent.
            return GetAllFilters().Where(f => ids.Contains(f.Id)).ToArray();
        }
    }
}
