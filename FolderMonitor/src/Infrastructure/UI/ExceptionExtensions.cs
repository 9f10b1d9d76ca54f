/*
 * Lets callers write exc.ReportException(), which forwards to ExceptionHelpers.ReportException.
 */
using FolderMonitor.Engine.Infrastructure.WebService;
using System;

namespace FolderMonitor.Infrastructure.UI
{
    internal static class ExceptionExtensions
    {
        public static void ReportException(this Exception e)
        {
            ExceptionHelpers.ReportException(e);
        }
    }
}
