/*
 * Edits three settings in a modal window: whether the app starts automatically, and two notebook
 * visibility flags in the shared configuration. AwakeFromNib copies the current values into the
 * checkboxes. OK always writes autostart back, but copies each flag into the configuration only if
 * it differs. It then publishes one ConfigurationChangedMessage through the messenger hub when at
 * least one flag changed. Cancel writes nothing.
 */
using FolderMonitor.Engine.Infrastructure;
using FolderMonitor.Engine.Infrastructure.Cfg;
using FolderMonitor.Engine.Infrastructure.Comparers;
using FolderMonitor.Engine.Infrastructure.Composition;
using FolderMonitor.Engine.Models.Messages;
using FolderMonitor.Mac.Infrastructure;
using AppKit;
using Foundation;
using System;

namespace FolderMonitor.Mac.Features.Settings
{
    [Register("SettingsWindowController")]
    public class SettingsWindowController : NSWindowController
    {
        public SettingsWindowController(IConfigurationManager configurationManager, ITinyMessengerHub messengerHub, AutoStartManager autoStartManager)
            : base("SettingsWindow")
        {
            _autoStartManager = autoStartManager;
            _messengerHub = messengerHub;
            _configurationManager = configurationManager;
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Outlets are connected only once the nib is awake, so the controls are filled here
            // rather than in the constructor. Autostart maps true to 1 and false to 0.
            AutoStart.IntValue = _autoStartManager.GetAutoStartStatus() ? 1 : 0;
            ShowHiddenNotebooks.State = _configurationManager.Configuration.ShowHiddenNotebooks ? NSCellStateValue.On : NSCellStateValue.Off;
            ShowStudentNotebooks.State = _configurationManager.Configuration.ShowStudentNotebooks ? NSCellStateValue.On : NSCellStateValue.Off;
        }
        // Strongly typed window accessor
        public new SettingsWindow Window => (SettingsWindow)base.Window;

        [Outlet]
        private NSButton AutoStart { get; set; }

        [Outlet]
        private NSButton ShowHiddenNotebooks { get; set; }

        [Outlet]
        private NSButton ShowStudentNotebooks { get; set; }

        #region Actions

        [Action("CancelClick:")]
        private void CancelClick(NSObject sender)
        {
            // Cancel stops the session the same way OK does but writes nothing, so the checkbox
            // states are left unapplied.
            NSApplication.SharedApplication.StopModal();
            Close();
        }

        [Action("OkClick:")]
        private void OkClick(NSObject sender)
        {
            // The autostart setting is written on every OK, even when it is unchanged.
            _autoStartManager.SetAutoStartStatus(AutoStart.IntValue == 1);
            var changedConfig = false;

            // Comparing the checkbox with the stored flag means an untouched box neither rewrites
            // the value nor triggers the change message. For example, a stored false with the box
            // On sets the flag to true and marks a change.
            if (((ShowHiddenNotebooks.State == NSCellStateValue.On) != _configurationManager.Configuration.ShowHiddenNotebooks))
            {
                _configurationManager.Configuration.ShowHiddenNotebooks = ShowHiddenNotebooks.State == NSCellStateValue.On;
                changedConfig = true;
            }

            if (((ShowStudentNotebooks.State == NSCellStateValue.On) != _configurationManager.Configuration.ShowStudentNotebooks))
            {
                _configurationManager.Configuration.ShowStudentNotebooks = ShowStudentNotebooks.State == NSCellStateValue.On;
                changedConfig = true;
            }

            // At most one message is published, however many flags changed.
            if (changedConfig)
            {
                _messengerHub.Publish(new ConfigurationChangedMessage(false).ToMessage(this));
            }

            NSApplication.SharedApplication.StopModal();
            Close();

        }

        #endregion

        /// <summary>
        /// Disposes each connected outlet and sets it to null; outlets that are already null are
        /// skipped.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (AutoStart != null)
            {
                AutoStart.Dispose();
                AutoStart = null;
            }

            if (ShowHiddenNotebooks != null)
            {
                ShowHiddenNotebooks.Dispose();
                ShowHiddenNotebooks = null;
            }

            if (ShowStudentNotebooks != null)
            {
                ShowStudentNotebooks.Dispose();
                ShowStudentNotebooks = null;
            }
        }

        /// <summary>
        /// All three are injected through the constructor and kept for the controller's lifetime.
        /// </summary>
        private readonly IConfigurationManager _configurationManager;
        private readonly ITinyMessengerHub _messengerHub;
        private readonly AutoStartManager _autoStartManager;
    }
}
