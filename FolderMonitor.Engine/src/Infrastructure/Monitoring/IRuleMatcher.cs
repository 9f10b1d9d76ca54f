/*
 * Empty interface implemented by RuleMatcher; it declares no members.
 */
namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public interface IRuleMatcher
    {
    }
}
