/*
 * Runs the desktop start-up sequence. It first claims a machine-wide named mutex so that only one
 * copy gets past the first step. It then builds the main window and either checks stored
 * auto-login data through the web service client or opens the login dialog. Finally it runs the
 * WinForms message loop on the main window until it closes, and gives the mutex back afterwards.
 * Collaborators come in through the constructor, but the web client, dialogs and configuration are
 * fetched from Root.Container as they are needed. A verified login is announced by publishing
 * UserLoggedInMessage on the messenger hub.
 */
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.UI;
using NLog;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace FolderMonitor.Infrastructure
{
    class App
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly IMessageLogger _messageLogger;
        private readonly IMonitorEngine _monitorEngine;
        private readonly IUploadQueue _uploadQueue;
        private readonly IRuleMatcher _ruleMatcher;
        private readonly ITinyMessengerHub _messengerHub;
        private readonly AutoStartManager _autoStartManager;

        /// <summary>
        /// An expression-bodied property: each read asks the container again, and the registration
        /// as a singleton means the same instance comes back every time.
        /// </summary>
        private IPlatformServices _platformServices => Root.Container.Resolve<IPlatformServices>();

        public App(IMessageLogger messageLogger, IMonitorEngine monitorEngine, IUploadQueue uploadQueue, IRuleMatcher ruleMatcher, ITinyMessengerHub messengerHub, AutoStartManager autoStartManager)
        {
            _monitorEngine = monitorEngine;
            _uploadQueue = uploadQueue;
            _ruleMatcher = ruleMatcher;
            _messengerHub = messengerHub;
            _messageLogger = messageLogger;
            _autoStartManager = autoStartManager;
        }

        /// <summary>
        /// A null result from the web service means the stored user could not be confirmed. In that
        /// case the error is shown first and the login dialog then opens, prefilled with the same
        /// URL and method so the user only has to re-enter credentials.
        /// </summary>
        protected async Task CheckUserId(string serviceUrl, AuthenticationMethods authenticationMethod, string userId)
        {
            // Check the userId
            var result = await Root.Container.Resolve<IWebServiceClient>().CheckUserId(serviceUrl, authenticationMethod, userId);
            if (result != null)
            {
                Logger.Info("Starting with auto-logged-in user. User name: {0}, Webservice URL: {1}", result.FullName, result.WebserviceUrl);
                // Publishing on the hub is how the rest of the application learns who is logged
                // in. App keeps no user state of its own.
                _messengerHub.Publish(new UserLoggedInMessage(result).ToMessage(this));
            }
            else
            {
                var loginDialog = Root.Container.Resolve<ILoginDialog>();
                loginDialog.ShowErrorMessage();
                loginDialog.ShowDialog(serviceUrl, authenticationMethod);
            }
        }

        public void Start()
        {
            // The Global\ prefix puts the mutex in the machine-wide namespace, so a second copy
            // started in another user session is also stopped. The using block disposes the handle
            // when Start returns.
            using (var mutex = new System.Threading.Mutex(false, @"Global\{20264975-0602-4B6C-93D1-EC0C3A3D144D}"))
            {
                bool hasHandle = false;
                try
                {
                    try
                    {
                        // A timeout of 0 tests the mutex without blocking. False means another
                        // process already owns it.
                        hasHandle = mutex.WaitOne(0, false);
                        if (!hasHandle)
                        {
                            // Someone else has the mutex, we've failed
                            Logger.Warn("Application already running, quitting.");
                            MessageBox.Show("Application already running", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // This return still passes through the finally block, where hasHandle
                            // is false, so nothing is released.
                            return;
                        }
                    }
                    catch (System.Threading.AbandonedMutexException)
                    {
                        // Nothing to do...we have the mutex
                    }

                    // The main form is resolved before any login step. Its registration is
                    // multi-instance, so this is a new window that the message loop below will
                    // run.
                    var mainForm = Root.Container.Resolve<MainWindow.View>();

                    // Let's see if we are suppose to auto-login
                    UserInfo autoStartData = null;
                    // Stored auto-login data is read only when auto-start is switched on. A null
                    // result from GetAutostartData falls through to the normal dialog below.
                    if (_autoStartManager.GetAutoStartStatus())
                    {
                        Logger.Info("Trying to retrieve auto-start and auto-login information...");
                        autoStartData = _autoStartManager.GetAutostartData();
                    }

                    if (autoStartData != null)
                    {
                        // The returned task is not awaited, so Start goes on to Application.Run
                        // once CheckUserId hands back control. The login message or dialog can
                        // therefore appear after the main window's loop has started.
                        CheckUserId(autoStartData.WebserviceUrl, autoStartData.AuthenticationMethod, autoStartData.Uid);
                    }
                    else
                    {
                        Logger.Info("No auto-login information found. Starting with normal Login dialog.");
                        var loginDialog = Root.Container.Resolve<ILoginDialog>();
                        var configManager = Root.Container.Resolve<IConfigurationManager>();
                        // Without auto-login data, the dialog is prefilled from the saved
                        // configuration's web service URL and authentication method.
                        loginDialog.ShowDialog(configManager.Configuration.WebserviceUrl, configManager.Configuration.AuthenticationMethod);
                    }

                    // Blocks until the main form closes, so the single-instance mutex stays held
                    // for the whole session.
                    Application.Run(mainForm);
                }
                finally
                {
                    // Releasing only when the wait succeeded matters because ReleaseMutex throws
                    // if the calling thread does not own the mutex.
                    if (hasHandle)
                        mutex.ReleaseMutex();
                }
            }
        }
    }
}
