/*
 * Checks that the upload rule editor's view writes control changes straight into the rule it
 * edits, and that the view model's Validate reports on the rule's current state. Both are resolved
 * from the shared engine container, as MainWindow builds them.
 */
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The upload rule editor as MainWindow builds it: the view model with the rule, the view with the model.</summary>
    [Collection(EngineCollection.Name)]
    public class UploadRuleEditorTests
    {
        [Fact]
        public void The_editor_writes_the_rule_and_Validate_accepts_a_complete_rule_and_refuses_an_empty_name()
        {
            // Every check below reads this same rule object, so no save step stands between the
            // view and the assertions.
            var rule = Engine.Rule(Engine.NewFolder());
            // The model is resolved with the rule and the view with that model, so view, model and
            // assertions all share one rule instance.
            var model = Engine.Resolve<UploadRuleEditor.ViewModel>(new NamedParameterOverloads { { "rule", rule } });
            using (var view = Engine.Resolve<UploadRuleEditor.View>(new NamedParameterOverloads { { "model", model } }))
            {
                view.Show();
                // A fresh rule yields no messages; this is the baseline the later refusal differs
                // from.
                Assert.Empty(model.Validate());

                ((RadioButton)view.Controls.Find("MapSubfolders", true)[0]).Checked = true;
                ((TextBox)view.Controls.Find("Description", true)[0]).Text = "";
                Assert.Equal((SubfolderHandling.Map, ""), (rule.SubfolderHandling, rule.Description));
                // Clearing the Description box alone produces the empty-name message, so this box
                // is what Validate checks as the name.
                Assert.Equal(new[] { "- Name can't be empty." }, model.Validate());
            }
        }
    }
}
