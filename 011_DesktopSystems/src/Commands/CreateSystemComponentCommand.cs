/*
 * Implements the desktop command that creates a system component from a single selected article
 * level or classification entry. DetermineSelectionGivingEntityType decides which of the two
 * selections drives the command, and CanExecuteCore and ExecuteCore both depend on it. The actual
 * creation is handed to the system-component dialog service. The returned occurrence is then
 * selected and focused in the components view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Systems.DialogServices;
using Desktop.Systems.Lists;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Languages;
using StaticRules = Desktop.Common.Commands.StaticRules;

namespace Desktop.Systems.Commands
{
    public class CreateSystemComponentCommand : DesktopCommand
    {
        private readonly IUserPermission currentUser;
        private readonly IPerspectiveModule module;
        private readonly ISystemComponentDialogService dialogService;
        private readonly DbContextSelectAttributeDefinition childArticleLevelCount;

        public CreateSystemComponentCommand(Mediator scope,
            IUserPermission currentUser,
            ArticleLevelMapper articleLevelMapper,
            IPerspectiveModule module,
            ISystemComponentDialogService dialogService)
            : base(scope)
        {
            this.currentUser = currentUser;
            this.module = module;
            this.dialogService = dialogService;
            // The child-level-count attribute definition is fetched once here and reused by every
            // CanExecuteCore call.
            this.childArticleLevelCount = articleLevelMapper.GetChildArticleLevelCount();

            RefreshCanExecuteWhenFocusChange();
            // CanExecute depends on focus and on both selections, so a change in any of them
            // triggers a refresh.
            RefreshCanExecuteWhenSelectionChange<ClassificationEntry>();
            RefreshCanExecuteWhenSelectionChange<ArticleLevel>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW_SYSTEM_COMPONENT"); }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new StaticRules.HasAtLeastLimitedEquipmentPermission(currentUser),
                new StaticRules.HasAtLeastWriteSystemPermission(currentUser),
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var entityType = DetermineSelectionGivingEntityType();
            if (entityType == typeof(ArticleLevel))
            {
                var selection = Scope.For<ArticleLevel>().Selection.Get();
                var isSingleSelection = selection.Count == 1;
                // An article level without the child-count attribute is rejected before
                // GetAttribute is read. A level qualifies only when that attribute's IntValue is
                // exactly 0, meaning it has no child levels.
                if (!isSingleSelection || !selection.Single().HasAttribute(childArticleLevelCount))
                    return false;
                var childCountAttribute = selection.Single().GetAttribute(childArticleLevelCount);
                var isArticleLevelWithoutChildren = childCountAttribute != null && childCountAttribute.IntValue == 0;
                return isArticleLevelWithoutChildren && isSingleSelection;
            }
            if (entityType == typeof(ClassificationEntry))
            {
                var selection = Scope.For<ClassificationEntry>().Selection.Get();
                var isSingleSelection = selection.Count == 1;
                // All() is true on an empty selection, so an empty selection is rejected only by
                // the single-selection check. A single entry with SubclassificationCount 0 whose
                // type is item-system-number-giving passes.
                var allSelectedEntriesHaveNoSubclassifications = selection.All(e => e.SubclassificationCount == 0);
                bool allSelectedEntriesAreFromItemNumberGivingClassifications = selection.All(e => e.ClassificationType.IsItemSystemNumberGivingClassification);
                return allSelectedEntriesHaveNoSubclassifications && isSingleSelection && allSelectedEntriesAreFromItemNumberGivingClassifications;
            }
            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            var entityType = DetermineSelectionGivingEntityType();
            if (!entityType.HasValue)
                return;
            // The selection is fetched through the runtime entity type and cast to the shared base
            // type. It must contain exactly one non-null item.
            var selection = Scope.For(entityType.Value).Selection.Get().Cast<DbParametricItem>().AsList();
            if (selection.Count != 1 || selection.Single() == null)
                return;
            // Dispatches on the runtime type of the item to the matching dialog-service overload.
            // A null result ends the command without changing the view.
            var occurrence = new SimpleTypeSwitch<DbParametricItem, Occurrence>()
                .Case<ArticleLevel>(articleLevel => dialogService.CreateSystemComponentFor(articleLevel))
                .Case<ClassificationEntry>(classificationEntry => dialogService.CreateSystemComponentFor(classificationEntry))
                .Switch(selection.Single(), "ExecuteCore");
            if (occurrence == null)
                return;
            EnsureSelectionInUI(new[] { occurrence });
        }

        /// <summary>
        /// Shows the components view if it is hidden, then selects the new occurrence and focuses
        /// occurrences there.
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
        /// Focus wins when it is on one of the two known types. Otherwise an article-level
        /// selection beats a classification-entry selection. For example, with no relevant focus
        /// and both selections non-empty, ArticleLevel is returned; with both empty, Nothing is
        /// returned.
        /// </summary>
        private Maybe<Type> DetermineSelectionGivingEntityType()
        {
            var knownSelectionEntityTypes = new List<Type>
            {
                typeof(ArticleLevel),
                typeof(ClassificationEntry),
            };
            var focusedEntityType = Scope.Focus.GetFocusedEntityType();
            if (knownSelectionEntityTypes.Contains(focusedEntityType))
                return focusedEntityType;
            var articleLevelSelection = Scope.For<ArticleLevel>().Selection.Get();
            var classificationEntrySelection = Scope.For<ClassificationEntry>().Selection.Get();
            if (articleLevelSelection.Any())
                return typeof(ArticleLevel);
            if (!classificationEntrySelection.Any())
                return Maybe<Type>.Nothing;
            return typeof(ClassificationEntry);
        }
    }
}
