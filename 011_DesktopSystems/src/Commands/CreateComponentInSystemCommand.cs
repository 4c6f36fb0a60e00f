/*
 * Creates new components from chosen articles inside a system, starting from a single selected
 * system or a single selected occurrence. With a system selected, the dialog is limited to that
 * system. With an occurrence that is root in systems, the user picks one of those systems or
 * creates a new one. An occurrence that is root in no system always gets a new system with itself
 * as base component. After the saves, each saved item raises an Add event, the system list is
 * shown with the new components selected, and for the occurrence paths the occurrence's lazy
 * relations are invalidated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs.SelectArticleAndSystem;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Articles.SuggestionList;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Systems;
using Desktop.Common.MainViews;
using Desktop.Common.Systems.SystemBrowser;
using Desktop.Systems.Lists;
using Domain;
using Domain.Services.Components;
using Domain.Services.Systems;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using System.Windows.Interop;
using System.Windows;
using Torvoza.Galtenix.Language;
using IComponentFactory = Domain.Services.Components.IComponentFactory;

namespace Desktop.Systems.Commands
{
    public class CreateComponentInSystemCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly ISystemFactory systemFactory;
        private readonly IComponentFactory componentFactory;
        private readonly IProject project;
        /// <summary>
        /// Supplies SystemRights and EquipmentRights for the permission checks and is handed to the
        /// static permission rules.
        /// </summary>
        private readonly IUserPermission currentUser;
        private readonly IArticleSuggestionsProvider suggestionProvider;
        private readonly ISqlExecuter executer;
        private readonly IPerspectiveModule module;
        private readonly IDbItemPersisterFactory itemPersisterFactory;
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;

        public CreateComponentInSystemCommand(Mediator scope,
                                              GetMainWindow getMainWindow,
                                              ISystemFactory systemFactory,
                                              IComponentFactory componentFactory,
                                              IProject project,
                                              IUserPermission currentUser,
                                              IArticleSuggestionsProvider suggestionProvider,
                                              ISqlExecuter executer,
                                              IPerspectiveModule module,
                                              IDbItemPersisterFactory itemPersisterFactory,
                                              Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory,
                                              IDbItemBuilderFactory dbItemMapperBuilderFactory)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.systemFactory = systemFactory;
            this.componentFactory = componentFactory;
            this.project = project;
            this.currentUser = currentUser;
            this.suggestionProvider = suggestionProvider;
            this.executer = executer;
            this.module = module;
            this.itemPersisterFactory = itemPersisterFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;

            // Both selections are watched because either one can make the command available.
            this.RefreshCanExecuteWhenSelectionChange<Domain.System>();
            this.RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_COMPONENT_IN_SYSTEM"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var hasValidSelection = this.HasValidSelection();
            var hasSufficientPermissions = this.HasSufficientPermissions();

            // Both checks are always evaluated; the result is true only if both pass.
            return hasValidSelection && hasSufficientPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (!this.HasValidSelection() || !this.HasSufficientPermissions())
            {
                return;
            }

            // A selected system takes precedence: when one is present, the system branch runs and
            // the occurrence selection is ignored.
            if (this.Scope.For<Domain.System>().Selection.Get().FirstOrDefault() != null)
            {
                this.CreateOccurenceForSystem();
                return;
            }

            var selectedOccurence = this.Scope.For<Occurrence>().Selection.Get().FirstOrDefault();
            // Throws ArgumentException when neither a system nor an occurrence is selected at this
            // point.
            ThrowIfNoOccurrenceFound(selectedOccurence);

            // The null-conditional check lets an occurrence with a null RootInSystems take the
            // path that creates a new system.
            if (selectedOccurence?.RootInSystems != null &&
                selectedOccurence.RootInSystems.Any())
            {
                this.CreateOccurrenceForOccurrenceWithSystem();
            }
            else
            {
                this.CreateOccurrenceForOccurrenceWithoutSystem();
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // These static rules require at least limited equipment rights and write rights on
            // systems; HasSufficientPermissions repeats both and adds the read-only checks that
            // depend on the selection.
            return new List<IStaticPermissionCheck>
            {
                new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(this.currentUser),
                new Desktop.Common.Commands.StaticRules.HasAtLeastWriteSystemPermission(this.currentUser),
            };
        }

        private static void ThrowIfNoOccurrenceFound(Occurrence occurrence)
        {
            if (occurrence == null)
            {
                throw new ArgumentException("occurrence");
            }
        }

        private void CreateOccurenceForSystem()
        {
            var selectedSystem = this.Scope.For<Domain.System>().Selection.Get().First();

            // OnlySelect, with a list holding only the selected system, keeps the target fixed, so
            // the dialog's system picker is never read afterwards.
            var articleAndSystemDialog = new SelectArticleAndSystemViewModel(
                this.getMainWindow.Invoke(),
                SystemPickerRules.OnlySelect,
                new List<Domain.System> { selectedSystem },
                Language.GetLang("LANG_CREATE_COMPONENT_IN_SYSTEM").FormatWith(selectedSystem.NumberAndName),
                this.suggestionProvider.GenerateParametersFor(selectedSystem),
                this.columnBuilderFactory,
                this.dbItemMapperBuilderFactory);

            var wpfUtilWrapper = new WpfUtilWrapper();

            // A cancelled or declined dialog returns before anything is created.
            if (!wpfUtilWrapper.ShowDialog(articleAndSystemDialog.View, articleAndSystemDialog))
            {
                return;
            }

            var selectedArticles = articleAndSystemDialog.ArticleSelector.SelectedArticles;

            var occurrences = this.componentFactory.CreateComponentsFromArticles(selectedArticles, this.project, selectedSystem);

            if (this.SaveChanges(occurrences))
            {
                this.Refresh(occurrences);
            }
        }

        private void CreateOccurrenceForOccurrenceWithSystem()
        {
            var selectedOccurrence = this.Scope.For<Occurrence>().Selection.Get().First();
            // SelectAndCreate offers the systems this occurrence is root in and also allows naming
            // a new one.
            var articleAndSystemDialog = new SelectArticleAndSystemViewModel(
                this.getMainWindow.Invoke(),
                SystemPickerRules.SelectAndCreate,
                selectedOccurrence.RootInSystems,
                Language.GetLang("LANG_CREATE_COMPONENT_IN_SYSTEM_FOR_COMPONENT").FormatWith(selectedOccurrence.Label),
                this.suggestionProvider.GenerateParametersFor(selectedOccurrence),
                this.columnBuilderFactory,
                this.dbItemMapperBuilderFactory);

            var wpfUtilWrapper = new WpfUtilWrapper();

            if (!wpfUtilWrapper.ShowDialog(articleAndSystemDialog.View, articleAndSystemDialog))
            {
                return;
            }

            var selectedSystem = articleAndSystemDialog.SystemSelector.SelectedSystem;

            // A new system is built with the selected occurrence as base component and saved
            // before any component is created; if that save fails, no component is made.
            if (articleAndSystemDialog.SystemSelector.CreateNewSystem)
            {
                selectedSystem =
                    this.systemFactory.CreateSystemWithBaseComponent(
                        selectedOccurrence,
                        articleAndSystemDialog.SystemSelector.NewSystemName,
                        this.project.Id);

                if (!this.SaveChanges(selectedSystem))
                {
                    return;
                }
            }

            var occurrences = this.componentFactory.CreateComponentsFromArticles(
                articleAndSystemDialog.ArticleSelector.SelectedArticles.ToList(),
                this.project,
                selectedSystem);

            // If any component fails to save, the refresh and the occurrence reload are skipped,
            // although the components that did save have already raised their Add events.
            if (!this.SaveChanges(occurrences))
            {
                return;
            }

            this.Refresh(occurrences);
            // Runs only after all components saved, so the occurrence's cached relations are
            // invalidated to account for the new system and components.
            this.ReloadOccurrence(selectedOccurrence);
        }

        private void CreateOccurrenceForOccurrenceWithoutSystem()
        {
            var selectedOccurrence = this.Scope.For<Occurrence>().Selection.Get().First();
            // OnlyCreate with no candidate systems: the dialog can only name a new system, and
            // NewSystemName is used without checking SelectedSystem.
            var articleAndSystemDialog = new SelectArticleAndSystemViewModel(
                this.getMainWindow.Invoke(),
                SystemPickerRules.OnlyCreate,
                null,
                Language.GetLang("LANG_CREATE_COMPONENT_IN_SYSTEM_FOR_COMPONENT").FormatWith(selectedOccurrence.Label),
                this.suggestionProvider.GenerateParametersFor(selectedOccurrence),
                this.columnBuilderFactory,
                this.dbItemMapperBuilderFactory);

            var wpfUtilWrapper = new WpfUtilWrapper();

            if (!wpfUtilWrapper.ShowDialog(articleAndSystemDialog.View, articleAndSystemDialog))
            {
                return;
            }

            // Created here with no branch because this path always needs a new system rooted at
            // the occurrence.
            var selectedSystem =
                this.systemFactory.CreateSystemWithBaseComponent(
                    selectedOccurrence,
                    articleAndSystemDialog.SystemSelector.NewSystemName,
                    this.project.Id);

            if (!this.SaveChanges(selectedSystem))
            {
                return;
            }

            var occurrences = this.componentFactory.CreateComponentsFromArticles(
                articleAndSystemDialog.ArticleSelector.SelectedArticles,
                this.project,
                selectedSystem);

            if (!this.SaveChanges(occurrences))
            {
                return;
            }

            this.Refresh(occurrences);
            this.ReloadOccurrence(selectedOccurrence);
        }


        private void Refresh<TItem>(IEnumerable<TItem> dbItem)
            where TItem : DbParametricItem, new()
        {
            // Opens the system list if it is hidden, so setting the selection and focus afterwards
            // has a visible target.
            if (!this.module.Views.IsVisible<SystemListViewModel>())
            {
                module.Views.Show(typeof(SystemListViewModel));
            }

            this.Scope.For<TItem>().Selection.Set(dbItem);
            // Focus moves to occurrences in the system list, so commands keyed to occurrence focus
            // react to the new components.
            this.Scope.Focus.Set<SystemListViewModel, Occurrence>();
        }

        /// <summary>
        /// Saving continues after a failure, and the result is the AND of all saves: with three
        /// items where the second fails, the first and third are saved and announced, and the
        /// method returns false.
        /// </summary>
        private bool SaveChanges<TItem>(IEnumerable<TItem> dbItems)
            where TItem : DbParametricItem, new()
        {
            bool result = true;

            foreach (var dbItem in dbItems)
            {
                var success = this.itemPersisterFactory.Get<TItem>().Save(dbItem);

                if (success)
                {
                    // Only saved items raise the Add event, so views never receive items that are
                    // not in the database.
                    this.Scope.For<TItem>().Add.FireAfter(dbItem);
                }

                result &= success;
            }

            return result;
        }

        private bool SaveChanges<TItem>(TItem dbItem)
            where TItem : DbParametricItem, new()
        {
            var success = this.itemPersisterFactory.Get<TItem>().Save(dbItem);

            if (success)
            {
                this.Scope.For<TItem>().Add.FireAfter(dbItem);
            }

            return success;
        }

        private bool HasValidSelection()
        {
            var hasSystemSelection = this.Scope.For<Domain.System>().Selection.Get().Count == 1;
            var hasOccurenceSelection = this.Scope.For<Occurrence>().Selection.Get().Count == 1;

            // Exactly one item of either kind is enough; two systems with no occurrence selected
            // fail this check.
            return hasOccurenceSelection || hasSystemSelection;
        }

        private bool HasSufficientPermissions()
        {
            var occurences = this.Scope.For<Occurrence>().Selection.Get();
            var systems = this.Scope.For<Domain.System>().Selection.Get();

            var hasSystemWritePermission = this.currentUser.SystemRights == PermissionLevel.Write;

            // True only when at least one occurrence is selected and none has read-only related
            // data; an empty selection gives false.
            var hasAnyNonRelatedDataReadOnlyOccurrenceSelected =
                occurences.Any() && occurences.All(occurrence => !occurrence.IsRelatedDataReadOnly);

            // Same pattern for systems: at least one selected, and none read-only for this user.
            var hasAnyNonReadOnlySystemsSelected =
                systems.Any() && systems.All(system => !system.IsReadOnly(this.currentUser));

            // Passes when EquipmentRights compares less than or equal to Limited in the
            // PermissionLevel ordering.
            var hasEquipmentLimitedOrBetterWritePermission =
                this.currentUser.EquipmentRights <= PermissionLevel.Limited;

            // System write rights and the equipment level are both required, and the selection
            // Execute acts on must be writable: the systems when any are selected, else the occurrences.
            return (hasSystemWritePermission && (systems.Any() ? hasAnyNonReadOnlySystemsSelected :
                hasAnyNonRelatedDataReadOnlyOccurrenceSelected)) && hasEquipmentLimitedOrBetterWritePermission;
        }

        private void ReloadOccurrence(Occurrence occurrence)
        {
            // A new occurrence mapper builder is created for each call from the mapper manager,
            // the executer and the project.
            var occurenceMapperBuilderFactory = new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, project);
            occurenceMapperBuilderFactory.InvalidateLazyRelations(occurrence);
        }
    }
}
