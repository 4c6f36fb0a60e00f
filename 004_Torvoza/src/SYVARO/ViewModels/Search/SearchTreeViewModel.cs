/*
 * Builds a selection tree of parent items (TTree) with their leaf entities (TEntity) and reports
 * what the user picks through weak events. The constructor wires the view's double-click, builds
 * the items eagerly or lazily, wraps them in a tree widget and then listens for selection changes.
 * Both builders read the parent rows from options.Parents.Source() once. They then start from the
 * root-level rows and attach, under each parent, its child parents followed by its filtered
 * leaves. Every item view built here routes its double-click to OnDoubleClick, which fires
 * AddToList only for a selected leaf entity.
 */
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;
using PGK.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using SYVARO.Views.Search;

namespace SYVARO.ViewModels.Search
{
    /// <summary>
    /// Both type arguments derive from DbParametricItem, so they are reference types; this lets the
    /// code below use `as TEntity` and treat default(TEntity) as null.
    /// </summary>
    public class SearchTreeViewModel<TTree, TEntity> : ViewModelBase<SearchTreeView>
        where TTree : DbParametricItem, new()
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Any loadingStrategy other than Lazy takes the eager builder.
        /// </summary>
        public SearchTreeViewModel(SearchTreeView view, TreeListSelectionDialogParameters<TTree, TEntity> options, TreeLoadingStrategy loadingStrategy = TreeLoadingStrategy.Lazy)
            : base(view)
        {
            // The events are created before the tree exists, so no selection callback can reach an
            // unset event field.
            SelectedTEntityChanged = new WeakEvent<TEntity>();
            SelectedTTreeChanged = new WeakEvent<TTree>();
            AddToList = new WeakEvent<TEntity>();

            // Double-clicks on the view itself and on every item view built below go to the same
            // handler, which reads Tree.Selection rather than the clicked item.
            View.OnDoubleClick += OnDoubleClick;

            IEnumerable<ITreeItemViewModel> items = loadingStrategy == TreeLoadingStrategy.Lazy
                ? LazyCreateTreeItemViewModels(options)
                : CreateTreeItemViewModels(options);

            // The widget gets the default UseVirtualization value, and options.HasSearch is passed
            // through to the widget unchanged.
            Tree = new TreeViewWidgetViewModel(new TreeViewWidgetView(), items, default(UseVirtualization), options.HasSearch);
            // The handler is attached only after Tree is assigned, so building the items raises no
            // selection events here.
            Tree.SelectionChanged += OnTreeSelectionChanged;
        }

        public WeakEvent<TEntity> SelectedTEntityChanged;
        public WeakEvent<TTree> SelectedTTreeChanged;
        /// <summary>
        /// Subscribers receive the entity picked by double-click, not by plain selection.
        /// </summary>
        public WeakEvent<TEntity> AddToList;

        public TreeViewWidgetViewModel Tree { get; private set; }

        /// <summary>
        /// Only the first SearchTreeItemContainer in the selection counts, and other objects are
        /// ignored. When TTree and TEntity are the same type, every model passes the TEntity test
        /// first, so SelectedTTreeChanged never fires. Selecting a parent does not clear the
        /// entity, so entity listeners keep their last value until an empty or unmatched selection
        /// sends null.
        /// </summary>
        public void OnTreeSelectionChanged(IEnumerable<object> items)
        {
            SearchTreeItemContainer<TTree, TEntity> firstOrDefault = items.OfType<SearchTreeItemContainer<TTree, TEntity>>().FirstOrDefault();

            if (firstOrDefault != null && firstOrDefault.Model is TEntity)
            {
                SelectedTEntityChanged.Fire(((TEntity)firstOrDefault.Model));
            }
            else if (firstOrDefault != null && firstOrDefault.Model is TTree)
            {
                SelectedTTreeChanged.Fire(((TTree)firstOrDefault.Model));
            }
            else
            {
                // Reached for an empty selection or a model of neither type; default(TEntity) is
                // null here.
                SelectedTEntityChanged.Fire(default(TEntity));
            }
        }

