/*
 * Lets the user edit which systems one selected occurrence is a member of. Execute builds a
 * searchable multi-selection dialog over systems, leaving out those the occurrence roots and
 * preselecting its current MemberOfSystems. The dialog's callback, HandleResults, compares the old
 * and new memberships and saves the occurrence. It then publishes insert and remove structure
 * events and brings the system browser into focus. CanExecute and Execute use the same permission
 * and selection checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs.EntitySelection.Multiple;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.Dialogs;
using SYVARO.Systems.SystemBrowser;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using IUser = Domain.IUser;
using IProject = Domain.IProject;
using StaticRules = Desktop.Common.Commands.StaticRules;
using Occurrence = Domain.Occurrence;
using Messenger = Frontend.Infrastructure.Notification.Messenger;
using DbFilter = Infrastructure.ORM.DbFilter;

namespace SYVARO.Components.Commands
{
    public class SelectSystemsConnectedToOccurrenceCommand : MidafenCommand
    {
        private readonly IUser currentUser;
        private readonly ISqlExecuter executer;
        private readonly IProject project;

        public SelectSystemsConnectedToOccurrenceCommand(Mediator scope, IUser currentUser, ISqlExecuter executer, IProject project) : base(scope)
        {
            this.currentUser = currentUser;
            this.executer = executer;
            this.project = project;
        }

        public override string Title
        {
            get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_IS_CONNECTED_TO"); }
        }

        public override bool CanExecute(object parameter)
        {
            return HasSufficientPermissions()
                   && HasValidSelection();
        }

        public override void Execute(object parameter)
        {
            // With both checks passed, exactly one occurrence is selected, so First finds an item.
            if (!HasSufficientPermissions() || !HasValidSelection()) return;

            var occurrence = Scope.For<Occurrence>().Selection.Get().First();
            // Leaves out every system whose Id appears in the occurrence's RootInSystems, so a
            // system it roots is never offered as a membership.
            var systemsFilter = DbFilter.NotIn(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.System>().GetDbProperty(x => x.Id),
                                               occurrence.RootInSystems.Select(s => s.Id));

            // A null or empty search term gives only the exclusion filter; otherwise Name or
            // Number must contain the term, and the exclusion still applies.
            Func<string, DbFilter>
                searchItemsDbFilterFunc =
                    searchTerm =>
                    !String.IsNullOrEmpty(searchTerm)
                        ? DbFilter.For<Domain.System>(
                            w => w.Where(x => x.Name).Contains(searchTerm).Or(x => x.Number).Contains(searchTerm)).And(
                                systemsFilter)
                        : systemsFilter;

            // This factory is shared by the entity parameters and the suggestion selector, while
            // the dialog itself gets a separate one.
            var mapperBuilderFactory = new DbItemMapperBuilderFactory(new SqlExecuter(), ProjectBase.CurrentInstance);
            var entityParameters = new EntityParameters<Domain.System>(mapperBuilderFactory)
                                       .WithDescription(x => x.NumberAndName)
                                       .SortBy(x => x.Number)
                                       .DefaultColumns(cb =>
                                                           {
                                                               cb.SetDefaultColumn(x => x.Number);
                                                               cb.SetDefaultColumn(x => x.Name);
                                                           })
                                       .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                                                 new SystemMapperBuilder(
                                                     DbItemMapperManager.GetInstance<Domain.System>(),
                                                     executer,
                                                     project
                                                     ).GetItems(attributesToLoad,
                                                                searchItemsDbFilterFunc(searchTerm),
                                                                0,
                                                                0,
                                                                sortDescription.ToOrderByCollection()));

            // Adds a suggestion list as an extra selector over the same entity parameters.
            var additionalEntities = new List<IInnerSelectorViewModel<Domain.System>>
                                         {
                                             new InnerSuggestionViewModel<Domain.System>(entityParameters,
                                                                                         mapperBuilderFactory)
                                         };


            // The occurrence's current MemberOfSystems form the default selection.
            var multiSelectionConfig = new DialogConfiguration<Domain.System>(entities: entityParameters,
                                                                             defaultSelection: occurrence.MemberOfSystems,
                                                                             withSearch: true,
                                                                             additionalEntitySelector: additionalEntities,
                                                                             title: Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_SYSTEMS"));
            // HandleResults is given to the dialog as its result callback, with the occurrence
            // captured here.
            var multiSelectionViewModel = new MultiSelectionViewModel<Domain.System>(
                Scope.Views.DialogOwner,
                multiSelectionConfig,
                selectedSystems => HandleResults(selectedSystems, occurrence),
                new DbItemMapperBuilderFactory(new SqlExecuter(), ProjectBase.CurrentInstance));

            var dialogUtil = new WpfUtilWrapper(Scope.Views.DialogOwner);
            // The ShowDialog result is not checked; changes are applied only through the
            // HandleResults callback.
            dialogUtil.ShowDialog(multiSelectionViewModel.View, multiSelectionViewModel);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new StaticRules.HasAtLeastWriteSystemPermission(currentUser) };
        }

        private static void ThrowIfSystemCollectionIsMissing(IEnumerable<Domain.System> systems)
        {
            // Throws ArgumentNullException when IsNull reports the collection as missing.
            if (systems.IsNull()) throw new ArgumentNullException("systems");
        }

        private static void ThrowIfOccurrenceIsMissing(Occurrence occurrence)
        {
            if (occurrence == null) throw new ArgumentNullException("occurrence");
        }

        private void HandleResults(IEnumerable<Domain.System> newSystems, Occurrence occurrence)
        {
            ThrowIfOccurrenceIsMissing(occurrence);
            ThrowIfSystemCollectionIsMissing(newSystems);

            // The list is built once, so both Except calls and the assignment work from the same
            // selection.
            var selectedSystems = newSystems.ToList();

            // Except is deferred, so each later enumeration recomputes against the collection read
            // here, before the reassignment; for example, old {A, B} and new {B, C} give no longer
            // selected {A} and newly selected {C}.
            IEnumerable<Domain.System> systemsNoLongerSelected = occurrence.MemberOfSystems.Except(selectedSystems);
            IEnumerable<Domain.System> systemsNewlySelected = selectedSystems.Except(occurrence.MemberOfSystems);

            occurrence.MemberOfSystems = selectedSystems;

            // A failed save stops before any event, selection or view change, although
            // MemberOfSystems has already been replaced in memory.
            if (!Save(occurrence)) return;

            foreach (var system in systemsNewlySelected)
            {
                Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(
                                               SystemStructureChangeTypes.Insert, system, occurrence));
            }

            // Only the first newly added system becomes the system selection; with none added,
            // that selection is left as it is.
            if (systemsNewlySelected.Any())
            {
                Scope.For<Domain.System>().Selection.Set(systemsNewlySelected.First());
            }

            foreach (var system in systemsNoLongerSelected)
            {
                Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(
                                               SystemStructureChangeTypes.Remove, system, occurrence));
            }

            if (!Scope.Views.IsVisible<SystemBrowserViewModel>())
            {
                Scope.Views.Show(typeof(SystemBrowserViewModel));
            }

            // Fires Edit for the occurrence, then sets focus to the browser's Occurrence view,
            // passing this command.
            Scope.For<Occurrence>().Edit.Fire(new[] { occurrence });
            Scope.Focus.Set(typeof(SystemBrowserViewModel), typeof(Occurrence), this);
        }

        private bool Save(Occurrence occurrence)
        {
            // Saves through DbItemPersisterBase with an explicit OccurrenceMapper and this
            // command's executer.
            var persister = new DbItemPersisterBase<Occurrence>(new OccurrenceMapper(), executer);
            return persister.Save(occurrence);
        }

        private bool HasSufficientPermissions()
        {
            // All is true for an empty selection, so with nothing selected this passes on rights
            // alone, and HasValidSelection then rejects it.
            return (currentUser.SystemRights == PermissionLevel.Write) &&
                   Scope.For<Occurrence>().Selection.Get().All(occurrence => !occurrence.IsRelatedDataReadOnly);
        }

        private bool HasValidSelection()
        {
            // Exactly one occurrence is required; zero or several disable the command.
            return Scope.For<Occurrence>().Selection.Get().Count == 1;
        }
    }
}
