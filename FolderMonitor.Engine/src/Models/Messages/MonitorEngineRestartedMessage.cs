/*
 * A signal with no data: its arrival alone carries the event.
 */
namespace FolderMonitor.Engine.Models.Messages
{
    public class MonitorEngineRestartedMessage
    {
    }
}
