using System;
using System.Runtime.Serialization;

namespace FolderMonitor.Engine.Models
{
    /// <summary>
    /// A file filter that upload rules refer to by id. Two filters are equal when their ids are.
    /// </summary>
    [DataContract]
    [KnownType(typeof(FilenameFilter))]
    public abstract class Filter
    {
        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsBuiltIn { get; set; }

        /// <summary>
        /// An exclusive filter is the only one checked in a rule.
        /// </summary>
        [DataMember]
        public bool IsExclusive { get; set; }

        /// <summary>
        /// The text the user writes to define the filter.
        /// </summary>
        [DataMember]
        public string DefinitionText { get; set; }

        public abstract bool Matches(string fileName);

        public override bool Equals(object obj)
        {
            return obj is Filter other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
