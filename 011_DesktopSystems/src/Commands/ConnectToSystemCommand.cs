/*
 * Links one selected occurrence to a system, either an existing one or one created on the spot.
 * The command is enabled only when exactly one occurrence is selected, the user holds exactly
 * Modify system rights and that occurrence's related data is not read-only. Executing opens the
 * membership dialog. On a confirmed result, a new system is saved first, then added to the
 * occurrence's memberships, and then the occurrence is saved. Only after both saves succeed are
 * the add and edit notifications fired, a global structure-change event published and the
 * occurrence selected again.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Linq;
using Frontend.Infrastructure;
using Infrastructure.ORM;

namespace Desktop.Systems.Commands
{
    public class ConnectToSystemCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly System.Lazy<IDbItemMapperBuilderFactory> itemMapperBuilderFactory;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly System.Lazy<IDbItemPersister<Domain.System>> systemPersister;
        private readonly System.Lazy<IDbItemPersister<Occurrence>> occurrencePersister;
        private readonly Domain.IUser currentUser;
        private readonly IColumnBuilder<Occurrence> columnBuilder;
        private readonly Domain.Systems.IOccurrenceOrSystemLabelManager labelManager;
        private readonly Domain.IProject project;

        public ConnectToSystemCommand(
            Mediator scope,
            GetMainWindow getMainWindow,
            System.Lazy<IDbItemMapperBuilderFactory> itemMapperBuilderFactory,
            IItemPropertyMapperFactory itemPropertyMapperFactory,
            System.Lazy<IDbItemPersister<Domain.System>> systemPersister,
            System.Lazy<IDbItemPersister<Occurrence>> occurrencePersister,
            Domain.IUser currentUser,
            IColumnBuilder<Occurrence> columnBuilder,
            Domain.Systems.IOccurrenceOrSystemLabelManager labelManager,
            Domain.IProject project)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.systemPersister = systemPersister;
            this.occurrencePersister = occurrencePersister;
            this.currentUser = currentUser;
            this.columnBuilder = columnBuilder;
            this.labelManager = labelManager;
            this.project = project;

            // Re-runs CanExecuteCore whenever the occurrence selection changes, because both of
            // its checks read that selection.
            this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
        }

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title
        {
            get
            {
                return Torvoza.Galtenix.Language.Language.GetLang("LANG_CONNECT_TO_SYSTEM");
            }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return
                this.HasValidSelection() &&
                this.HasSufficientPermissions();
        }

        protected override void ExecuteCore(object parameter)
        {
            // CanExecuteCore requires exactly one selected occurrence, so First() takes that one;
            // an empty selection would make First() throw InvalidOperationException.
            Occurrence occurrence = this.Scope.For<Occurrence>().Selection.Get().First();

            var viewModel =
                new SelectComponent.SelectSystemComponentMembershipViewModel(
                    this.getMainWindow(),
                    this.itemMapperBuilderFactory,
                    this.itemPropertyMapperFactory,
                    this.columnBuilder,
                    this.labelManager,
                    occurrence);

            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
            // Cancel sets DialogResult to false, and in that case nothing is created or saved.
            if (!viewModel.DialogResult)
            {
                return;
            }

            // Neues System soll erstellt werden
            if (viewModel.CreateNewSystem)
            {
                // The component is the occurrence picked inside the dialog, not the one being
                // connected; the system is only built here and is persisted by
                // CreateSystemMembership.
                var system = new Domain.System()
                {
                    SystemComponent = viewModel.SelectedOccurrence,
                    Name = viewModel.NewSystemName,
                    ProjectId = this.project.Id
                };

                this.CreateSystemMembership(occurrence, system);
            }
            else
            {
                // Zu einem existierenden System verknüpfen
                this.CreateSystemMembership(occurrence, viewModel.SelectedSystem);
            }
        }

        private bool HasSufficientPermissions()
        {
            // Anything other than exactly Modify fails, so this is an equality test rather than an
            // ordering of levels.
            if (this.currentUser.SystemRights != Domain.PermissionLevel.Modify)
            {
                return false;
            }

            // With an empty selection All() returns true, but HasValidSelection still rejects that
            // case.
            return this.Scope.For<Occurrence>().Selection.Get().All(
                occurrence =>
                {
                    return !occurrence.IsRelatedDataReadOnly;
                });
        }

        private bool HasValidSelection()
        {
            var selection = this.Scope.For<Occurrence>().Selection.Get().ToList();
            return selection.Count == 1;
        }

        private void CreateSystemMembership(Occurrence occurrence, Domain.System system)
        {
            var newItemAdded = false;
            // Returns before touching the occurrence if the new system cannot be saved, so the
            // membership is never added to an unsaved new system.
            if (system.IsNew)
            {
                if (!this.systemPersister.Value.Save(system))
                {
                    return;
                }

                newItemAdded = true;
            }

            occurrence.MemberOfSystems.Add(system);
            // When this save fails the method returns without notifications or events; a newly
            // created system has already been stored by then.
            if (!this.occurrencePersister.Value.Save(occurrence))
            {
                return;
            }

            // Add is fired only for a system created in this call; linking to an existing system
            // produces just the occurrence edit notification.
            if (newItemAdded)
            {
                this.Scope.For<Domain.System>().Add.FireAfter(system);
            }

            this.Scope.For<Occurrence>().Edit.FireAfter(occurrence);

            // Published on the global messenger rather than through this command's mediator scope,
            // carrying Connect together with the system and the occurrence.
            Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(SystemStructureChangeTypes.Connect, system, occurrence));
            this.Scope.For<Occurrence>().Selection.Set(occurrence);
        }
    }
}
