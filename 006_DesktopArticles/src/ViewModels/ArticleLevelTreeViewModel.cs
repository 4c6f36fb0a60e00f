/*
 * A navigation tab that shows every article level of the current project as a tree under a root
 * node. Levels are loaded off the UI thread, then nested by ParentId and given labels, search and
 * drag-and-drop. The tab keeps its tree selection in step with the global selections held in the
 * Mediator scope, and it reloads or refreshes when levels are added, deleted or edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Views;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Multithreading;
using Infrastructure.Data;
using Infrastructure.ORM;
using Torvoza.Galtenix.Language;

namespace Desktop.Articles.ViewModels
{
    public class ArticleLevelTreeViewModel : BaseNavigationTabViewModel<ProjectEntity, ArticleLevel, TreeView>
    {
        private readonly IArticleLevelDragAndDropManager dragAndDropManager;
        private readonly ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider;
        private readonly IAsyncHelper asyncHelper;
        private readonly IDbItemMapper<ArticleLevel> dbItemMapper;
        private readonly ISqlExecuter sqlExecuter;

        public ArticleLevelTreeViewModel(Mediator scope, IArticleLevelDragAndDropManager dragAndDropManager, ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider, IAsyncHelper asyncHelper, IProjectService projectService, IPerspectiveModule currentPerspective, IDbItemMapper<ArticleLevel> dbItemMapper, ISqlExecuter sqlExecuter) : base(new TreeView(), scope, projectService.GetCurrentProjectEntity(), currentPerspective)
        {
            this.dragAndDropManager = dragAndDropManager;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.asyncHelper = asyncHelper;
            this.dbItemMapper = dbItemMapper;
            this.sqlExecuter = sqlExecuter;
            // The first delegate selects the RootModel item from the current tree source, and
            // First throws if there is none. The second applies a given list of items as the tree
            // selection.
            this.SelectionPreserver = new SelectionPreserver<ProjectEntity, ArticleLevel>(scope, () =>
            {
                RootModel root = (RootModel)this.TreeView.Source.First(tvi => tvi.Item is RootModel).Item;
                this.TreeView.Selection = new List<RootModel> { root };
            }, selectedItems =>
            {
                this.TreeView.Selection = selectedItems;
            });
        }

        public static string PaneTitle => Language.GetLang("LANG_ARTICLE_LEVEL");

        public override bool IsDefault => true;
        protected sealed override string PaneName => PaneTitle;

        protected override void OnUpdateTreeViewSource()
        {
            // The first lambda assigns this captured list on the background step, and the
            // completion lambda reads it afterwards.
            IList<ArticleLevel> levels = new List<ArticleLevel>();
            asyncHelper.Async(this.View, () =>
            {
                // The child-level count is added as a runtime attribute, so each loaded level
                // carries it for later checks.
                levels = new DbItemMapperBuilderBase<ArticleLevel>(this.dbItemMapper, this.sqlExecuter)
                    .WithRuntimeAttribute(new ArticleLevelMapper().GetChildArticleLevelCount())
                    .GetAllItems();
            }, () =>
            {
                Func<ArticleLevel, string> descriptionFunc = x => x.NumberAndName;
                // Name and Description match case-insensitively by substring under the current
                // culture. Number must equal the already lowercased term exactly. For example,
                // "Pump" becomes "pump", which matches a Name of "Water Pump".
                Func<ArticleLevel, string, bool?> searchFunc =
                    (x, term) =>
                    {
                        term = term.ToLower(System.Globalization.CultureInfo.CurrentCulture);
                        return (x.Name?.ToLower(System.Globalization.CultureInfo.CurrentCulture).Contains(term) == true) ||
                               (x.Number == term) ||
                               (x.Description?.ToLower(System.Globalization.CultureInfo.CurrentCulture).Contains(term) == true);
                    };

                // Top-level levels (ParentId null) are sorted by Number under the root node. Each
                // item's children are the levels whose ParentId equals its Id, also sorted by
                // Number and configured the same way, to any depth.
                var viewModels = RootTreeItemViewModel.Create(this.RootNode.Name, () => levels
                        .Where(x => x.ParentId == null)
                        .OrderBy(x => x.Number)
                        .ToTreeView()
                        .WithLabel(descriptionFunc)
                        .SearchBy(searchFunc)
                        .DragAndDrop(this.dragAndDropManager)
                        .RecursiveChildren(x => levels
                            .Where(l => l.ParentId == x.Id)
                            .OrderBy(y => y.Number)
                            .ToTreeView()
                            .WithLabel(descriptionFunc)
                            .SearchBy(searchFunc)
                            .DragAndDrop(this.dragAndDropManager)))
                    .ToList();
                this.TreeView.Source = viewModels;
            });
        }

        /// <summary>
        /// Priority order: selected article levels are mirrored directly, a selected project
        /// selects the root, and with no article or occurrence selection the saved selection is
        /// restored. Otherwise the tree is left as it is.
        /// </summary>
        protected override void SetTreeSelectionToGlobalSelection()
        {
            if (this.Scope.For<ArticleLevel>().Selection.Get().Any())
            {
                this.TreeView.Selection = new List<ArticleLevel>(this.Scope.For<ArticleLevel>().Selection.Get());
            }
            else if (this.Scope.For<ProjectEntity>().Selection.Get().Any())
            {
                this.TreeView.Selection = new List<RootModel> { RootModel.Instance };
            }
            else if (!this.Scope.For<Article>().Selection.Get().Any() &&
                     !this.Scope.For<Occurrence>().Selection.Get().Any())
            {
                this.RestoreSelection();
            }
        }

        /// <summary>
        /// Adds and deletes trigger a full ReloadData. Edits go through Refresh.
        /// </summary>
        protected override void OnSubscribeToGlobalEvents()
        {
            base.OnSubscribeToGlobalEvents();

            this.Scope.For<ArticleLevel>().Add.After += this.AfterAddArticleLevel;
            this.Scope.For<ArticleLevel>().Delete.After += this.AfterDeleteArticleLevel;
            this.Scope.For<ArticleLevel>().Edit.After += this.Refresh;
        }

        /// <summary>
        /// Handlers are removed in reverse order of subscription, before the base unsubscribes its
        /// own.
        /// </summary>
        protected override void OnUnsubscribeToGlobalEvents()
        {
            this.Scope.For<ArticleLevel>().Edit.After.RemoveHandler(this.Refresh);
            this.Scope.For<ArticleLevel>().Delete.After.RemoveHandler(this.AfterDeleteArticleLevel);
            this.Scope.For<ArticleLevel>().Add.After.RemoveHandler(this.AfterAddArticleLevel);

            base.OnUnsubscribeToGlobalEvents();
        }

        /// <summary>
        /// This widget uses virtualization and carries the context menu provider, unlike the picker
        /// dialog's widget.
        /// </summary>
        protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            return new TreeViewWidgetViewModel(
                new TreeViewWidgetView(),
                new List<ITreeItemViewModel>(),
                UseVirtualization.Yes,
                true,
                this.contextMenuItemsProvider);
        }

        private void AfterDeleteArticleLevel(IList<ArticleLevel> obj)
        {
            ReloadData();
        }

        private void AfterAddArticleLevel(IList<ArticleLevel> obj)
        {
            ReloadData();
        }
    }
}
