namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// The answer to ErrorMessageDialog's question; closing the dialog counts as No.
    /// </summary>
    public enum ErrorMessageDialogResult
    {
        Yes,
        No
    }
}
