/*
 * Backs the pane shown when a room lacks a given equipment list type, offering four ways to create
 * it: unique, from a standard template, derived, or copied. Each button command wraps one creation
 * command and takes its enabled state from it. It raises Created only when the creation reports
 * success, which the hosting view model uses to switch to the list. All four buttons share one
 * icon chosen by whether the list type is a finishes type; the overlay icons tell them apart.
 */
using Desktop.Rooms.Commands;
using Domain;
using Frontend.Infrastructure.Commands;
using Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Languages;

namespace Desktop.Rooms.EquipmentList.Rooms
{
    public class EquipmentTypeNotCreatedViewModel : ViewModelBase
    {
        private readonly EquipmentListType type;
        private readonly IUser user;

        /// <summary>
        /// Fired by RunTransition after a successful creation; an unsuccessful creation raises
        /// nothing.
        /// </summary>
        public WeakEvent Created { get; set; } = new WeakEvent();

        public EquipmentTypeNotCreatedViewModel(
            EquipmentListType type,
            IUser user,
            CreateUniqueEquipmentCommand uniqueCommand,
            CreateStandardEquipmentCommand standardCommand,
            CreateDerivedEquipmentCommand derivedCommand,
            CreateCopiedEquipmentCommand copiedCommand)
        {
            this.type = type;
            this.user = user;

            // Execution goes through RunTransition, while the enabled state is asked of the
            // wrapped command with the button's own parameter.
            this.CreateUniqueCommand = new DelegateCommand(o =>
            {
                RunTransition(uniqueCommand);
            }, o => uniqueCommand.CanExecute(o));

            this.CreateFromTemplateCommand = new DelegateCommand(o =>
            {
                RunTransition(standardCommand);
            }, o => standardCommand.CanExecute(o));

            this.CreateDerivedCommand = new DelegateCommand(o =>
            {
                RunTransition(derivedCommand);
            }, o => derivedCommand.CanExecute(o));

            this.CreateCopiedCommand = new DelegateCommand(o =>
            {
                RunTransition(copiedCommand);
            }, o => copiedCommand.CanExecute(o));

            // Example: a finishes list type gives all four properties "FinishesIcon"; any other
            // type gives "EquipmentListIcon".
            this.CreateUniqueIconName =
                this.CreateDerivedIconName =
                    this.CreateFromTemplateIconName =
                        this.CreateCopiedIconName = this.type.IsFinishesType ? "FinishesIcon" : "EquipmentListIcon";
        }

        /// <summary>
        /// Read-only unless the user has no responsibility permissions stricter than Limited (the
        /// last level that may create a list, as for the data sheet) for this list type.
        /// </summary>
        public bool IsReadOnly { get { return !this.user.HasNoResponsibilityPermissionsStricterThan(this.type, PermissionLevel.Limited); } }

        public DelegateCommand CreateUniqueCommand { get; }
        public string CreateUniqueText => Language.GetLang("LANG_CREATE_UNIQUE_EQUIPMENT");

        public string CreateUniqueHelpText => Language.GetLang("LANG_CREATE_UNIQUE_EQUIPMENT_LONG");

        public string CreateUniqueIconName { get; }

        public string CreateUniqueOverlayIconName => "UniqueIcon";

        public DelegateCommand CreateFromTemplateCommand { get; }
        public string CreateFromTemplateText => Language.GetLang("LANG_CREATE_STANDARD_EQUIPMENT");

        public string CreateFromTemplateHelpText => Language.GetLang("LANG_CREATE_STANDARD_EQUIPMENT_LONG");

        public string CreateFromTemplateIconName { get; }

        public string CreateFromTemplateOverlayIconName => "FromTemplateIcon";

        public DelegateCommand CreateDerivedCommand { get; }
        public string CreateDerivedText => Language.GetLang("LANG_CREATE_DERIVED_EQUIPMENT");

        public string CreateDerivedHelpText => Language.GetLang("LANG_CREATE_DERIVED_EQUIPMENT_LONG");

        public string CreateDerivedIconName { get; }

        public string CreateDerivedOverlayIconName => "DerivedIcon";

        public DelegateCommand CreateCopiedCommand { get; }
        public string CreateCopiedText => Language.GetLang("LANG_CREATE_COPIED_EQUIPMENT");

        public string CreateCopiedHelpText => Language.GetLang("LANG_CREATE_COPIED_EQUIPMENT_LONG");

        public string CreateCopiedIconName { get; }

        public string CreateCopiedOverlayIconName => "CopyFromIcon";

        public string Title
        {
            get
            {
                // Example: a type named "Ceiling" gives "Ceiling " followed by the localized title
                // text.
                return this.type.Name + " " + Language.GetLang("LANG_CREATE_EQUIPMENT_TITLE");
            }
        }

        /// <summary>
        /// The host calls this each time it shows the pane, so bound buttons re-query CanExecute
        /// for the current room.
        /// </summary>
        public void Load()
        {
            this.CreateUniqueCommand.RaiseCanExecuteChanged();
            this.CreateFromTemplateCommand.RaiseCanExecuteChanged();
            this.CreateDerivedCommand.RaiseCanExecuteChanged();
            this.CreateCopiedCommand.RaiseCanExecuteChanged();
        }

        private void RunTransition(EquipmentTransitionCommand command)
        {
            // The creation command runs with a null parameter, and WasSuccessful is read only
            // after Execute returns.
            command.Execute(null);

            if (command.WasSuccessful)
            {
                Created.Fire();
            }
        }
    }
}
