namespace FolderMonitor.Engine.Infrastructure.Composition
{
    /// <summary>
    ///     Actions that should be taken if BuildUp is unable to satisfy a named property dependency.
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        ///     Attempt resolution of just the type. This is the default setting and the recommended option.
        /// </summary>
        AttemptUnnamedResolution,

        /// <summary>
        ///     Fail with an exception.
        /// </summary>
        Fail
    }
}
