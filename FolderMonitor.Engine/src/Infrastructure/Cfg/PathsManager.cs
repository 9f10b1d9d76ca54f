/*
 * Computes the file-system locations the engine uses, all rooted under the roaming
 * application-data folder. Paths for settings and per-user data need UserSubfolder to be set first
 * and throw InvalidOperationException otherwise. The log path does not need it, so logging can be
 * configured before any user is known. IsReady tells callers whether the user-specific paths can
 * be used yet.
 */
using System;
using System.IO;
using NLog;

namespace FolderMonitor.Engine.Infrastructure.Cfg
{
    static class PathsManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        public static string DataDirectoryRoot { get; private set; } = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static string _userSubfolder;
        public static string UserSubfolder
        {
            get
            {
                return _userSubfolder;
            }
            set
            {
                _userSubfolder = value;
                // The message reads UserDirectoryRoot, which asserts the subfolder, so assigning
                // an empty string throws after the field has already been stored; assigning null
                // only logs that the subfolder was cleared.
                Logger.Debug((value != null ? "User subdirectory set to: " + UserDirectoryRoot : "User subdirectory cleared."));
            }

        }
        /// <summary>
        /// Runs after the field initializer, so the root becomes
        /// ApplicationData\FentaVik\FolderMonitor.
        /// </summary>
        static PathsManager()
        {
            DataDirectoryRoot = Path.Combine(DataDirectoryRoot, "FentaVik");
            DataDirectoryRoot = Path.Combine(DataDirectoryRoot, "FolderMonitor");
        }

        public static string SettingsFileName
        {
            get
            {
                AssertUserSubfolder();
                // With subfolder "abc" this gives the root, then abc, then Settings.xml.
                return Path.Combine(DataDirectoryRoot, UserSubfolder, "Settings.xml");
            }
        }

        public static string UserDirectoryRoot
        {
            get
            {
                AssertUserSubfolder();
                return Path.Combine(DataDirectoryRoot, UserSubfolder);
            }
        }

        public static string LogFileName
        {
            get
            {
                // The Logs folder sits under the shared root rather than the user folder, and it
                // is created on first read so the file target always has an existing directory.
                var logs = Path.Combine(DataDirectoryRoot, "Logs");
                if (!Directory.Exists(logs))
                {
                    Directory.CreateDirectory(logs);
                }

                return Path.Combine(logs, "FolderMonitor.log");
            }
        }

        public static string GetFolderCacheFileName(Models.UploadRule rule)
        {
            // Unlike the properties above, this does not assert; a null UserSubfolder makes
            // Path.Combine throw ArgumentNullException instead. Embedding the rule's UniqueId
            // gives one cache file per rule.
            return Path.Combine(DataDirectoryRoot, UserSubfolder, string.Format("Folder_{0}.xml", rule.UniqueId));
        }

        public static bool IsReady => !string.IsNullOrEmpty(UserSubfolder);

        /// <summary>
        /// Update UserSubDirectory based on new user ID
        /// If directory exists with old ID, rename to new ID
        /// </summary>
        /// <param name="userId">User ID to generate new directory</param>
        public static void UpdateUserSubDirectoryIfNecessary(string userId)
        {
            // Only the immediate children of the data root are scanned.
            var directories = Directory.GetDirectories(DataDirectoryRoot, "*", SearchOption.TopDirectoryOnly);
            foreach (var oldDirectory in directories)
            {
                // The old folder name is the MD5 of userId. A matching folder is moved to
                // UserDirectoryRoot, which requires UserSubfolder to already hold the new value;
                // Directory.Move throws if that target already exists.
                var oldSubfolder = Extensions.MD5(userId);
                if (oldDirectory == Path.Combine(DataDirectoryRoot, oldSubfolder))
                {
                    Directory.Move(oldDirectory, UserDirectoryRoot);
                }
            }
        }

        private static void AssertUserSubfolder()
        {
            if (string.IsNullOrEmpty(UserSubfolder))
            {
                throw new InvalidOperationException("User Subfolder has to be set");
            }
        }
    }
}
