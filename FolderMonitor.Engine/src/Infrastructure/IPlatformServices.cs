using System;
using System.IO;

namespace FolderMonitor.Engine.Infrastructure
{
    /// <summary>
    /// The operating systems the platform services can report.
    /// </summary>
    public enum Platform
    {
        Windows,
        Mac
    }

    /// <summary>
    /// Indirection for device and platform specific functionality.
    /// </summary>
    public interface IPlatformServices
    {
        string SERVICE_ACCESS_KEY { get; }
        string SERVICE_ACCESS_PASSWORD { get; }

        /// <summary>User agent for HTTP requests.</summary>
        string USER_AGENT { get; }

        /// <summary>Gets whether the application is starting when the computer starts.</summary>
        bool GetAutoStartStatus();

        /// <summary>Sets auto start when computer starts.</summary>
        void EnableAutoStart();

        /// <summary>Removes auto start when computer starts.</summary>
        void DisableAutoStart();

        /// <summary>True if file does not have hidden or system attributes.</summary>
        bool IsFileNotHiddenOrSystem(FileInfo fi);

        /// <summary>Ensures an action is dispatched in the main application thread, useful when working with asynchronous methods.</summary>
        void DispatchOnMainThread(Action action);

        /// <summary>The operating system the application is running in.</summary>
        Platform Platform { get; }

        /// <summary>Last time the computer went to sleep mode.</summary>
        DateTime LastSlept { get; }

        /// <summary>Returns whether the file system of a given folder supports monitoring</summary>
        bool FolderSupportsMonitoring(string pathname);
    }
}