        /// <summary>
        /// Eager builder: RecursiveChildren is used instead of LazyRecursiveChildren, and no level
        /// is marked Lazy.
        /// </summary>
        private IEnumerable<ITreeItemViewModel> CreateTreeItemViewModels(TreeListSelectionDialogParameters<TTree, TEntity> options)
        {
            // The same source sequence is filtered again for each node to find that node's
            // children.
            var treeItems = options.Parents.Source();

            Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> treeItemsFactory = (x) =>
            {
                SearchTreeItemView view = new SearchTreeItemView();
                view.DoubleClick += OnDoubleClick;
                return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
            };

            var articleTreeViewItemsFactory = ArticlesTreeViewFactory(options);

            // Leaves come from LeavesFilterFunc on the parent model. When LimitToList has entries,
            // only leaves it contains are kept. For example, leaves {A, B, C} with LimitToList {B}
            // yield {B}. An empty LimitToList returns the filter result untouched.
            Func<SearchTreeItemContainer<TTree, TEntity>, IList<TEntity>> leavesFunc = (x) =>
            {
                // hack to apply leavesfilter only in nessessary case
                if (options.Children.LimitToList.Any())
                {
                    return options.LeavesFilterFunc(((TTree)x.Model)).Where(y => options.Children.LimitToList.Contains(y)).ToList();
                }
                return options.LeavesFilterFunc(((TTree)x.Model));
            };


            // Root-level parents are picked by RootLevelSelectorPredicate and sorted by
            // SortExpression. Unlike nested parents, they get no WithCount value.
            var result = RootTreeItemViewModel.Create(options.Parents.RootNodeName, () =>
                              treeItems.Where(x => options.Parents.RootLevelSelectorPredicate(x)).OrderBy(x => options.Parents.SortExpression(x))
                              .Select(x => new SearchTreeItemContainer<TTree, TEntity>(x))
                              .ToTreeView(treeItemsFactory)
                              .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
                              .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
                              .RecursiveChildren(x =>
                              {
                                  // A container holding a leaf entity gets no children when the
                                  // two types differ. When they are the same type, every node is
                                  // expanded as a parent.
                                  if (x.Model is TEntity && typeof(TTree) != typeof(TEntity))
                                  {
                                      return new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>(); // project hack for display all articles at root level
                                  }

                                  // From here the model is assumed to be a TTree; a model of any
                                  // other type would make this cast throw.
                                  var treeItem = ((TTree)x.Model);

                                  // List can be empty, because we have project hack
                                  var next = treeItems.Where(l => options.Parents.ChildrenSelectorPredicate(treeItem, l)).ToList();

                                  List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>> items = new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>();
                                  // Child parents are added only when ChildrenSelectorPredicate
                                  // matches some rows. They are sorted, labelled and searchable
                                  // like roots, carry a CountFunc count, and take their leaves as
                                  // direct children.
                                  if (next.Any())
                                  {
                                      items.AddRange(next.OrderBy(y => options.Parents.SortExpression(y))
                                                         .Select(y => new SearchTreeItemContainer<TTree, TEntity>(y))
                                                         .ToTreeView(treeItemsFactory)
                                                         .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
                                                         .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
                                                         .WithCount(y => options.CountFunc.Invoke((TTree)y.Model))
                                                         .Children(z => articleTreeViewItemsFactory(leavesFunc(z)))
                                                      );
                                  }

                                  // Child parents come first, then this node's own leaves, so a
                                  // node with no matching children shows only its leaves.
                                  return items.Concat(
                                              articleTreeViewItemsFactory(leavesFunc(x))
                                              ).ToList();
                              }));

            return result;
        }

