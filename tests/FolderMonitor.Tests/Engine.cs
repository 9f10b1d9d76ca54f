using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Infrastructure.WebService;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

// The engine's container, paths and message hub are static: no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FolderMonitor.Tests
{
    /// <summary>
    /// Every test that touches the engine (Root.Container, PathsManager, the hub) or the service
    /// stand-in is in this collection: [Collection(EngineCollection.Name)] on the class, and a
    /// ServiceFixture constructor parameter when it needs the service.
    /// </summary>
    [CollectionDefinition(Name)]
    public class EngineCollection : ICollectionFixture<EngineFixture>, ICollectionFixture<ServiceFixture>
    {
        public const string Name = "Engine";
    }

    /// <summary>Sets the engine up before the collection's first test; removes its files after the last.</summary>
    public sealed class EngineFixture : IDisposable
    {
        public EngineFixture() => Engine.Start();

        public void Dispose()
        {
            try
            {
                Directory.Delete(Engine.Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// The engine joined as the program joins it, once per test run: settings under a fresh
    /// XDG_CONFIG_HOME (set before PathsManager reads it), logging as Program.Main prepares it, the
    /// container as ComponentsRegistry fills it (with TestPlatformServices in place of
    /// WindowsPlatformServices, which refuses every folder under Mono and dispatches to a UI thread),
    /// and the parts App takes, which subscribe to the hub.
    /// </summary>
    public static class Engine
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "foldermonitor-tests-" + Guid.NewGuid().ToString("N"));

        static Engine()
        {
            // No input method: with one, Mono's X11 driver now and then crashed in XFilterEvent here.
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            // A local: read through the type, the field would make the thread wait for this static
            // constructor, which waits for the thread.
            var uiWork = UiWork;
            new Thread(() =>
            {
                foreach (var work in uiWork.GetConsumingEnumerable())
                    work();
            }) { IsBackground = true }.Start();
            OnUiThread(() => new WindowsFormsSynchronizationContext().Dispose());
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "config")).FullName);
            LoggersConfiguration.Prepare(new[] { "debug" });
            var container = FolderMonitor.Engine.Infrastructure.Root.Container;
            FolderMonitor.Infrastructure.ComponentsRegistry.Initialize(container);
            container.Register<IPlatformServices, TestPlatformServices>().AsSingleton();
            container.Resolve<IMessageLogger>();
            container.Resolve<IMonitorEngine>();
            container.Resolve<IUploadQueue>();
            container.Resolve<IRuleMatcher>();
        }

        public static void Start() { }

        /// <summary>
        /// The tests' UI thread, as the program's Main thread: Mono's Windows Forms contexts all post
        /// to the thread that made the first one, which is this one, before any test runs. It runs
        /// one test's UI at a time and pumps nothing in between, so no two threads read the display
        /// at once.
        /// </summary>
        private static readonly BlockingCollection<Action> UiWork = new BlockingCollection<Action>();

        /// <summary>Runs the test's code on the UI thread and gives back its failure.</summary>
        public static void OnUiThread(Action test)
        {
            Exception error = null;
            var done = new ManualResetEventSlim();
            UiWork.Add(() =>
            {
                try
                {
                    test();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            if (!done.Wait(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("The test's UI did not end.");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Resolve<T>(NamedParameterOverloads parameters = null) => FolderMonitor.Engine.Infrastructure.Root.Container.Resolve<T>(parameters);
        public static ITinyMessengerHub Hub => Resolve<ITinyMessengerHub>();
        public static Configuration Config => Resolve<IConfigurationManager>().Configuration;
        public static IWebServiceClient Client => Resolve<IWebServiceClient>();
        public static IFolderSnapshotManager Snapshots => Resolve<IFolderSnapshotManager>();
        public static TestPlatformServices Platform => (TestPlatformServices)Resolve<IPlatformServices>();

        /// <summary>Signs the user in as the login dialog does, and waits for the engine's restart.</summary>
        public static void LogIn(string uid, string serviceUrl) =>
            Publish(new UserLoggedInMessage(new UserInfo { Uid = uid, FullName = "User " + uid, WebserviceUrl = serviceUrl }));

        public static void LogOut() => Publish(new UserLoggedOutMessage());

        private static void Publish<T>(T message)
        {
            var manager = Resolve<IConfigurationManager>();
            using (var changed = new Watch<ConfigurationChangedMessage>(null, sender => sender == manager))
            {
                Hub.Publish(message.ToMessage(typeof(Engine)));
                changed.Next();
            }
        }

        /// <summary>
        /// Makes the rule the only one and restarts the engine as the Synchronize button does. Outside
        /// the caller's context: xunit's would count the watcher's folder poller (a BackgroundWorker)
        /// as an operation of the test and wait for it after the test, before its Dispose stops it.
        /// </summary>
        public static void Synchronize(UploadRule rule)
        {
            Engine.Config.UploadRules = new List<UploadRule> { rule };
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                Engine.Hub.Publish(new SynchronizeMessage().ToMessage(typeof(Engine)));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Root, "files", Guid.NewGuid().ToString("N"))).FullName;

        public static string Write(string folder, string name, string text = "content")
        {
            var path = Path.Combine(Directory.CreateDirectory(folder).FullName, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A rule for the folder, uploading to Alice's "Instrument Data" notebook (or a folder of it).</summary>
        public static UploadRule Rule(string folder, string folderId = "20002") => new UploadRule
        {
            Description = "Tests", LocalFolder = folder,
            DestinationLAFolder = new LAFolderInfo { NotebookId = "20002", FolderId = folderId, Path = "Instrument Data" }
        };
    }

    /// <summary>Collects the hub's messages of content T that pass the filter, until disposed.</summary>
    public sealed class Watch<T> : IDisposable where T : class
    {
        private readonly BlockingCollection<T> _items = new BlockingCollection<T>();
        private readonly TinyMessageSubscriptionToken _token;

        public Watch(Func<T, bool> filter = null, Func<object, bool> sender = null)
        {
            _token = Engine.Hub.Subscribe<GenericTinyMessage<T>>(m =>
            {
                if ((filter == null || filter(m.Content)) && (sender == null || sender(m.Sender)))
                    _items.Add(m.Content);
            });
        }

        public T Next(int seconds = 30) =>
            _items.TryTake(out var item, TimeSpan.FromSeconds(seconds)) ? item : throw new TimeoutException("No " + typeof(T).Name + " in " + seconds + " s");

        public bool Any(int seconds) => _items.TryTake(out _, TimeSpan.FromSeconds(seconds));

        public void Dispose() => _token.Dispose();
    }
}
