/*
 * Shows the project's article levels as a navigation tree under one project root node. Levels are
 * loaded off the UI thread through the async helper, then nested by ParentId and sorted by Number
 * before the earlier selection is restored. Global add and delete events for article levels
 * trigger a full reload, while edit events only refresh the edited nodes. Selection syncing with
 * the scope's project and article-level selections goes through the SelectionPreserver built in
 * the constructor.
 */
namespace SYVARO.Articles.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Articles;
    using Desktop.Common.Navigation;
    using Desktop.Common.Notification;

    using Domain;
    using Domain.Services;

    using Frontend.Controls.WPF.TreeView;
    using Frontend.WPF.DragAndDrop;
    using Frontend.WPF.Multithreading;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.ORM;

    using SYVARO.Articles.Commands;
    using SYVARO.Articles.Views;
    using ArticleLevel = Domain.ArticleLevel;

    public class ArticleLevelTreeViewModel : BaseNavigationPaneViewModel<ProjectBase, ArticleLevel, ArticleLevelTreeView>
    {
        private readonly IArticleLevelDragAndDropManager dragAndDropManager;

        private readonly ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider;

        private readonly IAsyncHelper asyncHelper;

        public ArticleLevelTreeViewModel(Mediator scope, IArticleLevelDragAndDropManager dragAndDropManager, ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider, IAsyncHelper asyncHelper)
            : base(new ArticleLevelTreeView(), scope, ProjectBase.CurrentInstance)
        {
            this.dragAndDropManager = dragAndDropManager;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.asyncHelper = asyncHelper;

            // The first callback selects the RootModel node of the current tree source and hands
            // that selection to SetRootNodeSelection; First throws if the source holds no
            // RootModel item, so it needs a populated tree. The second callback writes a given
            // list of items straight into the tree selection.
            this.SelectionPreserver = new SelectionPreserver<ProjectBase, ArticleLevel>(
                scope,
                () =>
                    {
                        var source = (RootModel)this.TreeView.Source.First(tvi => tvi.Item.GetType() == typeof(RootModel)).Item;
                        this.TreeView.Selection = new List<RootModel> { source };

                        this.SetRootNodeSelection(this.TreeView.Selection);
                    },
                selectedItems => { this.TreeView.Selection = selectedItems; });
        }

        public override bool IsDefault
        {
            get
            {
                return true;
            }
        }

        protected sealed override string PaneName
        {
            get
            {
                return Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_LEVEL");
            }
        }

        protected override void OnUpdateTreeViewSource()
        {
            // Captured by both delegates: the background delegate replaces it with the loaded
            // levels, and the completion delegate reads it only after that has run.
            IList<ArticleLevel> levels = new List<ArticleLevel>();

            this.asyncHelper.Async(
                this.View,
                () =>
                    {
                        // All levels are fetched in one call, with the runtime attribute from
                        // GetChildArticleLevelCount, so the tree below is assembled in memory.
                        var builder = DbItemMapperBuilder.Create<ArticleLevel>().WithRuntimeAttribute(new ArticleLevelMapper().GetChildArticleLevelCount());
                        levels = builder.GetAllItems();
                    },
                () =>
                    {
                        System.Func<ArticleLevel, string> descriptionFunc = treeItemViewModel => treeItemViewModel.NumberAndName;
                        // Search matches a case-sensitive substring of Name or the whole Number:
                        // term "12" hits Number "12" but not "120", and hits any Name containing
                        // "12".
                        System.Func<ArticleLevel, string, bool?> searchFunc = (x, term) => x.Name.Contains(term) || x.Number == term;

                        var currentProject = ProjectBase.CurrentInstance;

                        // Top-level nodes are levels with a null ParentId; RecursiveChildren then
                        // picks, for each node x, the levels whose ParentId equals x.Id, so a
                        // level whose parent is not in the loaded list is never reached. Every
                        // depth is ordered by Number and gets the same label, search and
                        // drag-and-drop setup.
                        var tvm = RootTreeItemViewModel.Create(
                                currentProject.Name,
                                () => levels.Where(x => x.ParentId == null).OrderBy(x => x.Number).ToTreeView(null)
                                    .WithLabel(descriptionFunc)
                                    .SearchBy(searchFunc)
                                    .DragAndDrop(this.dragAndDropManager)
                                    .RecursiveChildren(x => levels.Where(l => l.ParentId == x.Id).OrderBy(y => y.Number).ToTreeView(null).WithLabel(descriptionFunc).SearchBy(searchFunc).DragAndDrop(this.dragAndDropManager)))
                            .ToList();

                        this.TreeView.Source = tvm;
                        // Selection is restored only after the new source is set, so it is matched
                        // against nodes of the rebuilt tree.
                        this.RestoreSelection();
                    });
        }

        protected override void SetTreeSelectionToGlobalSelection()
        {
            // Project selection is checked first, so when both the project and article levels have
            // selected items the root node wins; with neither, the tree selection stays as it is.
            if (this.Scope.For<ProjectBase>().Selection.Get().Any())
            {
                this.TreeView.Selection = new List<RootModel> { new RootModel() };
                return;
            }

            if (this.Scope.For<ArticleLevel>().Selection.Get().Any())
            {
                this.TreeView.Selection = new List<ArticleLevel>(this.Scope.For<ArticleLevel>().Selection.Get());
            }
        }

        protected override void OnSubscribeToGlobalEvents()
        {
            base.OnSubscribeToGlobalEvents();

            // Adds and deletes change which nodes exist, so they rebuild the whole tree; edits
            // keep the structure and only refresh the edited nodes in place.
            this.Scope.For<ArticleLevel>().Add.After += al => this.ReloadData();
            this.Scope.For<ArticleLevel>().Delete.After += al => this.ReloadData();
            this.Scope.For<ArticleLevel>().Edit.After += list => this.Refresh(list);
        }

        protected override void OnUnsubscribeToGlobalEvents()
        {
            base.OnUnsubscribeToGlobalEvents();

            this.Scope.For<ArticleLevel>().Add.After.RemoveHandler(al => this.ReloadData());
            this.Scope.For<ArticleLevel>().Delete.After.RemoveHandler(al => this.ReloadData());
            this.Scope.For<ArticleLevel>().Edit.After.RemoveHandler(this.Refresh);
        }

        protected override TreeViewWidgetViewModel OnCreateTreeWidgetViewModel()
        {
            // The widget starts with no items; OnUpdateTreeViewSource fills it later, and its
            // context menus come from the injected provider.
            return new TreeViewWidgetViewModel(
                new TreeViewWidgetView(),
                new List<ITreeItemViewModel>(),
                UseVirtualization.Yes,
                true,
                this.contextMenuItemsProvider);
        }

        private void Refresh(IEnumerable<ArticleLevel> list)
        {
            list.ForEach(this.Update);
        }

        private void Update(ArticleLevel level)
        {
            this.TreeView.RefreshItem(level);
        }
    }
}
