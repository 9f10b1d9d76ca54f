using FolderMonitor.Engine.Infrastructure.Composition;

namespace FolderMonitor.Engine.Infrastructure
{
    /// <summary>
    /// Holds the one container of the application.
    /// </summary>
    public static class Root
    {
        public static TinyIoCContainer Container { get; } = new TinyIoCContainer();
    }
}
