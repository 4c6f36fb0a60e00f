/*
 * Pairs a search panel with a selection list so the user can pick several entities from a
 * tree-backed search. Choices made in the search either replace the selection list or are appended
 * to it. Each change the selection list reports is republished through EntitiesSelected, so
 * listeners follow only the list and not the search.
 */
using Desktop.Common.Dialogs.Search;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Frontend.Controls.WPF.Lists;
using System.Collections.Generic;
using Frontend.Infrastructure;
using Infrastructure.Preferences;

namespace Desktop.Common.Search
{
    public class MultipleSearchViewModel<TTree, TEntity> : ViewModelBase<MultipleSearchView> where TTree : DbParametricItem, new() where TEntity : DbParametricItem, new()
    {
        public MultipleSearchViewModel(MultipleSearchView view, TreeListSelectionDialogParameters<TTree, TEntity> options, IList<TEntity> defaultSelection, IUserPreferenceService preferenceService, IInjectionFactory<IColumnBuilder<TEntity>> columnBuilder, IItemPropertyMapperFactory propertyMapperFactory, IInjectionFactory<IListExporter> listExporterFactory, TreeLoadingStrategy loadingStrategy = TreeLoadingStrategy.Lazy) : base(view)
        {
            EntitiesSelected = new WeakEvent<IList<TEntity>>();
            // The search model gets one exporter instance created by the factory, while the
            // selection model receives the factory itself.
            Search = new SearchViewModel<TTree, TEntity>(new SearchView(preferenceService), options, true, columnBuilder, propertyMapperFactory, listExporterFactory.Create(), loadingStrategy);
            Search.SelectionChanged += OnSelectionChanged;
            Search.AddToList += OnAddToList;
            Selection = new SelectionViewModel<TEntity>(new SelectionView(), columnBuilder, propertyMapperFactory, listExporterFactory);
            // The list is seeded with defaultSelection before OnItemsAddedRemoved is subscribed,
            // so a change event raised during this initial load does not reach EntitiesSelected.
            Selection.Load(options.Children, defaultSelection, true);
            Selection.SelectionChanged += OnItemsAddedRemoved;
        }

        public SearchViewModel<TTree, TEntity> Search { get; }

        public SelectionViewModel<TEntity> Selection { get; }

        public WeakEvent<IList<TEntity>> EntitiesSelected { get; set; }

        /// <summary>
        /// A new search selection overwrites the list, while OnAddToList below appends to it
        /// instead.
        /// </summary>
        private void OnSelectionChanged(IList<TEntity> entities)
        {
            Selection.SetSelection(entities);
        }

        private void OnAddToList(IList<TEntity> entities)
        {
            Selection.AddToSelection(entities);
        }

        private void OnItemsAddedRemoved(IList<TEntity> newSelection)
        {
            EntitiesSelected.Fire(newSelection);
        }
    }
}
