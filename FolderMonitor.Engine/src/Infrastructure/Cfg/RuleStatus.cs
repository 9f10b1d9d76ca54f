/*
 * States a rule can report: monitoring, syncing, or its folder not accessible.
 */
namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    public enum RuleStatus
    {
        Monitoring,
        Syncing,
        FolderNotAccessible
    }
}
