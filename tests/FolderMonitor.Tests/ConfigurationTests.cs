/*
 * Tests the configuration manager and the autostart manager through the shared engine. The first
 * test signs a user in and out with Engine.LogIn and LogOut, and checks four things: the per-user
 * settings file is written, restored on the next login, reset on logout and replaced when
 * unreadable. The second test drives AutoStartManager directly against the startup file. Both
 * tests change static engine state and put it back before they end.
 */
using System;
using System.IO;
using System.Linq;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    [Collection(EngineCollection.Name)]
    public class ConfigurationTests
    {
        /// <summary>
        /// AutoStartManager writes its lines to this file, and the second test also reads and
        /// overwrites it directly.
        /// </summary>
        private static string StartupFile => Path.Combine(PathsManager.DataDirectoryRoot, "startup.config");

        [Fact]
        public void ConfigurationManager_loads_and_saves_the_users_settings_replaces_a_broken_file_and_clears_on_logout()
        {
            // A GUID-based id gives a settings folder that no earlier test has used, so the first
            // login starts from defaults.
            var uid = "user-" + Guid.NewGuid();
            const string url = "http://service.test";
            var autoStart = Engine.Resolve<AutoStartManager>();
            // With the platform's autostart on, login also records the user for autostart, which
            // the GetAutostartData check confirms.
            Engine.Platform.AutoStart = true;
            try
            {
                Engine.LogIn(uid, url);
                var settings = PathsManager.SettingsFileName;
                // Settings sit in a folder named by the hash of the user id, so each user has a
                // separate file under the data root.
                Assert.Equal(Path.Combine(PathsManager.DataDirectoryRoot, uid.GetHashString(), "Settings.xml"), settings);
                Assert.True(File.Exists(settings));
                Assert.Equal((uid, url), (Engine.Config.UserId, Engine.Config.WebserviceUrl));
                Assert.Equal(uid, autoStart.GetAutostartData().Uid);

                Engine.Config.ShowHiddenNotebooks = true;
                Engine.Config.UploadRules.Add(new UploadRule { Description = "kept", LocalFolder = Path.Combine(Engine.Root, "missing") });
                // The edits are only in memory until this ConfigurationChangedMessage is
                // published. The second login finding them again shows that the publish saved
                // them, even though the rule's folder does not exist.
                Engine.Hub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
                Engine.LogOut();
                Assert.Equal("", Engine.Config.UserId);
                Assert.Empty(Engine.Config.UploadRules);
                Assert.False(Engine.Config.ShowHiddenNotebooks);
                Assert.Null(autoStart.GetAutostartData());

                Engine.LogIn(uid, url);
                Assert.Equal("kept", Engine.Config.UploadRules.Single().Description);
                Assert.True(Engine.Config.ShowHiddenNotebooks);

                Engine.LogOut();
                // Text that is not a serialized Configuration cannot be loaded. The next login
                // falls back to defaults and writes a readable file in its place, which the
                // serializer check confirms.
                File.WriteAllText(settings, "not a configuration");
                Engine.LogIn(uid, url);
                Assert.Empty(Engine.Config.UploadRules);
                using (var stream = File.OpenRead(settings))
                    Assert.IsType<Configuration>(ConfigurationManager.Serializer.ReadObject(stream));
            }
            finally
            {
                Engine.Platform.AutoStart = false;
                Engine.LogOut();
            }
        }

        [Fact]
        public void AutoStartManager_keeps_the_user_in_four_lines_and_reads_them_back_mapping_the_api_host()
        {
            var manager = Engine.Resolve<AutoStartManager>();
            // One line each is written: the uid, the full name, the service URL and the
            // authentication method's name.
            manager.SetAutostartData(new UserInfo { Uid = "u1", FullName = "A B", WebserviceUrl = "https://x.example", AuthenticationMethod = AuthenticationMethods.AuthenticationMethodPasswordToken });
            Assert.Equal(new[] { "u1", "A B", "https://x.example", "PasswordToken" }, File.ReadAllLines(StartupFile));
            Assert.Equal(AuthenticationMethods.AuthenticationMethodPasswordToken, manager.GetAutostartData().AuthenticationMethod);

            // A file without the method line is read as direct authentication. The service's api
            // host comes back as its mynotebook host, and trailing slashes are dropped.
            File.WriteAllLines(StartupFile, new[] { "u2", "C D", "https://api.notebook-service.example/" });
            var user = manager.GetAutostartData();
            Assert.Equal(("u2", "C D", "https://mynotebook.notebook-service.example", AuthenticationMethods.AuthenticationMethodDirect),
                (user.Uid, user.FullName, user.WebserviceUrl, user.AuthenticationMethod));
            File.WriteAllLines(StartupFile, new[] { "u3", "E", "https://other.example/" });
            Assert.Equal("https://other.example", manager.GetAutostartData().WebserviceUrl);
            // With fewer than three lines the file is not a user record, and null is returned
            // rather than a partial user.
            File.WriteAllLines(StartupFile, new[] { "u4", "F" });
            Assert.Null(manager.GetAutostartData());

            // SetAutoStartStatus(true) takes the uid from the current configuration and sets the
            // platform flag. False clears the flag and deletes the file.
            var signedIn = Engine.Config.UserId;
            Engine.Config.UserId = "u5";
            manager.SetAutoStartStatus(true);
            Assert.True(Engine.Platform.AutoStart);
            Assert.Equal("u5", manager.GetAutostartData().Uid);
            manager.SetAutoStartStatus(false);
            Assert.False(Engine.Platform.AutoStart);
            Assert.False(File.Exists(StartupFile));
            Engine.Config.UserId = signedIn;
        }
    }
}
