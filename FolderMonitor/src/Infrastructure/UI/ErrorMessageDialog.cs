/*
 * Shows an error notification as a Yes/No task dialog built from the message's caption and text,
 * and turns the pressed button into ErrorMessageDialogResult. When an error log can be created
 * from the message's report, its path is kept and a "View all errors" command link is added;
 * clicking it opens that path through the shell, and any failure there is reported instead of
 * thrown.
 */
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.WebService;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using Extensions = FolderMonitor.Engine.Infrastructure.Extensions;
using Resource = FolderMonitor.Engine.Resource;
using ShowNotificationMessage = FolderMonitor.Engine.Models.Messages.ShowNotificationMessage;

namespace FolderMonitor.Infrastructure.UI
{
    /// <summary>
    /// Output message system for error messages.  This is used anytime we notify an error.
    ///
    /// Displays a TaskDialog box with both simple and complex details, plus a link to view all
    /// errors that have occurred since Folder Monitor last started.
    /// </summary>
    public class ErrorMessageDialog
    {
        public TaskDialog _taskDialog;
        public string _errorLogPath;

        public ErrorMessageDialogResult Show(ShowNotificationMessage msg)
        {
            // A fresh dialog is built on every call, replacing whatever the public field held
            // before.
            _taskDialog = new TaskDialog();
            _taskDialog.Icon = TaskDialogStandardIcon.Error;
            _taskDialog.Caption = Resource.ErrorDialogTitle;
            _taskDialog.InstructionText = msg.Caption;
            _taskDialog.Text = msg.Text;
            _taskDialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;

            using (ErrorLog errorLog = ErrorLog.CreateErrorLog(msg.ErrorReportMessage))
            {
                if (errorLog != null)
                {
                    _errorLogPath = errorLog.ErrorLogPath();
                    TaskDialogCommandLink commandLink = new TaskDialogCommandLink("buttonViewAllErrors", "View all errors");
                    _taskDialog.Controls.Add(commandLink);
                    commandLink.Click += new EventHandler(commandLink_ViewAllErrors_Click);
                }
                // Any result other than Yes, including closing the dialog, maps to No.
                return _taskDialog.Show() == TaskDialogResult.Yes ? ErrorMessageDialogResult.Yes : ErrorMessageDialogResult.No;
            }
        }

        private void commandLink_ViewAllErrors_Click(object sender, EventArgs e)
        {
            try
            {
                // UseShellExecute makes the shell open the log with its associated application
                // rather than trying to run the path as a program.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_errorLogPath) { UseShellExecute = true });
            }
            catch (Exception exc)
            {
                ExceptionHelpers.ReportException(exc);
            }
        }
    }
}
