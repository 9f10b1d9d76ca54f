/*
 * Empty interface implemented by MonitorEngine; it declares no members.
 */
namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public interface IMonitorEngine
    {
    }
}
