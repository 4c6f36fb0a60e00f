/*
 * Combines a classification tree and a search list into one search pane and republishes their
 * events as two weak events, SelectionChanged and AddToList, each carrying a list of TEntity with
 * nulls removed. Tree selections are narrowed to TEntity items, and a tree double-click on a
 * TEntity becomes a one-element AddToList event. List events are forwarded after null entries are
 * filtered out. The tree is reloaded in the constructor; in list-only mode the view hides the tree
 * and the list is filled from options.Children.LimitToList.
 */
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Search;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Classification.Search
{
    public class SearchClassificationViewModel<TTree, TEntity> : ViewModelBase<SearchView> where TTree : DbParametricItem, new() where TEntity : DbParametricItem, new()
    {
        public SearchClassificationViewModel(SearchView view, TreeListSelectionDialogParameters<TTree, TEntity> options,
            bool multiSelection, System.Func<IEnumerable<ClassificationType>> classificationTypeSource,
            ISqlExecuter sqlExecuter, IClassificationTreeWidgetBoldManager boldManager, IItemCache itemCache,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IListExporter listExporter,
            DbFilter entryRestrictionFilter = null) : base(view)
        {
            // Created before the tree is built and reloaded, so any event the tree raises during
            // Reload finds them in place.
            SelectionChanged = new WeakEvent<IList<TEntity>>();
            AddToList = new WeakEvent<IList<TEntity>>();

            // The type source delegate is called once, here, and its result is handed to the tree.
            var typeSource = classificationTypeSource();

            Tree = new ClassificationTreeWidgetViewModel(sqlExecuter, itemCache, boldManager, typeSource, true, null, entryRestrictionFilter);
            Tree.SelectionChanged += x => OnTreeSelectionChanged(x.ToList());
            Tree.DoubleClicked += x => OnDoubleClick(x);
            Tree.Reload();

            // multiSelection decides whether the list allows one or several selected rows.
            List = new SearchListViewModel<TEntity>(new SearchListView(), options.Children, columnBuilderFactory, propertyMapperFactory, multiSelection, listExporter);
            List.SelectionChanged += OnListSelectionChanged;
            List.AddToList += OnAddToList;

            // In list-only mode the list starts filled; otherwise it waits for input from the
            // view.
            if (options.ListOnly)
            {
                View.ShowListOnly();
                List.SetList(options.Children.LimitToList);
            }
        }

        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; }
        public WeakEvent<IList<TEntity>> AddToList { get; set; }
        public ClassificationTreeWidgetViewModel Tree { get; private set; }
        public SearchListViewModel<TEntity> List { get; private set; }

        private void OnAddToList(IList<TEntity> entities)
        {
            AddToList.Fire(entities.Where(x => x != null).ToList());
        }

        private void OnDoubleClick(object entity)
        {
            // Double-clicks on anything that is not a TEntity, such as a classification node, are
            // ignored.
            var entityTyped = entity as TEntity;
            if (entityTyped != null)
            {
                AddToList.Fire(new List<TEntity> { entityTyped });
            }
        }

        private void OnListSelectionChanged(IList<TEntity> entities)
        {
            SelectionChanged.Fire(entities.Where(x => x != null).ToList());
        }

        private void OnTreeSelectionChanged(IList<object> items)
        {
            // A tree selection holding no TEntity, for example only classification nodes, fires
            // nothing, so listeners keep the last entity selection they were given.
            if (!items.Any() || !items.OfType<TEntity>().Any())
            {
                return;
            }
            SelectionChanged.Fire(items.OfType<TEntity>().Where(x => x != null).ToList());
        }
    }
}
