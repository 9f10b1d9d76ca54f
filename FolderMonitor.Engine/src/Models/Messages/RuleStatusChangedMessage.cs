namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// A rule's status or upload counters changed.
    /// </summary>
    public class RuleStatusChangedMessage
    {
        public UploadRule Rule { get; private set; }

        public RuleStatusChangedMessage(UploadRule rule)
        {
            Rule = rule;
        }
    }
}
