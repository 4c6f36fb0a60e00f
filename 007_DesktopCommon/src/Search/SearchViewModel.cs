/*
 * Joins the tree and list view models of a search dialog behind one set of list-valued events.
 * Tree events deliver single items, so they are wrapped in one-element lists, while list events
 * already deliver lists. Null entries are removed from every forwarded list, so a null tree item
 * arrives as an empty list. With ListOnly set, only the list part is shown, and it is filled from
 * the children's LimitToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Search
{
	public class SearchViewModel<TTree, TEntity> : ViewModelBase<SearchView> where TTree : DbParametricItem, new() where TEntity : DbParametricItem, new()
	{
		public SearchViewModel(SearchView view, TreeListSelectionDialogParameters<TTree, TEntity> options, bool multiSelection, IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory, IListExporter listExporter, TreeLoadingStrategy loadingStrategy = TreeLoadingStrategy.Lazy) : base(view)
		{
			SelectionChanged = new WeakEvent<IList<TEntity>>();
			TTreeSelectionChanged = new WeakEvent<IList<TTree>>();
			AddToList = new WeakEvent<IList<TEntity>>();

			Tree = new SearchTreeViewModel<TTree, TEntity>(new SearchTreeView(), options, loadingStrategy);
			Tree.TEntitySelectionChanged += x => OnTEntitySelectionChanged(new List<TEntity> { x });
			Tree.TTreeSelectionChanged += x => OnTTreeSelectionChanged(new List<TTree> { x });
			Tree.AddToList += x => OnAddToList(new List<TEntity> { x });

			// The list is built from options.Children, the entity part of the dialog parameters,
			// and takes the multi-selection flag.
			List = new SearchListViewModel<TEntity>(new SearchListView(), options.Children, columnBuilderFactory, propertyMapperFactory, multiSelection, listExporter);
			List.SelectionChanged += OnTEntitySelectionChanged;
			List.AddToList += OnAddToList;

			if (options.ListOnly)
			{
				View.ShowListOnly();
				List.SetList(options.Children.LimitToList);
			}
		}

		public WeakEvent<IList<TEntity>> SelectionChanged { get; set; }
		public WeakEvent<IList<TTree>> TTreeSelectionChanged { get; set; }
		public WeakEvent<IList<TEntity>> AddToList { get; set; }
		public SearchTreeViewModel<TTree, TEntity> Tree { get; private set; }
		public SearchListViewModel<TEntity> List { get; private set; }

		private void OnAddToList(IList<TEntity> articles)
		{
			// Example: [a, null, b] is forwarded as [a, b]. An all-null list is still fired as an
			// empty list.
			AddToList.Fire(articles.Where(x => x != null).ToList());
		}

		private void OnTEntitySelectionChanged(IList<TEntity> entities)
		{
			SelectionChanged.Fire(entities.Where(x => x != null).ToList());
		}

		private void OnTTreeSelectionChanged(IList<TTree> treeNodes)
		{
			TTreeSelectionChanged.Fire(treeNodes.Where(x => x != null).ToList());
		}
	}
}
