/*
 * Holds the state of a system chooser: a rule, a list of existing systems, and the user's choice
 * to pick one of them or create a new named system. UpdateRule resets the choice to the rule's
 * starting state. Each setter raises IsValidChanged only when its value really changes, so
 * listeners can revalidate the choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Systems;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace Desktop.Systems.AddComponent
{
    /// <summary>
    /// Chooser of the systems module's dialogs (shown in the common dialogs' SystemSelectorView).
    /// Each rule sets the starting state: selecting rules start with the first existing system,
    /// OnlyCreate starts in create mode, Neither offers nothing.
    /// </summary>
    public class SystemSelectorViewModel : ViewModelBase<SystemSelectorView>, ISystemChooser
    {
        private SystemPickerRules rule;
        private IList<Domain.System> existingSystems;
        private Domain.System selectedSystem;
        private bool createNewSystem;
        private string newSystemName;

        public SystemSelectorViewModel(SystemPickerRules rule, IList<Domain.System> existingSystems) : base(new SystemSelectorView())
        {
            // The event must exist before UpdateRule runs, because UpdateRule goes through the
            // setters that fire it.
            IsValidChanged = new WeakEvent();
            UpdateRule(rule, existingSystems);
        }

        public WeakEvent IsValidChanged { get; set; }

        public SystemPickerRules Rule => rule;

        /// <summary>
        /// Creation is offered under SelectAndCreate and OnlyCreate, whether or not any systems
        /// exist.
        /// </summary>
        public bool CanCreateSystem => rule == SystemPickerRules.SelectAndCreate || rule == SystemPickerRules.OnlyCreate;

        /// <summary>
        /// Selecting also needs at least one system, so a null or empty list disables it even under
        /// OnlySelect.
        /// </summary>
        public bool CanSelectSystem =>
            existingSystems != null && existingSystems.Any() && (rule == SystemPickerRules.SelectAndCreate || rule == SystemPickerRules.OnlySelect);

        public IList<Domain.System> ExistingSystems => existingSystems;

        public Domain.System SelectedSystem
        {
            get { return selectedSystem; }
            set
            {
                // Equals skips the notification and the validity event when the same system is
                // assigned again.
                if (Equals(selectedSystem, value))
                    return;
                selectedSystem = value;
                Notify(() => SelectedSystem);
                IsValidChanged.Fire();
            }
        }

        public bool CreateNewSystem
        {
            get { return createNewSystem; }
            set
            {
                if (createNewSystem == value)
                    return;
                createNewSystem = value;
                Notify(() => CreateNewSystem);
                IsValidChanged.Fire();
            }
        }

        public string NewSystemName
        {
            get { return newSystemName; }
            set
            {
                if (newSystemName == value)
                    return;
                newSystemName = value;
                Notify(() => NewSystemName);
                IsValidChanged.Fire();
            }
        }

        /// <summary>
        /// Takes the new rule and systems and resets the choice to the rule's starting state.
        /// </summary>
        public void UpdateRule(SystemPickerRules newRule, IList<Domain.System> systems)
        {
            // The rule and list are stored before the setters run, so IsValidChanged handlers
            // already see the new rule.
            rule = newRule;
            existingSystems = systems;
            switch (newRule)
            {
                case SystemPickerRules.SelectAndCreate:
                case SystemPickerRules.OnlySelect:
                    CreateNewSystem = false;
                    // This is null when the list is null or empty, which leaves nothing selected.
                    SelectedSystem = systems?.FirstOrDefault();
                    break;
                case SystemPickerRules.OnlyCreate:
                    // The selection is cleared before create mode is turned on, so validity is
                    // checked in that order.
                    SelectedSystem = null;
                    CreateNewSystem = true;
                    break;
                case SystemPickerRules.Neither:
                    SelectedSystem = null;
                    CreateNewSystem = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(newRule), newRule, null);
            }
            // These derived properties have no setters of their own, so they are notified here
            // once the rule and list are stored.
            Notify(() => Rule);
            Notify(() => CanCreateSystem);
            Notify(() => CanSelectSystem);
            Notify(() => ExistingSystems);
        }
    }
}
