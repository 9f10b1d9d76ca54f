/*
 * Defines a serializable upload rule: a local folder, a destination folder, paging settings and a
 * list of filter ids. Matches decides whether a file path falls under the rule. Clone and
 * WorkingCopy copy a rule, and equality and hashing depend only on UniqueId.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using FolderMonitor.Engine.Infrastructure.Cfg;

namespace FolderMonitor.Engine.Models {
    [DataContract]
    public class UploadRule {
        /// <summary>
        /// Each new rule gets a fresh id, is enabled, and starts with a single fixed filter id.
        /// </summary>
        public UploadRule() {
            Status = RuleStatus.Monitoring;
            UniqueId = Guid.NewGuid();
            SubfolderHandling = SubfolderHandling.Exclude;
            FileFilters = new List<Guid> { new Guid("39b33ad0-2f2a-4bec-9f25-a59920baf5ec") };
            IsEnabled = true;
            UseDailyPages = true;
            PageMaxEntries = 20;
        }

        [DataMember]
        public Guid UniqueId { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LocalFolder { get; set; }

        [DataMember]
        public LAFolderInfo DestinationLAFolder { get; set; }

        [DataMember]
        public bool UseDailyPages { get; set; }

        [DataMember]
        public int PageMaxEntries { get; set; }

        [DataMember]
        public List<Guid> FileFilters { get; set; }

        [DataMember]
        public SubfolderHandling SubfolderHandling { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// FilesCount, Progress and Status carry no DataMember, so they are not persisted and are
        /// not copied by Clone.
        /// </summary>
        public int FilesCount { get; set; }

        public int Progress { get; set; }

        public RuleStatus Status { get; set; }

        /// <summary>
        /// A file must pass four checks in order: the rule is enabled, the path contains the rule
        /// folder, the subfolder setting allows it, and at least one filter matches.
        /// </summary>
        public bool Matches(string fileName) {
            if (!IsEnabled) {
                return false;
            }
            // The trailing separator stops "C:\Data" from matching "C:\Data2\a.txt"; Contains
            // matches anywhere in the path, not just at the start.
            string currentRuleFolder = LocalFolder;
            if (!currentRuleFolder.EndsWith(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture))) {
                currentRuleFolder += Path.DirectorySeparatorChar;
            }
            if (!fileName.Contains(currentRuleFolder)) {
                return false;
            }
            // With the separator appended, GetDirectoryName("C:\Data\") gives "C:\Data", which
            // equals the directory of "C:\Data\a.txt" but not of "C:\Data\sub\a.txt".
            if (SubfolderHandling == SubfolderHandling.Exclude && Path.GetDirectoryName(currentRuleFolder) != Path.GetDirectoryName(fileName)) {
                return false;
            }
            return FilterRepository.GetFiltersByIds(FileFilters).Any(f => f.Matches(fileName));
        }

        /// <summary>
        /// A clone is a separate rule with a new id and a marked description; the destination and
        /// filter list are copied, so edits to one rule leave the other unchanged.
        /// </summary>
        public UploadRule Clone() {
            return new UploadRule {
                Description = Description + " (copy)",
                UniqueId = Guid.NewGuid(),
                LocalFolder = LocalFolder,
                DestinationLAFolder = DestinationLAFolder == null ? null : new LAFolderInfo {
                    FolderId = DestinationLAFolder.FolderId,
                    NotebookId = DestinationLAFolder.NotebookId,
                    Path = DestinationLAFolder.Path
                },
                UseDailyPages = UseDailyPages,
                PageMaxEntries = PageMaxEntries,
                FileFilters = new List<Guid>(FileFilters),
                SubfolderHandling = SubfolderHandling,
                IsEnabled = IsEnabled
            };
        }

        /// <summary>
        /// The copy keeps the same id and description, so it compares equal to this rule.
        /// </summary>
        public UploadRule WorkingCopy() {
            UploadRule copy = Clone();
            copy.Description = Description;
            copy.UniqueId = UniqueId;
            return copy;
        }

        protected bool Equals(UploadRule other) {
            return UniqueId.Equals(other.UniqueId);
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((UploadRule)obj);
        }

        public override int GetHashCode() {
            return UniqueId.GetHashCode();
        }
    }
}
