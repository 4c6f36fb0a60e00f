using System.Collections.Generic;
using Infrastructure.Notification;

namespace Desktop.Systems.AddComponent
{
    /// <summary>
    /// The system part of the systems module's dialogs: pick an existing system or name a new one,
    /// as the current rule allows. Unlike the common dialogs' chooser, the rule and the systems to
    /// pick from change while the dialog is open (with the selected component).
    /// </summary>
    public interface ISystemChooser
    {
        /// <summary>
        /// Fired when the new-system flag or name changes, so the dialog re-checks its OK button.
        /// </summary>
        WeakEvent IsValidChanged { get; set; }

        string NewSystemName { get; }

        bool CreateNewSystem { get; }

        Domain.System SelectedSystem { get; }

        void UpdateRule(SystemPickerRules rule, IList<Domain.System> existingSystems);
    }
}
