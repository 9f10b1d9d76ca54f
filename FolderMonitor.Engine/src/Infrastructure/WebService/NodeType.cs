/*
 * Kinds of node the web service client lists and creates: folders and pages.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public enum NodeType
    {
        Folder,
        Page
    }
}
