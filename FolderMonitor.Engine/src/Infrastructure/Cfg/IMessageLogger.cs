namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    /// <summary>
    /// Has no members. The logger does all its work from its message subscriptions.
    /// </summary>
    public interface IMessageLogger
    {
    }
}
