/*
 * Pairs a page identifier with a target file name, both set only through the constructor.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public class PageInfo
    {
        public string PageId { get; private set; }
        public string TargetFileName { get; private set; }

        public PageInfo(string pageId, string targetFileName)
        {
            PageId = pageId;
            TargetFileName = targetFileName;
        }
    }
}
