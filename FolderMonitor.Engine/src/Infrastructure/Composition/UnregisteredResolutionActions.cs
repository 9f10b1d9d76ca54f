namespace FolderMonitor.Engine.Infrastructure.Composition
{
    /// <summary>
    ///     Actions that should be taken if Resolve is called and the type requested has not been registered.
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        ///     Just attempt to construct it. This is the default, and is usually the desired behaviour as it removes the need
        ///     to register every type prior to using it.
        /// </summary>
        AttemptResolve,

        /// <summary>
        ///     Fail with an exception.
        /// </summary>
        Fail,

        /// <summary>
        ///     Just attempt to construct it, but only if the type is not an interface or abstract base type.
        /// </summary>
        GenericsOnly
    }
}
