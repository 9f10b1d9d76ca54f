/*
 * Runs a modal editor for one FilenameFilter. The window's fields bind to the exported filterName
 * and patterns keys, which read and write straight through to the filter object. OK first ends any
 * field edit, then validates, then stops the modal session. Cancel aborts the session instead, so
 * the caller can tell the two outcomes apart by the modal response. Because edits land directly in
 * the filter, a cancelled session still leaves any committed field changes on the object that was
 * passed in.
 */
using FolderMonitor.Engine.Models;
using FolderMonitor.Mac.Infrastructure;
using System;
using Foundation;
using AppKit;
using System.Collections.Generic;
using System.Linq;

namespace FolderMonitor.Mac.Features.FileFilterEditor
{
    [Register("FileFilterEditorWindowController")]
    public class FileFilterEditorWindowController : NSWindowController
    {
        public FileFilterEditorWindowController(Engine.Models.FilenameFilter filter)
            : base("FileFilterEditorWindow")
        {
            // The editor holds this very instance, not a copy, so every bound edit lands on it.
            Filter = filter;
        }

        public FilenameFilter Filter { get; set; }

        #region Plumbing code

        [Export("filterName")]
        public string Name
        {
            get { return Filter.Name; }
            set { Filter.Name = value; }
        }

        [Export("patterns")]
        public string Patterns
        {
            get { return Filter.DefinitionText; }
            set { Filter.DefinitionText = value; }
        }

        /// <summary>
        /// Collects one line per empty field and shows all of them in a single message box. For
        /// example, an empty name with patterns "*.txt" yields one error line and returns false;
        /// null counts as empty.
        /// </summary>
        private bool Validate()
        {
            var errors = new List<string>();

            if (string.IsNullOrEmpty(Name))
                errors.Add("- Filter name can't be empty.");

            if (string.IsNullOrEmpty(Patterns))
                errors.Add("- Filename patterns can't be empty.");

            if (errors.Count > 0)
            {
                MessageBox.Show("Please correct following errors: \r\n" + String.Join("\r\n", errors), "Errors in form", MessageBoxButton.OK, MessageBoxIcon.None);
                return false;
            }


            return true;
        }

        // Strongly typed window accessor
        public new FileFilterEditorWindow Window
        {
            get { return (FileFilterEditorWindow)base.Window; }
        }

        #endregion
        #region Actions

        [Action("CancelClick:")]
        private void CancelClick(NSObject sender)
        {
            // AbortModal yields a different response from OK's StopModal, which lets the caller
            // recognise a cancel.
            NSApplication.SharedApplication.AbortModal();
            Close();
        }

        [Action("OkClick:")]
        private void OkClick(NSObject sender)
        {
            // Making the window its own first responder ends editing in the active text field,
            // which pushes the pending value into Name or Patterns before Validate reads them.
            this.Window.MakeFirstResponder(this.Window);
            if (!Validate())
                return;

            // StopModal is the response callers treat as success. It runs only after validation
            // passes, so an invalid form keeps the window open.
            NSApplication.SharedApplication.StopModal();
            Close();
        }

        #endregion

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
