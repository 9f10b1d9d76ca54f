/*
 * Entry point. It configures logging from the command-line arguments, then registers all
 * components in the container. Next it sets WinForms rendering options and routes unhandled
 * exceptions to one handler that logs them and closes the application. It then resolves App and
 * calls Start, which blocks until the main window closes or a second instance gives up.
 */
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Infrastructure;
using NLog;
using System;
using System.Threading;
using System.Windows.Forms;

namespace FolderMonitor
{
    internal static class Program
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static Login.View LoginDialog { get; set; }
        public static Settings.View SettingsDialog { get; set; }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] arguments)
        {
            // Set up registry for loggers
            LoggersConfiguration.Prepare(arguments);

            // Register the application and all associated assemblies in the DI-container
            ComponentsRegistry.Initialize(Root.Container);

            // Both rendering settings must be applied before any window is created, since
            // SetCompatibleTextRenderingDefault throws once one exists. App.Start, which creates
            // the main form, therefore comes after them.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With CatchException mode, exceptions on the UI thread raise ThreadException instead
            // of ending the process, so the user sees the error box.
            Application.ThreadException += (sender, args) => LogException(args.Exception);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // Covers exceptions on other threads. There the runtime still ends the process after
            // the handler, so logging is all it can do.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => LogException((Exception)args.ExceptionObject);

            Logger.Info("Application starting...");
            Root.Container.Resolve<App>().Start();
            // Also logged when Start returns early because another instance already holds the
            // mutex.
            Logger.Info("Application quitting.");
        }

        /// <summary>
        /// Any failure while logging or showing the box is swallowed, so the handler itself never
        /// throws. Application.Exit then closes the forms, which lets Application.Run in App.Start
        /// return.
        /// </summary>
        private static void LogException(Exception exception)
        {
            try
            {
                Logger.Fatal(exception, "Fatal error, closing the application.");
                MessageBox.Show("A fatal error occured while running Folder Monitor. The application will now close.", "Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            catch
            {
                // Nothing we can do...
            }
        }
    }
}
