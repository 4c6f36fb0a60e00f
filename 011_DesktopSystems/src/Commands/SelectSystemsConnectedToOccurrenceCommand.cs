/*
 * Lets the user replace the set of systems that one occurrence belongs to. ExecuteCore takes the
 * single selected occurrence and builds a search filter that excludes the systems it roots. It
 * sets up a list with one suggestion selector and opens a multi-selection dialog whose result goes
 * to HandleResults. HandleResults compares the old and new memberships, saves the occurrence,
 * publishes one structure event per added or removed system, then shows and focuses the system
 * list. A static minimum check on system write rights is declared besides the run-time checks in
 * CanExecuteCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Dialogs.EntitySelection.Multiple;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Desktop.Systems.Lists;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Systems.Commands
{
    /// <summary>
    /// Edits the set of systems the one selected occurrence is a member of (the system toolbar's
    /// memberships button): a multi-selection dialog starts with its current memberships, and its
    /// result replaces them as a whole.
    /// </summary>
    public class SelectSystemsConnectedToOccurrenceCommand : DesktopCommand
    {
        private readonly IUser currentUser;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IInjectionFactory<IColumnBuilder<Domain.System>> columnBuilderFactory;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;
        private readonly Lazy<IDbItemPersister<Occurrence>> occurrencePersister;
        private readonly IPerspectiveModule module;

        public SelectSystemsConnectedToOccurrenceCommand(Mediator scope, IUser currentUser, IDbItemBuilderFactory builderFactory,
            IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IColumnBuilder<Domain.System>> columnBuilderFactory,
            IInjectionFactory<IListExporter> listExporterFactory, Lazy<IDbItemPersister<Occurrence>> occurrencePersister, IPerspectiveModule module)
            : base(scope)
        {
            this.currentUser = currentUser;
            this.builderFactory = builderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.listExporterFactory = listExporterFactory;
            this.occurrencePersister = occurrencePersister;
            this.module = module;
            // Both run-time checks read the occurrence selection, so each change to it
            // re-evaluates whether the command can run.
            RefreshCanExecuteWhenSelectionChange<Occurrence>();
        }

        public override string Title => Language.GetLang("LANG_IS_CONNECTED_TO");

        protected override bool CanExecuteCore(object parameter) => HasSufficientPermissions() && HasValidSelection();

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new IStaticPermissionCheck[] { new HasAtLeastWriteSystemPermission(currentUser) };

        protected override void ExecuteCore(object parameter)
        {
            // The same checks as CanExecuteCore run again, and execution stops silently if either
            // fails.
            if (!HasSufficientPermissions() || !HasValidSelection()) return;

            // First cannot fail here, because HasValidSelection has just required exactly one
            // selected occurrence.
            var occurrence = Scope.For<Occurrence>().Selection.Get().First();
            // Systems the occurrence roots are never offered, with or without a search term.
            var systemsFilter = DbFilter.NotIn(LegacyItemPropertyMapperFactory.Create<Domain.System>().GetDbProperty(x => x.Id),
                                               occurrence.RootInSystems.Select(s => s.Id));
            // A non-empty term matches systems whose name or number contains it and still applies
            // the exclusion; a null or empty term yields the exclusion alone, so every system the
            // occurrence does not root is listed.
            Func<string, DbFilter> searchItemsDbFilterFunc = searchTerm => !string.IsNullOrEmpty(searchTerm)
                ? DbFilter.For<Domain.System>(w => w.Where(x => x.Name).Contains(searchTerm).Or(x => x.Number).Contains(searchTerm)).And(systemsFilter)
                : systemsFilter;

            // The same parameters serve the list and the suggestion selector; the FilterBy
            // delegate turns each search term into a database query ordered by the list's current
            // sort descriptions.
            var listParameters = new ListParameters<Domain.System>(builderFactory)
                .WithDescription(x => x.NumberAndName)
                .SortBy(x => x.Number)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(x => x.Number);
                    cb.SetDefaultColumn(x => x.Name);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                    builderFactory.Get<Domain.System>().GetItems(attributesToLoad, searchItemsDbFilterFunc(searchTerm), 0, 0, sortDescription.ToOrderByCollection()));

            var selectors = new List<IInnerSelectorViewModel<Domain.System>>
            {
                new InnerSuggestionViewModel<Domain.System>(listParameters, columnBuilderFactory, propertyMapperFactory, listExporterFactory.Create())
            };

            // The current memberships start out selected, so the result is the complete new set.
            var viewModel = new MultiSelectionViewModel<Domain.System>(columnBuilderFactory, propertyMapperFactory, listExporterFactory);
            viewModel.Configure(
                new DialogConfiguration<Domain.System>(listParameters, occurrence.MemberOfSystems, true, selectors, Language.GetLang("LANG_CHOOSE_SYSTEMS")),
                selectedSystems => HandleResults(selectedSystems, occurrence));

            // The dialog's return value is ignored; changes are saved only through the
            // HandleResults callback configured above.
            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
        }

        /// <summary>
        /// The dialog's final selection replaces MemberOfSystems; once saved, the structure changes
        /// are published, the first newly added system is selected and the system list shown.
        /// </summary>
        private void HandleResults(IEnumerable<Domain.System> newSystems, Occurrence occurrence)
        {
            // Materialised before the occurrence changes, as the old memberships are compared below.
            var selectedSystems = newSystems.ToList();
            // For example, old memberships {A, B} and dialog result {B, C} give A as no longer
            // selected and C as newly selected, while B produces no event.
            var systemsNoLongerSelected = occurrence.MemberOfSystems.Except(selectedSystems).ToList();
            var systemsNewlySelected = selectedSystems.Except(occurrence.MemberOfSystems).ToList();

            // The whole list is replaced, so systems kept in the dialog are stored again alongside
            // the new ones.
            occurrence.MemberOfSystems = selectedSystems;

            // When saving fails no events are published, although the occurrence keeps the new set in memory.
            if (!occurrencePersister.Value.Save(occurrence)) return;

            // Added systems are published before the selection change, and removed ones after it.
            foreach (var system in systemsNewlySelected)
            {
                Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(SystemStructureChangeTypes.MemberAdded, system, occurrence));
            }

            if (systemsNewlySelected.Any())
            {
                // Only the first newly added system, in the dialog's result order, becomes
                // selected; when nothing was added, the system selection is left unchanged.
                Scope.For<Domain.System>().Selection.Set(systemsNewlySelected.First());
            }

            foreach (var system in systemsNoLongerSelected)
            {
                Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(SystemStructureChangeTypes.MemberRemoved, system, occurrence));
            }

            // The list is shown only when it is hidden, so an open list is not reopened.
            if (!module.Views.IsVisible<SystemListViewModel>())
            {
                module.Views.Show(typeof(SystemListViewModel));
            }

            // The edit event fires after the structure events so that views refresh with the saved set.
            Scope.For<Occurrence>().Edit.FireAfter(occurrence);
            // Focus moves to the system list last, after every event has been published.
            Scope.Focus.Set<SystemListViewModel, Occurrence>();
        }

        /// <summary>
        /// Requires system write rights and that the selected occurrence's related data is not
        /// read-only; All returns true on an empty selection, which HasValidSelection rejects.
        /// </summary>
        private bool HasSufficientPermissions() =>
            currentUser.SystemRights == PermissionLevel.Write && Scope.For<Occurrence>().Selection.Get().All(occurrence => !occurrence.IsRelatedDataReadOnly);

        /// <summary>
        /// Exactly one occurrence, since the dialog edits the memberships of a single one.
        /// </summary>
        private bool HasValidSelection() => Scope.For<Occurrence>().Selection.Get().Count == 1;
    }
}
