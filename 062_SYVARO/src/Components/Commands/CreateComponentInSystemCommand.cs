/*
 * Creates components (occurrences) from articles chosen in a dialog and places them in a system.
 * Execute chooses one of three paths from the current selection: a selected system; a selected
 * occurrence that already roots systems, where the user picks one or asks for a new one; or an
 * occurrence with no systems, where a new system is always created. Each path shows
 * SelectArticleAndSystemViewModel and builds occurrences with the component factory. It then saves
 * them, fires Add notifications and selects them in the system browser. CanExecute and Execute use
 * the same selection and permission checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Component;
using Domain.Services.Systems;
using Frontend.WPF.Dialogs;
using SYVARO.Components.Dialogs.SelectArticleAndSystem;
using SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles.SuggestionList;
using SYVARO.Components.Dialogs.SelectArticleAndSystem.Systems;
using SYVARO.Systems.SystemBrowser;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Language;
using Infrastructure.Extensions;
using IComponentFactory = Domain.Services.Components.IComponentFactory;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace SYVARO.Components.Commands
{
    public class CreateComponentInSystemCommand : MidafenCommand
    {
        /// <summary>
        /// systemFactory is used only on the two occurrence paths, to build a new system around the
        /// selected occurrence.
        /// </summary>
        private readonly ISystemFactory systemFactory;
        private readonly IComponentFactory componentFactory;
        private readonly IProject project;
        private readonly IUser currentUser;
        private readonly IArticleSuggestionsProvider suggestionProvider;
        /// <summary>
        /// executer is used only when rebuilding the occurrence mapper whose lazy relations are
        /// invalidated.
        /// </summary>
        private readonly ISqlExecuter executer;

        public CreateComponentInSystemCommand(Mediator scope, ISystemFactory systemFactory,
                                              IComponentFactory componentFactory, IProject project, IUser currentUser,
                                              IArticleSuggestionsProvider suggestionProvider, ISqlExecuter executer) : base(scope)
        {
            this.systemFactory = systemFactory;
            this.componentFactory = componentFactory;
            this.project = project;
            this.currentUser = currentUser;
            this.suggestionProvider = suggestionProvider;
            this.executer = executer;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_COMPONENT_IN_SYSTEM"); }
        }

        /// <summary>
        /// True only when exactly one occurrence or exactly one system is selected and the user and
        /// selection pass the permission check.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            bool hasValidSelection = HasValidSelection();
            bool hasSufficientPermissions = HasSufficientPermissions();

            return hasValidSelection && hasSufficientPermissions;
        }

        public override void Execute(object parameter)
        {
            // Execute repeats both checks, so a call made while CanExecute would be false does
            // nothing.
            if (!HasValidSelection() || !HasSufficientPermissions()) return;

            // A selected system takes priority; with one system and one occurrence selected, the
            // system path runs.
            if (Scope.For<Domain.System>().Selection.Get().FirstOrDefault() != null)
            {
                CreateOccurenceForSystem();
            }
            else
            {
                Occurrence occurrence = Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
                // Throws ArgumentException if the occurrence selection yields no item.
                ThrowIfNoOccurrenceFound(occurrence);

                // A null or empty RootInSystems sends the occurrence down the path that always
                // creates a new system.
                if ((occurrence.RootInSystems != null) && occurrence.RootInSystems.Any())
                {
                    CreateOccurrenceForOccurrenceWithSystem();
                }
                else
                {
                    CreateOccurrenceForOccurrenceWithoutSystem();
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
                       {
                           new StaticRules.HasAtLeastLimitedEquipmentPermission(currentUser),
                           new StaticRules.HasAtLeastWriteSystemPermission(currentUser)
                       };
        }

        private static void ThrowIfNoOccurrenceFound(Occurrence occurrence)
        {
            if (occurrence == null) throw new ArgumentException("occurrence");
        }

        /// <summary>
        /// The single selected system is the fixed target (SystemPickerRules.Neither), and its
        /// NumberAndName is formatted into the dialog title.
        /// </summary>
        private void CreateOccurenceForSystem()
        {
            Domain.System system = Scope.For<Domain.System>().Selection.Get().First();
            var selectAndCreateModel = new SelectArticleAndSystemViewModel(Scope.Views.DialogOwner,
                                                                           SystemPickerRules.Neither,
                                                                           new List<Domain.System> {system},
                                                                           Language.GetLang("LANG_CREATE_COMPONENT_IN_SYSTEM").FormatWith(system.NumberAndName),
                                                                           suggestionProvider.GenerateParametersFor(system));

            var dialogUtil = new WpfUtilWrapper(Scope.Views.DialogOwner);
            // Cancelling the dialog returns before anything is created.
            if (!dialogUtil.ShowDialog(selectAndCreateModel.View, selectAndCreateModel)) return;

            IList<Article> articles = selectAndCreateModel.ArticleSelector.SelectedArticles;
            IEnumerable<Occurrence> occurrences = componentFactory.CreateComponentsFromArticles(articles, project, system);

            // Refresh runs only if every occurrence saved; with a partial failure, the saved ones
            // still get their Add notification but are not selected.
            if (SaveChanges(occurrences))
            {
                Refresh(occurrences);
            }
        }

        /// <summary>
        /// The dialog offers the systems this occurrence roots (SelectAndCreate) and lets the user
        /// pick one or request a new one.
        /// </summary>
        private void CreateOccurrenceForOccurrenceWithSystem()
        {
            var occurrence = Scope.For<Occurrence>().Selection.Get().First();

            var selectAndCreateModel = new SelectArticleAndSystemViewModel(Scope.Views.DialogOwner,
                                                                           SystemPickerRules.SelectAndCreate,
                                                                           occurrence.RootInSystems,
                                                                           Language.GetLang("LANG_CREATE_COMPONENT_IN_SYSTEM_FOR_COMPONENT").FormatWith(
                                                                               occurrence.Label),
                                                                           suggestionProvider.
                                                                               GenerateParametersFor(occurrence));

            var dialogUtil = new WpfUtilWrapper(Scope.Views.DialogOwner);
            if (!dialogUtil.ShowDialog(selectAndCreateModel.View, selectAndCreateModel)) return;

            Domain.System selectedSystem = selectAndCreateModel.SystemSelector.SelectedSystem;
            // When CreateNewSystem is set, the picked system is replaced by a new one in the
            // current project, named from NewSystemName, with the occurrence as its base
            // component.
            if (selectAndCreateModel.SystemSelector.CreateNewSystem)
            {
                selectedSystem = systemFactory.CreateSystemWithBaseComponent(occurrence,
                                                                             selectAndCreateModel.SystemSelector.NewSystemName,
                                                                             project.Id);
                // A failed system save stops before any component is created or saved.
                if (!SaveChanges(selectedSystem)) return;
            }

            // ToList builds a new list from the selected articles for the factory.
            IEnumerable<Occurrence> occurrences = componentFactory.CreateComponentsFromArticles(
                selectAndCreateModel.ArticleSelector.SelectedArticles.ToList(),
                project, selectedSystem);
            if (SaveChanges(occurrences))
            {
                Refresh(occurrences);
                // After a successful save, the occurrence's lazily loaded relations are
                // invalidated, because new components were added under it.
                ReloadOccurrence(occurrence);
            }
        }

        /// <summary>
        /// The dialog gets no system list (null, OnlyCreate), so a new system is always built from
        /// NewSystemName with the parent occurrence as its base component.
        /// </summary>
        private void CreateOccurrenceForOccurrenceWithoutSystem()
        {
            Occurrence parentOccurrence = Scope.For<Occurrence>().Selection.Get().First();

            var selectAndCreateModel = new SelectArticleAndSystemViewModel(Scope.Views.DialogOwner,
                                                                           SystemPickerRules.OnlyCreate,
                                                                           null, Language.GetLang("LANG_CREATE_COMPONENT_IN_SYSTEM_FOR_COMPONENT").FormatWith(parentOccurrence.Label),
                                                                           suggestionProvider.
                                                                               GenerateParametersFor(parentOccurrence));

            var dialogUtil = new WpfUtilWrapper(Scope.Views.DialogOwner);
            if (!dialogUtil.ShowDialog(selectAndCreateModel.View, selectAndCreateModel)) return;

            Domain.System selectedSystem = systemFactory.CreateSystemWithBaseComponent(parentOccurrence,
                                                                                       selectAndCreateModel.SystemSelector.NewSystemName,
                                                                                       project.Id);
            if (!SaveChanges(selectedSystem)) return;

            IEnumerable<Occurrence> occurrences = componentFactory.CreateComponentsFromArticles(
                selectAndCreateModel.ArticleSelector.SelectedArticles, project, selectedSystem);
            // If the component saves fail, the new system stays saved, but nothing is selected and
            // the parent is not reloaded.
            if (!SaveChanges(occurrences)) return;

            Refresh(occurrences);
            ReloadOccurrence(parentOccurrence);
        }

        /// <summary>
        /// Opens the system browser if it is hidden, selects the given items, and moves focus to
        /// the browser's Occurrence view.
        /// </summary>
        private void Refresh<TItem>(IEnumerable<TItem> dbItem) where TItem : DbParametricItem, new()
        {
            if (!Scope.Views.IsVisible<SystemBrowserViewModel>())
            {
                Scope.Views.Show(typeof(SystemBrowserViewModel));
            }

            Scope.For<TItem>().Selection.Set(dbItem);
            Scope.Focus.Set<SystemBrowserViewModel, Occurrence>();
        }

        /// <summary>
        /// Saves each item with a new persister and fires Add only for items that saved, carrying
        /// on after failures; for example, three items where the second fails give two Add events
        /// and a result of false.
        /// </summary>
        private bool SaveChanges<TItem>(IEnumerable<TItem> dbItems) where TItem : DbParametricItem, new()
        {
            var result = true;
            foreach (TItem dbItem in dbItems)
            {
                bool saveSuccess = new DbItemPersister<TItem>().Save(dbItem);

                if (saveSuccess)
                {
                    Scope.For<TItem>().Add.Fire(new[] { dbItem });
                }

                result &= saveSuccess;
            }

            return result;
        }

        /// <summary>
        /// Single-item form used for a newly created system, with the same rule of firing Add only
        /// on success.
        /// </summary>
        private bool SaveChanges<TItem>(TItem dbItem) where TItem : DbParametricItem, new()
        {
            bool saveSuccess = new DbItemPersister<TItem>().Save(dbItem);

            if (saveSuccess)
            {
                Scope.For<TItem>().Add.Fire(new[] { dbItem });
            }

            return saveSuccess;
        }

        /// <summary>
        /// It is enough for either count to be exactly one; for example, one occurrence plus two
        /// systems is valid, and Execute then takes the system path with the first system.
        /// </summary>
        private bool HasValidSelection()
        {
            bool isAValidSystemSelection = (Scope.For<Domain.System>().Selection.Get().Count == 1);
            return (Scope.For<Occurrence>().Selection.Get().Count == 1) || isAValidSystemSelection;
        }

        /// <summary>
        /// The selection Execute acts on must be writable: the selected systems when any are
        /// selected, otherwise the selected occurrences.
        /// </summary>
        private bool HasSufficientPermissions()
        {
            ReadOnlyCollection<Occurrence> selectedOccurrences = Scope.For<Occurrence>().Selection.Get();
            ReadOnlyCollection<Domain.System> selectedSystem = Scope.For<Domain.System>().Selection.Get();

            // System rights must be exactly Write; any other level fails.
            bool userHasSystemRights = currentUser.SystemRights == PermissionLevel.Write;
            bool hasValidSelectedOccurrence = selectedOccurrences.Any() &&
                                              selectedOccurrences.All(occurrence => !occurrence.IsRelatedDataReadOnly);
            bool hasValidSelectedSystem = selectedSystem.Any() &&
                                          selectedSystem.All(system => !system.IsReadOnly(currentUser));

            // When any system is selected, only the systems decide, and the occurrence flags are
            // ignored.
            bool hasValidSelection = selectedSystem.Any() ? hasValidSelectedSystem : hasValidSelectedOccurrence;
            bool userCanReadArticles = currentUser.EquipmentRights <= PermissionLevel.Read;
            return userHasSystemRights && hasValidSelection && userCanReadArticles;
        }

        /// <summary>
        /// Builds an occurrence mapper for the current project just to invalidate this occurrence's
        /// lazy relations.
        /// </summary>
        private void ReloadOccurrence(Occurrence occurrence)
        {
            var mapperBuilder = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project);
            mapperBuilder.InvalidateLazyRelations(occurrence);
        }
    }
}
