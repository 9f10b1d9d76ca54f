using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Composition;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The destination chooser as the rule editor builds it, against the service stand-in as Alice.</summary>
    [Collection(EngineCollection.Name)]
    public class FentaVikTargetTests
    {
        public FentaVikTargetTests(ServiceFixture service) => Engine.LogIn("10001", service.Url);

        [Fact]
        public void The_chooser_loads_folders_as_they_are_expanded_and_gives_the_chosen_folder()
        {
            var context = SynchronizationContext.Current;
            try
            {
                var model = Engine.Resolve<FentaVikTarget.ViewModel>();
                using (var view = Engine.Resolve<FentaVikTarget.View>(new NamedParameterOverloads { { "model", model } }))
                {
                    // Mono's WindowsFormsSynchronizationContext posts to the thread that first used it,
                    // which need not be this one: the view's awaits continue here instead.
                    var loop = new Loop();
                    SynchronizationContext.SetSynchronizationContext(loop);
                    view.Show();
                    var tree = (TreeView)view.Controls.Find("Folders", true)[0];
                    var ok = view.Controls.Find("Ok", true)[0];
                    // Checked before the notebooks arrive: Mono's tree selects its first node when
                    // it gets the focus, and a notebook can be chosen.
                    Assert.False(ok.Enabled);

                    var notebook = loop.Child(tree.Nodes, "Alice's Lab Notebook");
                    notebook.Expand();
                    var experiments = loop.Child(notebook.Nodes, "Experiments");
                    experiments.Expand();
                    tree.SelectedNode = loop.Child(experiments.Nodes, "Spectra");

                    Assert.True(ok.Enabled);
                    Assert.Equal(("30005", "20001", @"Alice's Lab Notebook\Experiments\Spectra"),
                        (model.LAFolderInfo.FolderId, model.LAFolderInfo.NotebookId, model.LAFolderInfo.Path));
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        private sealed class Loop : SynchronizationContext
        {
            private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => _work.Add(() => d(state));

            /// <summary>Runs the posted work and the UI until the node of that name has been loaded.</summary>
            public TreeNode Child(TreeNodeCollection nodes, string name)
            {
                for (var until = DateTime.Now.AddSeconds(30); ; )
                {
                    if (_work.TryTake(out var work, 20))
                        work();
                    Application.DoEvents();
                    var node = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
                    if (node != null)
                        return node;
                    Assert.True(DateTime.Now < until, name + " was not loaded");
                }
            }
        }
    }
}
