/*
 * Holds the system part of the dialog: either a chosen existing system, or a flag and a name for
 * creating a new one. The constructor picks the defaults from the SystemPickerRules value.
 * CanCreateSystem and CanSelectSystem are derived from the rule and the list of existing systems.
 * Changes to CreateNewSystem and NewSystemName raise IsValidChanged so a listener can check again
 * whether the input is complete, while a change to SelectedSystem raises only the property
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Systems;
using Domain;
using Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Systems
{
    public class SystemSelectorViewModel : ViewModelBase<SystemSelectorView>, ISystemChooser
    {
        private readonly SystemPickerRules rule;
        private readonly IList<Domain.System> existingSystems;

        private Domain.System selectedSystem;
        private bool createNewSystem;
        private string newSystemName;

        public SystemSelectorViewModel(SystemPickerRules rule, IList<Domain.System> existingSystems) : base(new SystemSelectorView())
        {
            this.rule = rule;
            this.existingSystems = existingSystems;

            // Must be created before the switch, because setting CreateNewSystem for OnlyCreate
            // fires it.
            IsValidChanged = new WeakEvent();
            
            switch (rule)
            {
                case SystemPickerRules.SelectAndCreate:
                    // Preselects the first existing system, or null when the list is null or
                    // empty.
                    SetDefaultSelectedSystem(existingSystems);
                    break;
                case SystemPickerRules.OnlyCreate:
                    CreateNewSystem = true;
                    break;
                case SystemPickerRules.OnlySelect:
                    SetDefaultSelectedSystem(existingSystems);
                    break;
                case SystemPickerRules.Neither:
                    break;
                default:
                    // Any value outside the four rules throws.
                    throw new ArgumentOutOfRangeException("rule", rule, null);
            }
        }

        public WeakEvent IsValidChanged { get; set; }

        public SystemPickerRules Rule { get { return rule; } }

        public bool CanCreateSystem
        {
            get { return rule == SystemPickerRules.SelectAndCreate || rule == SystemPickerRules.OnlyCreate; }
        }

        public bool CanSelectSystem
        {
            // False for a null or empty list even when the rule allows selection, since there is
            // nothing to pick from.
            get { return existingSystems != null && existingSystems.Any() && (rule == SystemPickerRules.SelectAndCreate || rule == SystemPickerRules.OnlySelect); }
        }

        public IList<Domain.System> ExistingSystems { get { return existingSystems; } }

        public Domain.System SelectedSystem
        {
            get { return selectedSystem; }
            // The selection starts from the default chosen in the constructor, and the view can
            // change it.
            set
            {
                if (SafeEquals(selectedSystem, value))
                    return;
                selectedSystem = value;
                Notify(() => SelectedSystem);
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
                // Lets the owner check completeness again, since this flag decides whether a name
                // or a selected system is needed.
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

        private void SetDefaultSelectedSystem(IList<Domain.System> systems)
        {
            SelectedSystem = systems != null ? systems.FirstOrDefault() : null;
        }

        private bool SafeEquals<TItem>(TItem local, TItem newValue) where TItem : DbParametricItem, new()
        {
            // Returns false whenever the current value is null, so a set that starts from null
            // always stores and notifies, even when the new value is null too.
            return local != null && local.Equals(newValue);
        }
    }
}
