/*
 * Lets the user add component occurrences to a system, starting from exactly one selected
 * occurrence or exactly one selected system, depending on which list has focus. CanExecuteCore and
 * ExecuteCore both run the same selection and permission checks. ExecuteCore then routes through
 * TryAddOccurrenceMember or TryAddSystemMember to SelectSystemAndComponent, which opens the
 * add-member dialog and picks the target system: the selected system, or one chosen or created in
 * the dialog. CreateSystemMembership saves a new system if needed and joins the chosen components
 * to it. EnsureSelectionInUI then shows the components view with those occurrences selected.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Systems.Lists;
using Desktop.Systems.SelectComponent;
using Domain;
using Domain.Services.Systems;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

#endregion



namespace Desktop.Systems.Commands {
    public class AddMemberCommand : DesktopCommand {
        #region Constructor and fields

        /// <summary>
        /// Receives the dialog factory and main-window accessor used to build the modal, the
        /// current user for permission checks, and lazily resolved persistence and membership
        /// services.
        /// </summary>
        public AddMemberCommand(
            Mediator scope,
            Func<AddMemberViewModel> getDialog,
            GetMainWindow getMainWindow,
            IUser currentUser,
            IProject project,
            Lazy<IAddOccurrencesToSystemService> addOccurrencesToSystemService,
            Lazy<IDbItemPersister<Domain.System>> systemPersister,
            IPerspectiveModule module,
            IDialogHelper dialogHelper)
            : base(scope) {
            this.getDialog = getDialog;
            this.getMainWindow = getMainWindow;
            this.currentUser = currentUser;
            // The same current-user object is kept a second time as IUserPermission, because
            // system read-only checks take that interface.
            this.userPermission = currentUser;
            this.project = project;
            this.addOccurrencesToSystemService = addOccurrencesToSystemService;
            this.systemPersister = systemPersister;
            this.module = module;
            this.dialogHelper = dialogHelper;


            // Availability depends on focus and on both the occurrence and system selections, so a
            // change to any of them re-evaluates CanExecute.
            RefreshCanExecuteWhenFocusChange();
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
            RefreshCanExecuteWhenSelectionChange<Domain.System>();
        }

        private readonly GetMainWindow getMainWindow;
        private readonly Func<AddMemberViewModel> getDialog;
        private readonly IUser currentUser;
        private readonly IUserPermission userPermission;
        private readonly IProject project;
        private readonly Lazy<IAddOccurrencesToSystemService> addOccurrencesToSystemService;
        private readonly Lazy<IDbItemPersister<Domain.System>> systemPersister;
        private readonly IPerspectiveModule module;
        private readonly IDialogHelper dialogHelper;

        #endregion

        #region Properties

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title {
            get { return Language.GetLang("LANG_ADD_MEMBER"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks permissions first and then the selection; both must hold for the command to be
        /// enabled.
        /// </summary>
        protected override bool CanExecuteCore(object parameter) {
            return HasSufficientPermissions() && HasValidSelection();
        }

        protected override void ExecuteCore(object parameter) {
            // The checks are repeated at execution time, because the selection or focus may have
            // changed since CanExecute last ran.
            if (!HasValidSelection() || !HasSufficientPermissions())
                return;

            // Focus decides the starting point. Since focus is a single type, at most one of the
            // two branches below runs.
            Type focusedType = Scope.Focus.GetFocusedEntityType();
            if (focusedType == typeof (Occurrence))
                TryAddOccurrenceMember();
            if (focusedType == typeof (Domain.System))
                TryAddSystemMember();
        }

        private void TryAddOccurrenceMember() {
            ReadOnlyCollection<Occurrence> selectionCollection = Scope.For<Occurrence>().Selection.Get();
            // Guards against a changed selection, so the dialog opens only for a single
            // occurrence.
            if (selectionCollection.Count != 1)
                return;

            Occurrence occurrence = selectionCollection.FirstOrDefault();
            // Passing the occurrence with a null system makes SelectSystemAndComponent take the
            // system from the dialog.
            SelectSystemAndComponent(occurrence, null);
        }

        private void TryAddSystemMember() {
            ReadOnlyCollection<Domain.System> selectionCollection = Scope.For<Domain.System>().Selection.Get();
            if (selectionCollection.Count != 1)
                return;

            Domain.System system = selectionCollection.FirstOrDefault();
            // Passing the system with a null occurrence makes the chosen components go straight
            // into this system.
            SelectSystemAndComponent(null, system);
        }

        /// <summary>
        /// Returns true only when the focused list holds exactly one selected item. Any other
        /// focused type gives false.
        /// </summary>
        private bool HasValidSelection() {
            Type focusedType = Scope.Focus.GetFocusedEntityType();
            if (focusedType == typeof (Occurrence))
                return Scope.For<Occurrence>().Selection.Get().Count == 1;
            if (focusedType == typeof (Domain.System))
                return Scope.For<Domain.System>().Selection.Get().Count == 1;
            return false;
        }

        /// <summary>
        /// Requires system write rights, at least one assigned limited responsibility, and a
        /// selected occurrence or system list that is non-empty and fully writable. The occurrence
        /// or system list is checked according to which of them has focus.
        /// </summary>
        private bool HasSufficientPermissions() {
            // Both selections are read whatever the focus. Only the one matching the focused type
            // decides the result.
            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
            var selectedSystems = Scope.For<Domain.System>().Selection.Get();
            bool hasWritePermission = userPermission.SystemRights.HasWritePermission();
            bool isValidOccurrenceSelection = selectedOccurrences.Any() &&
                                              selectedOccurrences.All(occurrence => !occurrence.IsRelatedDataReadOnly);
            bool isValidSystemSelection = selectedSystems.Any() &&
                                          selectedSystems.All(system => !system.IsReadOnly(userPermission));
            bool isLimitedResponsibilityAssigned = currentUser.LimitedResponsibilities.Any();
            Type focusedType = Scope.Focus.GetFocusedEntityType();
            // Example: with write rights, focus on systems, one writable system selected and one
            // limited responsibility assigned, this returns true. A read-only occurrence selection
            // in the unfocused list does not matter.
            return hasWritePermission &&
                   ((focusedType == typeof (Occurrence) && isValidOccurrenceSelection) ||
                    (focusedType == typeof (Domain.System) && isValidSystemSelection)) &&
                   isLimitedResponsibilityAssigned;
        }

        /// <summary>
        /// The system argument being non-null marks the system-started path. Otherwise the
        /// occurrence becomes the system component if the dialog asks for a new system.
        /// </summary>
        private void SelectSystemAndComponent(Occurrence occurrence, Domain.System system) {
            var window = new AddMemberView(getMainWindow());
            AddMemberViewModel dialog = getDialog();

            // Nothing happens unless the modal reports success and the view model's own
            // DialogResult is true.
            if (!dialogHelper.ShowModal(window, dialog) || !dialog.DialogResult)
                return;

            IList<Occurrence> components = dialog.ComponentList.Selection;
            // When the command started from a system, that system is the target, and the dialog's
            // system choice is ignored.
            if (system != null) {
                CreateSystemMembership(components, system);
                return;
            }

            if (dialog.SystemSelector.CreateNewSystem) {
                // The new system is only built here and is not yet persisted.
                // CreateSystemMembership sees IsNew and saves it first.
                var newSystem = new Domain.System {
                    SystemComponent = occurrence,
                    Name = dialog.SystemSelector.NewSystemName,
                    ProjectId = project.Id
                };
                CreateSystemMembership(components, newSystem);
            } else
                CreateSystemMembership(components, dialog.SystemSelector.SelectedSystem);
        }

        /// <summary>
        /// A null or empty component list returns before anything is saved, so no empty new system
        /// is created.
        /// </summary>
        private void CreateSystemMembership(IEnumerable<Occurrence> occurrences, Domain.System system) {
            var occurrenceList = occurrences.AsList();
            if (occurrenceList.IsNullOrEmpty())
                return;

            if (system.IsNew) {
                bool systemSaved = false;
                // The save runs inside the system Add action, and its result is captured in a
                // flag. If saving fails, no occurrences are linked.
                Scope.For<Domain.System>().Add.Execute(new[] {system}, s => systemSaved = systemPersister.Value.Save(s));
                if (!systemSaved)
                    return;
            }

            // ExecuteMany wraps a single service call that adds the whole list to the system; the
            // lambda ignores its own argument.
            Scope.For<Occurrence>().Add.ExecuteMany(
                occurrenceList,
                dummy => addOccurrencesToSystemService.Value.AddOccurrencesToSystem(system, occurrenceList));
            EnsureSelectionInUI(occurrenceList);
        }

        /// <summary>
        /// Shows the components view if it is hidden, then selects the given items and moves focus
        /// to that view's occurrence list.
        /// </summary>
        private void EnsureSelectionInUI<TItem>(IEnumerable<TItem> dbItem)
            where TItem : DbParametricItem, new() {
            if (!module.Views.IsVisible<ComponentsViewModel>())
                module.Views.Show(typeof (ComponentsViewModel));
            Scope.For<TItem>().Selection.Set(dbItem);
            Scope.Focus.Set<ComponentsViewModel, Occurrence>();
        }

        #endregion
    }
}
