/*
 * Checks how the resolved new-files dialog splits its list between FilesToUpload and
 * FilesToIgnore. The view is resolved with the list passed as the named parameter "files", and one
 * list item is checked. The two radio buttons then decide whether the checked items are the ones
 * ignored or the only ones uploaded. Both properties keep the list's order.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Infrastructure.Monitoring;
using FolderMonitor.Engine.Models;
using FolderMonitor.Engine.UI;
using Xunit;

namespace FolderMonitor.Tests
{
    /// <summary>The new files dialog as RuleMatcher resolves it, with the files found.</summary>
    [Collection(EngineCollection.Name)]
    public class NewFilesFoundNotificationTests
    {
        [Fact]
        public void The_files_are_split_by_the_check_marks_and_the_choice()
        {
            var rule = new UploadRule { Description = "Rule" };
            var files = new List<UploadFileInfo> { new UploadFileInfo("/a.txt", null, rule), new UploadFileInfo("/b.txt", "7", rule), new UploadFileInfo("/c.txt", null, rule) };
            var view = Engine.Resolve<INewFilesFoundNotificationView>(new NamedParameterOverloads { { "files", files } });
            // The view is cast to Form so its controls can be found by name, searching nested
            // containers too.
            using (var form = (Form)view)
            {
                ((ListView)form.Controls.Find("FilesList", true)[0]).Items[1].Checked = true;

                // "Upload all files except the checked ones" is chosen at first.
                Assert.Equal(new[] { files[0], files[2] }, view.FilesToUpload);
                Assert.Equal(new[] { files[1] }, view.FilesToIgnore);

                ((RadioButton)form.Controls.Find("UploadAllButChecked", true)[0]).Checked = false;
                ((RadioButton)form.Controls.Find("UploadOnlyChecked", true)[0]).Checked = true;
                // With only-checked chosen the roles swap: item 1 (/b.txt) is uploaded and the
                // other two are ignored, still in list order.
                Assert.Equal(new[] { files[1] }, view.FilesToUpload);
                Assert.Equal(new[] { files[0], files[2] }, view.FilesToIgnore);
            }
        }
    }
}
