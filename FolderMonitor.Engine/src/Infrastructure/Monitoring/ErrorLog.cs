/*
 * Writes the errors of an ErrorReportMessage to a timestamped text file in the temp folder when
 * constructed. That file is deleted by DeleteErrorLog, Dispose or finalization. ErrorLogPath
 * exposes the path so the report can be opened while the object is alive.
 */
using System;
using System.IO;
using FolderMonitor.Engine.Models.Messages;
using NLog;
using static FolderMonitor.Engine.Infrastructure.Extensions;

namespace FolderMonitor.Engine.Infrastructure.Monitoring
{
    public class ErrorLog : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private string _filename;

        public static ErrorLog CreateErrorLog(ErrorReportMessage msg)
        {
            // A null message yields no object rather than an empty file.
            if (msg == null) return null;

            return new ErrorLog(msg);
        }

        public void Dispose()
        {
            DeleteErrorLog();
        }

        public ErrorLog(ErrorReportMessage msg)
        {
            _filename = string.Empty;
            try
            {
                var folder = Path.Combine(Path.GetTempPath(), "FentaVik", "FolderMonitor", "UploadErrors");
                Directory.CreateDirectory(folder);

                // Because folder is already absolute, Path.Combine ignores the temp path before
                // it. Names use local time as yyyy-MM-dd [HH-mm-ss].txt, so two logs in the same
                // second share a name, and FileMode.Create overwrites the first.
                _filename = Path.Combine(Path.GetTempPath(), folder, DateTime.Now.ToString("yyyy-MM-dd [HH-mm-ss]") + ".txt");
                FileStream fs = File.Open(_filename, FileMode.Create, FileAccess.Write);
                var sw = new StreamWriter(fs);
                // Each error writes a Rule line and a File line; entries without an ErrorMessage
                // are labelled as skipped and get no Error line.
                foreach (var error in msg.Errors)
                {
                    sw.WriteLine("Rule: " + error.Rule.Description);
                    sw.WriteLine(((error.ErrorMessage!=null) ? "File: " : "Skipping File: ") + error.FileName);
                    if (error.ErrorMessage != null)
                    {
                        sw.WriteLine("Error: " + error.ErrorMessage);
                    }
                }
                sw.Flush();
                sw.Close();

            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so construction still succeeds even though
                // the file may be missing or partial.
                Logger.Error(e);
            }
        }

        ~ErrorLog()
        {
            DeleteErrorLog();
        }

        public string ErrorLogPath()
        {
            return _filename;
        }

        public void DeleteErrorLog()
        {
            if (_filename != null)
            {
                try
                {
                    File.Delete(_filename);
                    // Clearing the name after deletion turns repeat calls from Dispose and the
                    // finalizer into no-ops.
                    _filename = null;
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
            }
        }
    }
}
