using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.Models.Messages;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>
    /// The main window's rule edits through its view model (without the window, which needs the
    /// stubs/win32 libraries). The editor and the confirmation are answered by a timer on the test
    /// thread: under Mono a MessageBox is a Form among Application.OpenForms.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MainWindowViewModelTests
    {
        [Fact]
        public void Rules_change_only_on_OK_or_after_confirmation_and_each_change_is_published()
        {
            Engine.LogOut();
            var model = Engine.Resolve<MainWindow.ViewModel>();
            var folder = Engine.NewFolder();
            string[] Names() => model.Rules.Select(r => r.Description).ToArray();
            using (var changed = new Watch<ConfigurationChangedMessage>(m => m.RequiresEngineRestart, sender => sender == model))
            {
                try
                {
                    Answer<UploadRuleEditor.View>(DialogResult.Cancel, "Added", folder);
                    model.AddRule();
                    Assert.Empty(Names());
                    Assert.False(changed.Any(1));

                    Answer<UploadRuleEditor.View>(DialogResult.OK, "Added", folder);
                    model.AddRule();
                    var rule = model.Rules.Single();
                    Assert.Equal(("Added", folder), (rule.Description, rule.LocalFolder));
                    changed.Next();

                    // The editor works on a copy, written back on OK only.
                    Answer<UploadRuleEditor.View>(DialogResult.Cancel, "Renamed");
                    model.EditRule(rule, false);
                    Assert.Equal("Added", rule.Description);
                    Assert.False(changed.Any(1));
                    Answer<UploadRuleEditor.View>(DialogResult.OK, "Renamed");
                    model.EditRule(rule, false);
                    Assert.Same(rule, model.Rules.Single());
                    Assert.Equal("Renamed", rule.Description);
                    changed.Next();

                    // Duplicate, as the window calls it.
                    Answer<UploadRuleEditor.View>(DialogResult.OK);
                    model.EditRule(rule.Clone(), true);
                    Assert.Equal(new[] { "Renamed", "Renamed (copy)" }, Names());
                    changed.Next();

                    Answer<Form>(DialogResult.No);
                    model.DeleteRule(rule);
                    Assert.Equal(2, model.Rules.Count);
                    Assert.False(changed.Any(1));
                    Answer<Form>(DialogResult.Yes);
                    model.DeleteRule(rule);
                    Assert.Equal(new[] { "Renamed (copy)" }, Names());
                    changed.Next();
                }
                finally
                {
                    Engine.Config.UploadRules = new List<UploadRule>();
                    Engine.Hub.Publish(new ConfigurationChangedMessage(true).ToMessage(this));
                }
            }
        }

        /// <summary>
        /// Closes the next modal dialog of type T with the result, after typing the name and folder
        /// into its Description and LocalFolder boxes when they are given.
        /// </summary>
        private static void Answer<T>(DialogResult result, string name = null, string folder = null) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Dispose();
                if (name != null)
                    dialog.Controls.Find("Description", true)[0].Text = name;
                if (folder != null)
                    dialog.Controls.Find("LocalFolder", true)[0].Text = folder;
                dialog.DialogResult = result;
            };
            timer.Start();
        }
    }
}
