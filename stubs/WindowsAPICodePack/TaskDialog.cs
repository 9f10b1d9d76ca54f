// Stand-in for the TaskDialog of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Dialogs),
// which NuGet does not serve: the members ErrorMessageDialog uses, shown as a plain modal Windows
// Forms dialog (caption, instruction, text, command links, standard buttons).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// Only None and Error exist in this stub; the Code Pack enum also has Warning, Information and
    /// Shield.
    /// </summary>
    public enum TaskDialogStandardIcon
    {
        None,
        Error
    }

    /// <summary>
    /// Retry and Close of the Code Pack enum are missing here, so only these four buttons can be
    /// shown.
    /// </summary>
    [Flags]
    public enum TaskDialogStandardButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8
    }

    public enum TaskDialogResult
    {
        None,
        Ok,
        Yes,
        No,
        Cancel
    }

    /// <summary>
    /// A link in the dialog; clicking it raises Click and leaves the dialog open.
    /// </summary>
    public class TaskDialogCommandLink
    {
        public TaskDialogCommandLink(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; private set; }
        public string Text { get; private set; }
        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TaskDialog
    {
        public TaskDialogStandardIcon Icon { get; set; }
        public string Caption { get; set; }
        public string InstructionText { get; set; }
        public string Text { get; set; }
        public TaskDialogStandardButtons StandardButtons { get; set; }
        /// <summary>
        /// A plain list of command links here, where the Code Pack has a collection of dialog
        /// controls of several kinds.
        /// </summary>
        public List<TaskDialogCommandLink> Controls { get; } = new List<TaskDialogCommandLink>();

        /// <summary>
        /// Blocks until a standard button is pressed; closing the window gives Cancel.
        /// </summary>
        public TaskDialogResult Show()
        {
            using (var form = new Form { Text = Caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
            {
                var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(12) };
                var body = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
                var buttons = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
                layout.Controls.Add(new PictureBox { Image = Icon == TaskDialogStandardIcon.Error ? SystemIcons.Error.ToBitmap() : null, Size = new Size(32, 32) }, 0, 0);
                layout.Controls.Add(body, 1, 0);
                layout.Controls.Add(buttons, 1, 1);

                body.Controls.Add(new Label { Text = InstructionText, AutoSize = true, MaximumSize = new Size(420, 0), Font = new Font(form.Font.FontFamily, 11f, FontStyle.Bold) });
                body.Controls.Add(new Label { Text = Text, AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(3, 6, 3, 6) });
                foreach (var commandLink in Controls)
                {
                    var link = new LinkLabel { Name = commandLink.Name, Text = commandLink.Text, AutoSize = true };
                    link.LinkClicked += (s, e) => commandLink.RaiseClick();
                    body.Controls.Add(link);
                }

                foreach (TaskDialogStandardButtons button in Enum.GetValues(typeof(TaskDialogStandardButtons)))
                {
                    if (button != TaskDialogStandardButtons.None && StandardButtons.HasFlag(button))
                        buttons.Controls.Add(new Button { Text = button.ToString(), DialogResult = (DialogResult)Enum.Parse(typeof(DialogResult), button.ToString(), true) });
                }

                form.Controls.Add(layout);
                return (TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), form.ShowDialog().ToString(), true);
            }
        }
    }
}
