/*
 * Windows side of the platform services: it runs actions on the UI thread, records when the
 * machine last suspended, manages a per-user Run registry value for auto-start, builds the
 * user-agent string and decides which files and folders can be monitored. The constructor must run
 * on the UI thread, since it captures the context used for dispatch and subscribes to power
 * events. FolderSupportsMonitoring shows a message box for each rejected location, so calling it
 * shows UI.
 */
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.WebService;
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace FolderMonitor.Infrastructure
{
    /// <summary>
    /// Windows implementation of IPlatformServices. Construct it on the UI thread, because the
    /// synchronization context captured here is the one DispatchOnMainThread uses.
    /// </summary>
    public class WindowsPlatformServices : IPlatformServices
    {
        /// <summary>
        /// Programs named under this per-user Run key start when the user signs in.
        /// </summary>
        private const string RUN_LOCATION = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string KEY_NAME = "FentaVikFolderMonitor.v2";

        private WindowsFormsSynchronizationContext _uiContext;

        public WindowsPlatformServices()
        {
            // The context belongs to the calling thread, so creating this object on a worker
            // thread would bind dispatching to that thread.
            _uiContext = new WindowsFormsSynchronizationContext();
            Microsoft.Win32.SystemEvents.PowerModeChanged += OnPowerChange;
        }

        public Platform Platform
        {
            get
            {
                return Platform.Windows;
            }
        }

        public DateTime LastSlept { get; private set; }

        /// <summary>
        /// Exceptions thrown by the action come back to the caller, and a call made on the UI
        /// thread itself runs inline.
        /// </summary>
        public void DispatchOnMainThread(Action action)
        {
            // Send is synchronous, so the caller blocks until the action finishes on the UI
            // thread.
            _uiContext.Send(_ => action(), null);
        }

        private void OnPowerChange(object s, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    break;
                case PowerModes.Suspend:
                    // Only suspend is recorded; LastSlept keeps its default value until the first
                    // suspend after construction.
                    LastSlept = DateTime.Now;
                    break;
            }
        }

        public bool GetAutoStartStatus()
        {
            using RegistryKey runLocation = Registry.CurrentUser.OpenSubKey(RUN_LOCATION);
            // A missing key or a missing value both count as disabled.
            if (runLocation == null)
            {
                return false;
            }
            string value = (string)runLocation.GetValue(KEY_NAME);
            if (value == null)
            {
                return false;
            }
            // Enabled only when the stored path equals the entry assembly's location exactly; any
            // other path reads as disabled.
            return value == Assembly.GetEntryAssembly().Location;
        }

        public void EnableAutoStart()
        {
            using RegistryKey runKey = Registry.CurrentUser.CreateSubKey(RUN_LOCATION);
            string exePath = Assembly.GetExecutingAssembly().Location;
            // CreateSubKey opens the Run key or creates it if absent, and the value is overwritten
            // on each call.
            runKey?.SetValue(KEY_NAME, exePath);
        }

        public void DisableAutoStart()
        {
            using RegistryKey runKey = Registry.CurrentUser.CreateSubKey(RUN_LOCATION);
            // Deleting only when the value exists avoids the exception DeleteValue throws for a
            // missing name.
            if (runKey != null && runKey.GetValue(KEY_NAME, null) != null)
            {
                runKey.DeleteValue(KEY_NAME);
            }
        }

        public string SERVICE_ACCESS_KEY
        {
            get
            {
                return "YOUR_SERVICE_ACCESS_KEY";
            }
        }

        public string SERVICE_ACCESS_PASSWORD
        {
            get
            {
                return "YOUR_SERVICE_ACCESS_PASSWORD";
            }
        }

        public string USER_AGENT
        {
            get
            {
                // If Version is null, the string ends with "v." and nothing after.
                return "FolderMonitor WIN v." + Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            }
        }

        /// <summary>
        /// Hidden, system and directory entries count as excluded, as do names starting with "." or
        /// "~" and full paths ending in ".tmp"; for example "~report.docx" and "draft.tmp" are
        /// excluded, but "draft.TMP" passes because EndsWith is case-sensitive.
        /// </summary>
        private bool IsFileHiddenOrSystem(FileInfo fi)
        {
            if ((fi.Attributes & FileAttributes.Hidden) != 0)
                return true;

            if ((fi.Attributes & FileAttributes.System) != 0)
                return true;

            if ((fi.Attributes & FileAttributes.Directory) != 0)
                return true;

            var name = fi.Name;
            if (name.StartsWith("."))
                return true;

            if (name[0] == '~' || fi.FullName.EndsWith(".tmp"))
                return true;

            return false;
        }

        public bool IsFileNotHiddenOrSystem(FileInfo fi)
        {
            return !IsFileHiddenOrSystem(fi);
        }


        public bool FolderSupportsMonitoring(string pathname)
        {
            try
            {
                var mountPoint = new FileInfo(pathname);
                // UNC paths are turned away before any drive lookup.
                if (mountPoint.IsUNCPath())
                {
                    MessageBox.Show(Resources.SupportedLocations, Resources.UnsupportedLocation, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                var driveInfo = new DriveInfo(mountPoint.FullName);
                // A mapped network drive passes the UNC check but is rejected here by its drive
                // type.
                if (driveInfo.DriveType == DriveType.Network)
                {
                    MessageBox.Show(Resources.SupportedLocations, Resources.UnsupportedLocation, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }

                // Only a drive format of exactly "NTFS" is accepted; any other format gets the
                // unsupported file system message.
                if (driveInfo.DriveFormat == "NTFS")
                    return true;

                MessageBox.Show(Resources.SupportedFileSystems, Resources.UnsupportedFileSystem, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            catch (Exception exc)
            {
                // Any exception is reported and the folder treated as unsupported, without a
                // message box.
                ExceptionHelpers.ReportException(exc);
                return false;
            }
        }
    }
}
