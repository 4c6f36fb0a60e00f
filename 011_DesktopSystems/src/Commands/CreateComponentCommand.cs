/*
 * Implements the desktop command that adds components, built from chosen articles, to an existing
 * system or to a new one. The command is enabled only when exactly one system or one occurrence is
 * selected and the user's rights and the selected items' read-only state allow writing.
 * ExecuteCore checks this again, shows the add-component dialog modally and, once the dialog is
 * confirmed, runs Save. Save works in a fixed order: it handles the system first, then any new
 * articles, then the components, and any failed step ends the chain. At the end it raises an edit
 * event for the base occurrence and selects the new components in the components view.
 */
using Desktop.Common.Commands;
using Desktop.Common.Dialogs.Articles;
using Desktop.Common.MainViews;
using Desktop.Systems.AddComponent;
using Desktop.Systems.DialogServices;
using Desktop.Systems.Lists;
using Domain;
using Domain.Services.Systems;
using Frontend.Controls.WPF;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.Resources;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IArticleLevelSelectionDialogService = Desktop.Common.Dialogs.Articles.IArticleLevelSelectionDialogService;
using IItemCache = Domain.Services.IItemCache;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace Desktop.Systems.Commands
{
    public class CreateComponentCommand : DesktopCommand
    {
        private readonly Func<AddComponentViewModel> getDialog;
        private readonly ISystemFactory systemFactory;
        private readonly IComponentFactory componentFactory;
        private readonly IProject project;
        private readonly IUserPermission currentUser;
        private readonly GetMainWindow getMainWindow;
        private readonly OccurrenceMapperBuilder builder;
        private readonly IDbItemPersisterFactory itemPersisterFactory;
        private readonly IArticleLevelSelectionDialogService selectArticleLevelDialogService;
        private readonly IPerspectiveModule module;
        private readonly IDialogHelper dialogHelper;
        private readonly IItemCache itemCache;
        private readonly IArticlePersister articlePersister;

        public CreateComponentCommand(Mediator scope,
            Func<AddComponentViewModel> getDialog,
            ISystemFactory systemFactory,
            IComponentFactory componentFactory,
            IProject project,
            IUserPermission currentUser,
            GetMainWindow getMainWindow,
            OccurrenceMapperBuilder builder,
            IDbItemPersisterFactory itemPersisterFactory,
            IArticleLevelSelectionDialogService selectArticleLevelDialogService,
            IPerspectiveModule module,
            IDialogHelper dialogHelper,
            IItemCache itemCache,
            IArticlePersister articlePersister)
            : base(scope)
        {
            this.getDialog = getDialog;
            this.systemFactory = systemFactory;
            this.componentFactory = componentFactory;
            this.project = project;
            this.currentUser = currentUser;
            this.getMainWindow = getMainWindow;
            this.builder = builder;
            this.itemPersisterFactory = itemPersisterFactory;
            this.selectArticleLevelDialogService = selectArticleLevelDialogService;
            this.module = module;
            this.dialogHelper = dialogHelper;
            this.itemCache = itemCache;
            this.articlePersister = articlePersister;

            // register for changing selection
            RefreshCanExecuteWhenFocusChange();

            // Both HasValidSelection and HasSufficientPermissions read the system and occurrence
            // selections, so CanExecute is recomputed whenever either selection changes.
            RefreshCanExecuteWhenSelectionChange<Domain.System>();
            RefreshCanExecuteWhenSelectionChange<Domain.Occurrence>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_COMPONENT"); }
        }

        /// <summary>
        /// Enabled only when the selection shape and the permission checks both pass; see the two
        /// helpers for the exact rules.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            var hasValidSelection = HasValidSelection();
            var hasSufficientPermissions = HasSufficientPermissions();

            return hasValidSelection && hasSufficientPermissions;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Both conditions are checked again here, so nothing is shown or saved when they no
            // longer hold at execution time.
            if (!HasValidSelection() || !HasSufficientPermissions())
                return;

            var view = new AddComponentView(getMainWindow());
            var dialog = getDialog();

            // When ShowModal returns false, the command ends without saving anything.
            if (!dialogHelper.ShowModal(view, dialog))
                return;

            Save(dialog);
        }

        /// <summary>
        /// Static rights checks: at least limited equipment permission and write permission on
        /// systems.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new StaticRules.HasAtLeastLimitedEquipmentPermission(currentUser),
                new StaticRules.HasAtLeastWriteSystemPermission(currentUser),
            };
        }

        /// <summary>
        /// The order matters: components need the target system, and new articles must be persisted
        /// before components are created from them.
        /// </summary>
        private void Save(AddComponentViewModel dialog)
        {
            Domain.System system;
            // SaveSystem returns true only when adding a newly created system failed, so a true
            // result stops the save.
            if (SaveSystem(dialog, out system))
                return;
            // The selected articles are materialised once, so article saving and component
            // creation receive the same collection.
            var articles = dialog.List.Selection.ToList();
            if (!SaveArticlesIfNeeded(articles))
                return;
            var baseComponent = dialog.BaseOccurrence;
            var savedOccurrences = SaveComponents(baseComponent, articles, system, out bool componentSaveSuccessful);
            if (!componentSaveSuccessful)
                return;
            // Fired only after all components were added successfully, and before the new
            // components are selected.
            Scope.For<Occurrence>().Edit.FireAfter(baseComponent);
            EnsureSelectionInUI(savedOccurrences);
        }

        /// <summary>
        /// Returns true at once when no selected article is new. It returns false when a needed
        /// level is not chosen or when the Add execution fails.
        /// </summary>
        private bool SaveArticlesIfNeeded(IEnumerable<Article> articles)
        {
            var newArticles = articles.Where(a => a.IsNew).AsList();
            if (!newArticles.Any())
                return true;
            foreach (var newArticle in newArticles)
            {
                // An article with neither a level id nor a level object makes the user pick one;
                // the callback assigns it. If Level is still null afterwards, the whole save
                // stops, and levels already assigned to earlier articles stay unsaved.
                if (newArticle.ArticleLevelId == default(int) && newArticle.Level == null)
                {
                    selectArticleLevelDialogService.SelectArticleLevel(l => newArticle.Level = l);
                    if (newArticle.Level == null)
                        return false;
                }
            }
            // The first cached classification type marked as item-number-giving is passed to every
            // article save; FirstOrDefault yields null when the cache holds none.
            var systemClassification = itemCache.Items<ClassificationType>()
                .FirstOrDefault(t => t.IsItemNumberGivingClassification);
            return Scope.For<Article>().Add.Execute(newArticles,
                a => articlePersister.Save(a, systemClassification));
        }

        /// <summary>
        /// When the dialog selects an existing system, that system is returned with false.
        /// Otherwise a new system is built from the base occurrence, the entered name and the
        /// current project id, then added.
        /// </summary>
        private bool SaveSystem(AddComponentViewModel dialog, out Domain.System system)
        {
            if (!dialog.SystemSelector.CreateNewSystem)
            {
                system = dialog.SystemSelector.SelectedSystem;
                return false;
            }
            system = systemFactory.CreateSystemWithBaseComponent(dialog.BaseOccurrence, dialog.SystemSelector.NewSystemName,
                project.Id);
            if (!Scope.For<Domain.System>().Add.Execute(system,
                    o => itemPersisterFactory.Get<Domain.System>().Save(o)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates one set of occurrences from the articles for the given system and saves them
        /// through the occurrence Add pipeline; the success flag reports the pipeline's result.
        /// </summary>
        private IEnumerable<Occurrence> SaveComponents(
            Occurrence baseComponent,
            IEnumerable<Article> articles,
            Domain.System system,
            out bool componentSaveSuccessful)
        {
            var occurrences = componentFactory.CreateComponentsFromArticles(articles, system);

            componentSaveSuccessful = Scope.For<Occurrence>().Add.Execute(occurrences,
                    item =>
                    {
                        // After each occurrence is persisted, the base component's lazy relations
                        // are invalidated; this step is skipped when the dialog has no base
                        // occurrence.
                        if (itemPersisterFactory.Get<Occurrence>().Save(item))
                        {
                            if (baseComponent != null)
                                builder.InvalidateLazyRelations(baseComponent);
                            return true;
                        }
                        return false;
                    });
            // The occurrences are returned even when saving failed; the caller checks the out flag
            // before using them.
            return occurrences;
        }

        /// <summary>
        /// Opens the components view when it is hidden, then selects the given items and moves
        /// focus to occurrences in that view.
        /// </summary>
        private void EnsureSelectionInUI<TItem>(IEnumerable<TItem> dbItem)
            where TItem : DbParametricItem, new()
        {
            if (!module.Views.IsVisible<ComponentsViewModel>())
                module.Views.Show(typeof(ComponentsViewModel));
            Scope.For<TItem>().Selection.Set(dbItem);
            Scope.Focus.Set<ComponentsViewModel, Occurrence>();
        }

        /// <summary>
        /// For example, two selected occurrences together with one selected system still pass,
        /// because the single system satisfies the check.
        /// </summary>
        private bool HasValidSelection()
        {
            var hasValidSystemSelection = Scope.For<Domain.System>().Selection.Get().Count == 1;
            return Scope.For<Occurrence>().Selection.Get().Count == 1 || hasValidSystemSelection;
        }

        /// <summary>
        /// Requires write rights on systems and a writable selection. A writable selection means at
        /// least one selected occurrence whose related data is not read-only, or at least one
        /// selected system, all of them writable for the user. Null entries are ignored, so a
        /// selection of only nulls fails.
        /// </summary>
        private bool HasSufficientPermissions()
        {
            var selectedOccurrences = Scope.For<Occurrence>().Selection.Get().IgnoreNulls().ToList();
            var selectedSystems = Scope.For<Domain.System>().Selection.Get().IgnoreNulls().ToList();

            var hasSystemRights = currentUser.SystemRights == PermissionLevel.Write;

            var hasWriteAccessToOccurrences = selectedOccurrences.Any() && selectedOccurrences.All(occurrence => !occurrence.IsRelatedDataReadOnly);

            var hasWriteAccessToSystems = selectedSystems.Any() && selectedSystems.All(system => !system.IsReadOnly(currentUser));

            var hasLimitedEquipmentRights = currentUser.EquipmentRights <= PermissionLevel.Limited;
            return hasSystemRights && (hasWriteAccessToOccurrences || hasWriteAccessToSystems) &&
                   hasLimitedEquipmentRights;
        }
    }
}