        /// <summary>
        /// Same tree shape as the eager builder, but each level is wrapped with Lazy(), and leaves
        /// use the lazy leaf factory. The leaf filter and the child lookup therefore run when a
        /// level is requested rather than up front.
        /// </summary>
        private IEnumerable<ITreeItemViewModel> LazyCreateTreeItemViewModels(TreeListSelectionDialogParameters<TTree, TEntity> options)
        {
            var treeItems = options.Parents.Source();

            Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> treeItemsFactory = (x) =>
            {
                SearchTreeItemView view = new SearchTreeItemView();
                view.DoubleClick += OnDoubleClick;
                return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
            };

            var lazyArticleTreeViewItemsFactory = LazyArticlesTreeViewFactory(options);

            Func<SearchTreeItemContainer<TTree, TEntity>, IList<TEntity>> leavesFunc = (x) =>
            {
                // hack to apply leavesfilter only in nessessary case
                if (options.Children.LimitToList.Any())
                {
                    return options.LeavesFilterFunc(((TTree)x.Model)).Where(y => options.Children.LimitToList.Contains(y)).ToList();
                }
                return options.LeavesFilterFunc(((TTree)x.Model));
            };

            var result = RootTreeItemViewModel.Create(options.Parents.RootNodeName, () =>
                              treeItems.Where(x => options.Parents.RootLevelSelectorPredicate(x)).OrderBy(x => options.Parents.SortExpression(x))
                              .Select(x => new SearchTreeItemContainer<TTree, TEntity>(x))
                              .ToTreeView(treeItemsFactory)
                              .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
                              .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
                              .LazyRecursiveChildren(x =>
                              {
                                  // A leaf entity gets an empty child list here as well, when
                                  // TTree and TEntity differ.
                                  if (x.Model is TEntity && typeof(TTree) != typeof(TEntity))
                                  {

                                      return new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>(); // project hack for display all articles at root level
                                  }

                                  var treeItem = ((TTree)x.Model);

                                  // List can be empty, because we have project hack
                                  var next = treeItems.Where(l => options.Parents.ChildrenSelectorPredicate(treeItem, l)).ToList();

                                  List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>> items = new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>();
                                  if (next.Any())
                                  {
                                      // Nested parents and their leaf children are both marked
                                      // Lazy, matching the outer LazyRecursiveChildren.
                                      items.AddRange(next.OrderBy(y => options.Parents.SortExpression(y))
                                                         .Select(y => new SearchTreeItemContainer<TTree, TEntity>(y))
                                                         .ToTreeView(treeItemsFactory)
                                                         .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
                                                         .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
                                                         .WithCount(y => options.CountFunc.Invoke((TTree)y.Model))
                                                         .Children(z => lazyArticleTreeViewItemsFactory(leavesFunc(z)))
                                                         .Lazy()
                                                      );
                                  }

                                  // The node's own leaves follow its child parents, as in the
                                  // eager builder.
                                  return items.Concat(
                                              lazyArticleTreeViewItemsFactory(leavesFunc(x))
                                              ).ToList();
                              }).Lazy());

            return result;
        }

        /// <summary>
        /// Returns a reusable function that turns a set of leaf entities into tree items. Each item
        /// is sorted by the compiled Children.SortExpression, labelled with
        /// Children.DescriptionFunc and searched with Children.SearchFunc.
        /// </summary>
        private Func<IEnumerable<TEntity>, IEnumerable<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>> ArticlesTreeViewFactory(TreeListSelectionDialogParameters<TTree, TEntity> options)
        {
            Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> articleTreeItemsFactory = (x) =>
            {
                SearchTreeItemView view = new SearchTreeItemView();
                view.DoubleClick += OnDoubleClick;
                return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
            };

            // The sort key comes from compiling the expression inside the key selector, so the key
            // is taken from the compiled delegate for each leaf.
            return x => x
                        .OrderBy(y => options.Children.SortExpression.Compile()(y))
                        .Select(y => new SearchTreeItemContainer<TTree, TEntity>(y))
                        .ToTreeView(articleTreeItemsFactory)
                        .WithLabel(t => options.Children.DescriptionFunc((TEntity)t.Model))
                        .SearchBy((t, s) => options.Children.SearchFunc((TEntity)t.Model, s));
        }


        /// <summary>
        /// Identical to ArticlesTreeViewFactory except that the resulting item sequence is wrapped
        /// with Lazy().
        /// </summary>
        private Func<IEnumerable<TEntity>, IEnumerable<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>> LazyArticlesTreeViewFactory(TreeListSelectionDialogParameters<TTree, TEntity> options)
        {
            Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> articleTreeItemsFactory = (x) =>
            {
                SearchTreeItemView view = new SearchTreeItemView();
                view.DoubleClick += OnDoubleClick;
                return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
            };

            return x => x.OrderBy(y => options.Children.SortExpression.Compile()(y))
                         .Select(y => new SearchTreeItemContainer<TTree, TEntity>(y))
                         .ToTreeView(articleTreeItemsFactory)
                         .WithLabel(t => options.Children.DescriptionFunc((TEntity)t.Model))
                         .SearchBy((t, s) => options.Children.SearchFunc((TEntity)t.Model, s))
                         .Lazy();
        }

        /// <summary>
        /// Acts on the tree's current selection, not on the clicked view, so a double-click with
        /// nothing selected does nothing.
        /// </summary>
        private void OnDoubleClick()
        {
            var selected = Tree.Selection.FirstOrDefault() as SearchTreeItemContainer<TTree, TEntity>;

            if (selected == null)
            {
                return;
            }

            // Double-clicking a parent fires nothing here. When TTree equals TEntity, every node
            // passes this test and can be added.
            if (selected.Model is TEntity)
            {
                AddToList.Fire(selected.Model as TEntity);
            }
        }
    }
}
