using System;

namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// A message for the user; a question runs the callback when the user confirms it.
    /// </summary>
    public class ShowNotificationMessage
    {
        public string Caption { get; private set; }
        public string Text { get; private set; }
        public ErrorReportMessage ErrorReportMessage { get; private set; }
        public bool IsQuestion { get; private set; }
        public Action ConfirmationCallback { get; private set; }

        public ShowNotificationMessage(string caption, string text, ErrorReportMessage errorReportMessage = null, bool isQuestion = false, Action confirmationCallback = null)
        {
            Caption = caption;
            Text = text;
            ErrorReportMessage = errorReportMessage;
            IsQuestion = isQuestion;
            ConfirmationCallback = confirmationCallback;
        }
    }
}
