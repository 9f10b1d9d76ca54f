using System;
using System.IO;
using FolderMonitor.Engine.Infrastructure;

namespace FolderMonitor.Tests
{
    /// <summary>
    /// The tests' IPlatformServices in place of the program's WindowsPlatformServices: the same
    /// access key, password and hidden-file rule; actions run inline on the calling thread, every
    /// folder can be monitored, and auto-start is a flag.
    /// </summary>
    public class TestPlatformServices : IPlatformServices
    {
        public string SERVICE_ACCESS_KEY { get; set; } = "YOUR_SERVICE_ACCESS_KEY";
        public string SERVICE_ACCESS_PASSWORD { get; set; } = "YOUR_SERVICE_ACCESS_PASSWORD";
        public string USER_AGENT => "FolderMonitor tests";
        public bool AutoStart { get; set; }
        public bool GetAutoStartStatus() => AutoStart;
        public void EnableAutoStart() => AutoStart = true;
        public void DisableAutoStart() => AutoStart = false;
        public Platform Platform => Platform.Windows;
        public DateTime LastSlept => DateTime.MinValue;
        public void DispatchOnMainThread(Action action) => action();
        public bool FolderSupportsMonitoring(string pathname) => true;

        /// <summary>Hidden, system, directory, ".name", "~name" and "*.tmp" are left out.</summary>
        public bool IsFileNotHiddenOrSystem(FileInfo fi) =>
            (fi.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory)) == 0
            && !fi.Name.StartsWith(".") && fi.Name[0] != '~' && !fi.FullName.EndsWith(".tmp");
    }
}
