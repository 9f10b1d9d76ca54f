/*
 * Fills the dependency container once at start-up, before anything is resolved. Shared engine
 * registrations come first. The views and view models are then registered as multi-instance, so
 * every Resolve builds a fresh window. App, the platform services and the web service client are
 * singletons. Two UI interfaces are mapped to concrete views so that code can resolve dialogs
 * through the interface.
 */
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.UI;

namespace FolderMonitor.Infrastructure
{
    static class ComponentsRegistry
    {
        public static void Initialize(TinyIoCContainer container)
        {
            // Shared engine services are registered before this project's UI types.
            CommonRegistry.RegisterBasics(container);

            container.Register<FileFilterEditor.View>()
                .AsMultiInstance();
            container.Register<FileFilterEditor.ViewModel>()
                .AsMultiInstance();

            container.Register<FileFilterSelector.View>()
                .AsMultiInstance();
            container.Register<FileFilterSelector.ViewModel>()
                .AsMultiInstance();

            container.Register<FentaVikTarget.View>()
                .AsMultiInstance();
            container.Register<FentaVikTarget.ViewModel>()
                .AsMultiInstance();

            container.Register<Login.View>()
                .AsMultiInstance();
            container.Register<Login.ViewModel>()
                .AsMultiInstance();
            // ILoginDialog is a separate multi-instance mapping to Login.View, so each resolve of
            // the interface in App returns a new, unshown dialog.
            container.Register<ILoginDialog, Login.View>()
                .AsMultiInstance();

            container.Register<MainWindow.View>()
                .AsMultiInstance();
            container.Register<MainWindow.ViewModel>()
                .AsMultiInstance();

            container.Register<NewFilesFoundNotification.View>()
                .AsMultiInstance();
            // Mapped through the interface so that code typed against
            // INewFilesFoundNotificationView gets a new notification window on each resolve.
            container.Register<INewFilesFoundNotificationView, NewFilesFoundNotification.View>()
                .AsMultiInstance();

            container.Register<Settings.View>()
                .AsMultiInstance();

            container.Register<UploadRuleEditor.View>()
                .AsMultiInstance();
            container.Register<UploadRuleEditor.ViewModel>()
                .AsMultiInstance();

            // A singleton, so Program.Main and any later resolve get the one App whose Start
            // guards the single-instance mutex.
            container.Register<App>()
                .AsSingleton();

            container.Register<IPlatformServices, WindowsPlatformServices>()
                .AsSingleton();

            // One client instance serves every CheckUserId call.
            container.Register<IWebServiceClient, WebServiceClient>().AsSingleton();
        }
    }
}
