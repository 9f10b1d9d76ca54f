/*
 * Reasons a web request may be cancelled; None means not cancelled.
 */
namespace FolderMonitor.Engine.Infrastructure.WebService
{
    public enum CancelReason
    {
        None,
        Timeout,
        CancelOne,
        CancelAll
    }
}
