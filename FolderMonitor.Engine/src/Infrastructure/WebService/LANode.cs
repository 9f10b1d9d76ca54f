/*
 * Holds a node's identifier, name and node type as settable properties.
 */
using FolderMonitor.Engine.Infrastructure.WebService;

namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class LANode
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public NodeType Type { get; set; }
    }
}
