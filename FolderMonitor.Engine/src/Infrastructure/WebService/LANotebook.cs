/*
 * Holds a notebook's name and identifier as settable strings.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class LANotebook
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
