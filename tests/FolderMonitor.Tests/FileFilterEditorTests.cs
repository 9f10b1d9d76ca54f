/*
 * Binds the filter editor's view to a model built around a fresh FilenameFilter. Typing into its
 * text boxes writes straight into the filter, and validation refuses the filter while its name is
 * empty.
 */
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The filter editor as the selector builds it: the view model with the filter, the view with the model.</summary>
    [Collection(EngineCollection.Name)]
    public class FileFilterEditorTests
    {
        [Fact]
        public void The_editor_writes_the_filter_and_refuses_an_empty_name()
        {
            var filter = new FilenameFilter();
            var model = Engine.Resolve<FileFilterEditor.ViewModel>(new NamedParameterOverloads { { "filter", filter } });
            using (var view = Engine.Resolve<FileFilterEditor.View>(new NamedParameterOverloads { { "model", model } }))
            {
                view.Show();
                ((TextBox)view.Controls.Find("Patterns", true)[0]).Text = "*.txt";
                Assert.Equal("*.txt", filter.DefinitionText);
                // Validate returns one message per problem, and patterns alone still leave the
                // name missing.
                Assert.Equal(new[] { "- Filter name can't be empty." }, model.Validate());

                ((TextBox)view.Controls.Find("FilterName", true)[0]).Text = "Text";
                Assert.Equal("Text", filter.Name);
                Assert.Empty(model.Validate());
            }
        }
    }
}
