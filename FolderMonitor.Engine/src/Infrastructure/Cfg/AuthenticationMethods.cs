namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    /// <summary>
    /// Configuration file values for authentication methods for login
    /// </summary>
    public enum AuthenticationMethods
    {
        /// <summary>
        /// Values stored in the configuration file, so renaming them changes what older files are
        /// read as.
        /// </summary>
        AuthenticationMethodDirect,
        AuthenticationMethodPasswordToken
    }
}
