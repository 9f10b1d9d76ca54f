using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace FolderMonitor.Engine.Models
{
    /// <summary>
    /// Matches file names against wildcard patterns separated by commas or semicolons, such as
    /// "*.pdf, *.doc". Names compare without regard to case, as on Windows; "*" and "*.*" match
    /// every file.
    /// </summary>
    [DataContract]
    public class FilenameFilter : Filter
    {
        /// <summary>
        /// A new custom filter, with a new id and no name or patterns yet.
        /// </summary>
        public FilenameFilter()
        {
            Id = Guid.NewGuid();
        }

        public FilenameFilter(string id, string name, string patterns, bool isBuiltIn)
        {
            Id = new Guid(id);
            Name = name;
            DefinitionText = patterns;
            IsBuiltIn = isBuiltIn;
        }

        public override bool Matches(string fileName)
        {
            var name = Path.GetFileName(fileName);
            return (DefinitionText ?? "")
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pattern => pattern.Trim())
                .Where(pattern => pattern.Length > 0)
                .Any(pattern => pattern == "*.*" || Regex.IsMatch(name, "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
        }
    }
}
