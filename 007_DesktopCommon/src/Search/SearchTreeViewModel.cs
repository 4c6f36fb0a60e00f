/*
 * Builds a searchable tree of TTree group nodes with TEntity leaves for a selection dialog, and
 * turns tree selection and double-clicks into weak events. The constructor picks eager or lazy
 * construction. Both paths load options.Parents.Source() once, take the root-level items, and for
 * each node list its child group items followed by its filtered leaves. Every item view's
 * DoubleClick and the view's own OnDoubleClick lead to one handler, which reads Tree.Selection.
 * The tree is wired up before the three events are created, so they are null until the constructor
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.ViewModel;

using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Search
{
  public class SearchTreeViewModel<TTree, TEntity> : ViewModelBase<SearchTreeView>
    where TTree : DbParametricItem, new()
    where TEntity : DbParametricItem, new()
  {
    #region Constructors

    public SearchTreeViewModel(SearchTreeView view, TreeListSelectionDialogParameters<TTree, TEntity> options, TreeLoadingStrategy loadingStrategy = TreeLoadingStrategy.Lazy)
      : base(view)
    {
      View.OnDoubleClick += OnDoubleClick;

      IEnumerable<ITreeItemViewModel> treeViewItems;

      // Any strategy other than Lazy falls through to the default branch and builds the whole tree
      // eagerly.
      switch (loadingStrategy)
      {
        case TreeLoadingStrategy.Full:
        default:
        {
          treeViewItems = CreateTreeItemViewModels(options);
          break;
        }
        case TreeLoadingStrategy.Lazy:
        {
          treeViewItems = LazyCreateTreeItemViewModels(options);
          break;
        }
      }
      // options.HasSearch decides whether the widget gets a search box; each node's SearchBy
      // delegate answers the queries.
      Tree = new TreeViewWidgetViewModel(new TreeViewWidgetView(), treeViewItems, UseVirtualization.Yes, options.HasSearch);
      Tree.SelectionChanged += OnTreeSelectionChanged;

      TEntitySelectionChanged = new WeakEvent<TEntity>();

      TTreeSelectionChanged = new WeakEvent<TTree>();

      AddToList = new WeakEvent<TEntity>();
    }

    #endregion

    #region Public Properties

    public TreeViewWidgetViewModel Tree { get; private set; }

    public WeakEvent<TEntity> TEntitySelectionChanged { get; set; }

    public WeakEvent<TTree> TTreeSelectionChanged { get; set; }

    public WeakEvent<TEntity> AddToList { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Only the first SearchTreeItemContainer in the selection counts. An empty selection, or one
    /// with no container, fires TEntitySelectionChanged with null. When TTree and TEntity are the
    /// same type, the TEntity test always matches first, so TTreeSelectionChanged never fires.
    /// </summary>
    public void OnTreeSelectionChanged(IEnumerable<object> items)
    {
      //tree search will return an instance of SearchTreeItemContainer<TTree, TEntity>
      var selectedItem = items.OfType<SearchTreeItemContainer<TTree, TEntity>>().FirstOrDefault();

      if (selectedItem != null && selectedItem.Model is TEntity)
      {
        TEntitySelectionChanged.Fire((TEntity)selectedItem.Model);
      }
      else if (selectedItem != null && selectedItem.Model is TTree)
      {
        TTreeSelectionChanged.Fire((TTree)selectedItem.Model);
      }
      else
      {
        TEntitySelectionChanged.Fire(null);
      }
    }

    /// <summary>
    /// Eager variant. The single Source() result is reused both for the root query and for every
    /// child lookup, so each node's children are found by scanning all loaded items with
    /// ChildrenSelectorPredicate.
    /// </summary>
    private IEnumerable<ITreeItemViewModel> CreateTreeItemViewModels(TreeListSelectionDialogParameters<TTree, TEntity> options)
    {
      var treeItems = options.Parents.Source();

      // Every item view's double-click is routed to OnDoubleClick, so double-clicking any node
      // reaches the same handler as the view's own event.
      Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> treeItemsFactory = x =>
      {
        var view = new SearchTreeItemView();
        view.DoubleClick += OnDoubleClick;
        return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
      };

      var articleTreeViewItemsFactory = ArticlesTreeViewFactory(options);

      // An empty LimitToList means no restriction. If LimitToList holds {A, C} and
      // LeavesFilterFunc returns [A, B, C], the node shows only A and C.
      Func<SearchTreeItemContainer<TTree, TEntity>, IList<TEntity>> leavesFunc = x =>
        {
          if (options.Children.LimitToList.Any())
          {
            return options.LeavesFilterFunc((TTree)x.Model)
              .Where(y => options.Children.LimitToList.Contains(y))
              .ToList();
          }

          return options.LeavesFilterFunc((TTree)x.Model);
        };

      return RootTreeItemViewModel.Create(
        options.Parents.RootNodeName,
        () => treeItems
            .Where(x => options.Parents.RootLevelSelectorPredicate(x))
            .OrderBy(x => options.Parents.SortExpression(x))
            .Select(x => new SearchTreeItemContainer<TTree, TEntity>(x))
            .ToTreeView(treeItemsFactory)
            .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
            .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
            .RecursiveChildren(x =>
                {
                  // Entity leaves get no children. The type check stops this early return when
                  // TTree and TEntity are the same type, because then every model is also a TTree
                  // and must be cast and expanded as a group.
                  if (x.Model is TEntity && typeof (TTree) != typeof (TEntity))
                  {
                    return new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>();
                  }

                  var treeItem = (TTree)x.Model;
                  var entities = treeItems
                    .Where(l => options.Parents.ChildrenSelectorPredicate(treeItem, l))
                    .ToList();

                  var list = new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>();

                  // Child group nodes are built with their own count and leaf children, and they
                  // come before the parent's own leaves in the returned list.
                  if (entities.Any())
                  {
                    list.AddRange(entities
                      .OrderBy(y => options.Parents.SortExpression(y))
                      .Select(y => new SearchTreeItemContainer<TTree, TEntity>(y))
                      .ToTreeView(treeItemsFactory)
                      .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
                      .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
                      .WithCount(y => options.CountFunc((TTree)y.Model))
                      .Children(z => articleTreeViewItemsFactory(leavesFunc(z)))
                      );
                  }

                  // For a node with two child groups and three leaves, the result has five items:
                  // the two groups first, then the three sorted leaves.
                  return list.Concat(articleTreeViewItemsFactory(leavesFunc(x))).ToList();
                }
            )
        );
    }

    /// <summary>
    /// Same construction as CreateTreeItemViewModels. The only differences are the Lazy() calls on
    /// the root, the child groups and the leaf lists.
    /// </summary>
    private IEnumerable<ITreeItemViewModel> LazyCreateTreeItemViewModels(TreeListSelectionDialogParameters<TTree, TEntity> options)
    {
      var treeItems = options.Parents.Source();

      Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> treeItemsFactory = x =>
      {
        var view = new SearchTreeItemView();
        view.DoubleClick += OnDoubleClick;
        return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
      };

      var lazyArticleTreeViewItemsFactory = LazyArticlesTreeViewFactory(options);

      // Same leaf filter as the eager path: a non-empty LimitToList keeps only leaves contained in
      // it.
      Func<SearchTreeItemContainer<TTree, TEntity>, IList<TEntity>> leavesFunc = x =>
      {
        if (options.Children.LimitToList.Any())
        {
          return options.LeavesFilterFunc((TTree)x.Model)
            .Where(y => options.Children.LimitToList.Contains(y))
            .ToList();
        }

        return options.LeavesFilterFunc((TTree)x.Model);
      };

      return RootTreeItemViewModel.Create(
        options.Parents.RootNodeName,
        () => treeItems
            .Where(x => options.Parents.RootLevelSelectorPredicate(x))
            .OrderBy(x => options.Parents.SortExpression(x))
            .Select(x => new SearchTreeItemContainer<TTree, TEntity>(x))
            .ToTreeView(treeItemsFactory)
            .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
            .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
            .LazyRecursiveChildren(x =>
            {
              if (x.Model is TEntity && typeof(TTree) != typeof(TEntity))
              {
                return new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>();
              }

              var treeItem = (TTree)x.Model;
              var entities = treeItems
                .Where(l => options.Parents.ChildrenSelectorPredicate(treeItem, l))
                .ToList();

              var list = new List<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>();

              if (entities.Any())
              {
                list.AddRange(entities
                  .OrderBy(y => options.Parents.SortExpression(y))
                  .Select(y => new SearchTreeItemContainer<TTree, TEntity>(y))
                  .ToTreeView(treeItemsFactory)
                  .WithLabel(y => options.Parents.DescriptionFunc((TTree)y.Model))
                  .SearchBy((y, s) => options.Parents.SearchFunc((TTree)y.Model, s))
                  .WithCount(y => options.CountFunc((TTree)y.Model))
                  .Children(z => lazyArticleTreeViewItemsFactory(leavesFunc(z)))
                  .Lazy()
                  );
              }

              return list.Concat(lazyArticleTreeViewItemsFactory(leavesFunc(x))).ToList();
            })
            .Lazy()
        );
    }

    /// <summary>
    /// Returns a factory that turns a leaf list into sorted, labelled, searchable item view models.
    /// The sort expression is compiled again on every call of the returned function.
    /// </summary>
    private Func<IEnumerable<TEntity>, IEnumerable<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>> ArticlesTreeViewFactory(TreeListSelectionDialogParameters<TTree, TEntity> options)
    {
      Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> articleTreeItemsFactory = x =>
      {
        var view = new SearchTreeItemView();
        view.DoubleClick += OnDoubleClick;
        return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
      };

      // Children must really be a TypeParameters<TEntity>, and its SortExpression an
      // Expression<Func<TEntity, object>>; otherwise these casts throw InvalidCastException when
      // the leaves are built.
      return x => x.OrderBy(((Expression<Func<TEntity, object>>)options.Children.SortExpression).Compile())
             .Select(t => new SearchTreeItemContainer<TTree, TEntity>(t))
             .ToTreeView(articleTreeItemsFactory)
             .WithLabel(t => ((TypeParameters<TEntity>)options.Children).DescriptionFunc((TEntity)t.Model))
             .SearchBy((t, s) => ((TypeParameters<TEntity>)options.Children).SearchFunc((TEntity)t.Model, s));
    }

    /// <summary>
    /// Identical to ArticlesTreeViewFactory except that the resulting leaf items are marked Lazy().
    /// </summary>
    private Func<IEnumerable<TEntity>, IEnumerable<ITreeItemViewModel<SearchTreeItemContainer<TTree, TEntity>>>> LazyArticlesTreeViewFactory(TreeListSelectionDialogParameters<TTree, TEntity> options)
    {
      Func<SearchTreeItemContainer<TTree, TEntity>, SearchTreeItemViewModel<TTree, TEntity>> articleTreeItemsFactory = x =>
      {
        var view = new SearchTreeItemView();
        view.DoubleClick += OnDoubleClick;
        return new SearchTreeItemViewModel<TTree, TEntity>(x, view, options);
      };

      return x => x.OrderBy(((Expression<Func<TEntity, object>>)options.Children.SortExpression).Compile())
             .Select(t => new SearchTreeItemContainer<TTree, TEntity>(t))
             .ToTreeView(articleTreeItemsFactory)
             .WithLabel(t => ((TypeParameters<TEntity>)options.Children).DescriptionFunc((TEntity)t.Model))
             .SearchBy((t, s) => ((TypeParameters<TEntity>)options.Children).SearchFunc((TEntity)t.Model, s))
             .Lazy();
    }

    /// <summary>
    /// Reads the widget's current selection rather than the clicked item, so it relies on the
    /// double-click having selected the item first.
    /// </summary>
    private void OnDoubleClick()
    {
      var selectedItem = Tree.Selection.FirstOrDefault() as SearchTreeItemContainer<TTree, TEntity>;

      if (selectedItem == null)
      {
        return;
      }

      // Double-clicking a group node does nothing. Only entity models are passed to AddToList.
      if (selectedItem.Model is TEntity)
      {
        AddToList.Fire(selectedItem.Model as TEntity);
      }
    }
    #endregion
  }
}
