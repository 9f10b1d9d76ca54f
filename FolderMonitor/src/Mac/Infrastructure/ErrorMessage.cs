namespace FolderMonitor.Mac.Infrastructure
{
    /// <summary>
    /// Values 3 and 4 match MessageBoxResult.Yes and MessageBoxResult.No, so the two can be cast
    /// between.
    /// </summary>
    public enum ErrorMessageResult
    {
        Yes = 3,
        No = 4
    };

    /// <summary>
    /// Specify which message box button to display. These are listed in the
    /// order they will appear in the dialog.
    /// </summary>
    public enum MessageBoxButton
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        QuitCancel
    }

    public enum MessageBoxIcon
    {
        None,
        Exclamation
    }

    /// <summary>
    /// Specify the user's response to the message box.
    /// </summary>
    public enum MessageBoxResult
    {
        /// <summary>
        /// None is 0, the default when no button was chosen; keep Yes at 3 and No at 4.
        /// </summary>
        None,
        OK,
        Cancel,
        Yes,
        No,
        Quit
    }
}
