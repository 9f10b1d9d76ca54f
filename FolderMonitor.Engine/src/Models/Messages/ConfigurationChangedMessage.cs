namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// The configuration changed; it is saved, and the watchers restart when it asks for it.
    /// </summary>
    public class ConfigurationChangedMessage
    {
        public bool RequiresEngineRestart { get; private set; }

        public ConfigurationChangedMessage(bool requiresEngineRestart)
        {
            RequiresEngineRestart = requiresEngineRestart;
        }
    }
}
