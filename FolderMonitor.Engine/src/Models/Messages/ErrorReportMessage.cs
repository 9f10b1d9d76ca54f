using System.Collections.Generic;
using FolderMonitor.Engine.Infrastructure.WebService;

namespace FolderMonitor.Engine.Models.Messages
{
    /// <summary>
    /// The files an upload task could not send.
    /// </summary>
    public class ErrorReportMessage
    {
        public List<UploadErrorInfo> Errors { get; private set; }

        public ErrorReportMessage(List<UploadErrorInfo> errors)
        {
            Errors = errors;
        }
    }
}
