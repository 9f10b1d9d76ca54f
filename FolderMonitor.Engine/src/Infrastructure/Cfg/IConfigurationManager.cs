namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    /// <summary>
    /// The outside behaviors or functions that ConfigurationManager supports that may be used by other classes in this program
    /// </summary>
    public interface IConfigurationManager
    {
        /// <summary>
        /// The actual configuration
        /// </summary>
        Configuration Configuration { get; }
    }
}
