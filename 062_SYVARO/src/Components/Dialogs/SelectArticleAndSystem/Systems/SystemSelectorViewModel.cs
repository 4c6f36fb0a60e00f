/*
 * Holds the system half of the dialog: picking one of the existing systems or naming a new one, as
 * a SystemPickerRules value allows. The rule and the list are fixed at construction, where the
 * rule also sets the starting state. CreateNewSystem and NewSystemName raise a property
 * notification and then fire IsValidChanged, which the owning dialog uses to re-check its OK
 * button; SelectedSystem only raises the notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems
{
    public class SystemSelectorViewModel : ViewModelBase<SystemSelectorView>, ISystemChooser
    {
        private readonly SystemPickerRules rule;
        private readonly IList<Domain.System> existingSystems;
        private Domain.System selectedSystem;
        private bool createNewSystem;
        private string newSystemName;

        public WeakEvent IsValidChanged { get; set; }
        public SystemPickerRules Rule { get { return rule; } }

        /// <summary>
        /// True for SelectAndCreate and OnlyCreate, the same two values CanCreateSystemConverter
        /// accepts.
        /// </summary>
        public bool CanCreateSystem
        {
            get { return rule == SystemPickerRules.SelectAndCreate || rule == SystemPickerRules.OnlyCreate; }
        }

        /// <summary>
        /// Needs both a rule that allows selecting and at least one existing system, so a null or
        /// empty list gives false even under OnlySelect.
        /// </summary>
        public bool CanSelectSystem
        {
            get
            {
                return existingSystems != null && existingSystems.Any() &&
                       (rule == SystemPickerRules.SelectAndCreate || rule == SystemPickerRules.OnlySelect);
            }
        }

        public IList<Domain.System> ExistingSystems
        {
            get { return existingSystems; }
        }

        public SystemSelectorViewModel(SystemPickerRules rule,
            IList<Domain.System> existingSystems)
            : base(new SystemSelectorView())
        {
            this.rule = rule;
            this.existingSystems = existingSystems;

            // Created before the switch because the OnlyCreate case assigns CreateNewSystem, whose
            // setter fires this event.
            IsValidChanged = new WeakEvent();

            switch (rule)
            {
                case SystemPickerRules.SelectAndCreate:
                    SetDefaultSelectedSystem(existingSystems);
                    break;
                case SystemPickerRules.OnlyCreate:
                    CreateNewSystem = true;
                    break;
                case SystemPickerRules.OnlySelect:
                    SetDefaultSelectedSystem(existingSystems);
                    break;
                default:
                    // Any value outside the four named rules is rejected; Neither leaves every
                    // field at its default.
                    throw new ArgumentOutOfRangeException("rule", rule, null);
                case SystemPickerRules.Neither:
                    break;
            }
        }

        private void SetDefaultSelectedSystem(IList<Domain.System> systems)
        {
            // Picks the first system, or null when the list is null or empty.
            SelectedSystem = systems != null ? systems.FirstOrDefault() : null;
        }

        public Domain.System SelectedSystem
        {
            get { return selectedSystem; }
            set
            {
                // SafeEquals returns false whenever the current value is null, so any assignment
                // made from the empty state notifies, even assigning null again.
                if (SafeEquals(selectedSystem, value))
                    return;
                selectedSystem = value;

                Notify(() => SelectedSystem);
            }
        }

        /// <summary>
        /// Defers to the stored item's own Equals; the constraint limits it to DbParametricItem
        /// types with a parameterless constructor.
        /// </summary>
        private bool SafeEquals<TItem>(TItem local, TItem newValue) where TItem : DbParametricItem, new()
        {
            if (local == null) return false;
            return local.Equals(newValue);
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

                // Fires only on a real change, because of the early return above.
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
    }
}
