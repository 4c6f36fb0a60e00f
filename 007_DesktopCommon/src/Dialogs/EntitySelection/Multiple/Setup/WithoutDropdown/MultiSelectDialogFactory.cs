/*
 * Builds and shows the multi-select dialog from a MultiSelectDialogConfiguration.
 * ConfigureAndDisplayDialog creates a view model, assembles the left-side selectors and right-side
 * list parameters, configures the view model, then shows it modally. CreateSelectors adds a flat
 * list or else a tree view, then a search list if one is configured. The search list queries
 * through a filter callback built here. By default that callback combines the search term with the
 * latest context filter the search list reported, which the factory keeps in a field that
 * CreateSelectors resets for each dialog.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Search;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Dialogs;
using Infrastructure.Framework.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class MultiSelectDialogFactory<TEntity, TConfig> : ReportDialogFactory<TConfig> where TEntity : DbParametricItem, new() where TConfig : MultiSelectDialogConfiguration<TEntity>
    {
        private readonly IInjectionFactory<MultiSelectionViewModel<TEntity>> viewModelFactory;
        private readonly IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory;
        private readonly IInjectionFactory<IListExporter> listExporterFactory;
        private readonly ISearchTermToDbFilterConverter searchTermToDbFilterConverter;
        /// <summary>
        /// Starts empty for each dialog and is replaced whenever the search list raises
        /// ContextFilterChanged; it is read only when the search configuration has no
        /// SearchFilterFactory.
        /// </summary>
        private DbFilter searchContextFilter = DbFilter.Empty;

        public MultiSelectDialogFactory(
            IDbItemBuilderFactory mapperBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<MultiSelectionViewModel<TEntity>> viewModelFactory,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IInjectionFactory<IListExporter> listExporterFactory,
            ISearchTermToDbFilterConverter searchTermToDbFilterConverter,
            IInjectionFactory<IDialogHelper> dialogHelper) : base(dialogHelper, mapperBuilderFactory, propertyMapperFactory)
        {
            this.viewModelFactory = viewModelFactory;
            this.columnBuilderFactory = columnBuilderFactory;
            this.listExporterFactory = listExporterFactory;
            this.searchTermToDbFilterConverter = searchTermToDbFilterConverter;
        }

        public override void ConfigureAndDisplayDialog(TConfig config)
        {
            // A new view model is resolved per call; list => list.Any() is a predicate that is
            // true only for a non-empty selection.
            var viewModel = viewModelFactory.Create();
            viewModel.Configure(
                new DialogConfiguration<TEntity>(
                    CreateRightSideParameters(config.RightSideConfiguration),
                    config.DefaultSelection,
                    false,
                    CreateSelectors(config),
                    config.Title),
                config.OnOkCallback, 
                list => list.Any());

            // The view is cast to Window, so any other view type throws InvalidCastException.
            DialogHelper.Create().ShowModal((Window)viewModel.View);
        }

        /// <summary>
        /// Called only when FlatListConfiguration is set. The flat list's Filter becomes the
        /// context filter and stays null unless a caller assigned it.
        /// </summary>
        protected virtual ItemListParameters<TEntity> CreateLeftSideSelectorParameters(TConfig config)
        {
            return new ItemListParameters<TEntity>(PropertyMapperFactory.Get<TEntity>())
                .DefineContextFilter(config.FlatListConfiguration.Filter)
                .SearchFilter(config.FlatListConfiguration.SetSearchFilter)
                .DefaultColumns(config.FlatListConfiguration.SetDefaultColumnsAction)
                .DefineDefaultSelection(config.DefaultSelection)
                .DefineDbAttributeDefinitions(config.DbAttributeDefinitions)
                .SortBy(config.FlatListConfiguration.SetSortExpression);
        }

        protected List<IInnerSelectorViewModel<TEntity>> CreateSelectors(TConfig config)
        {
            var selectors = new List<IInnerSelectorViewModel<TEntity>>();
            // Reset so that a filter reported by an earlier dialog's search list does not carry
            // over into this one.
            searchContextFilter = DbFilter.Empty;
            // A flat list takes precedence: when both a flat list and a tree view type are
            // configured, only the flat list is added.
            if (config.FlatListConfiguration != null)
            {
                selectors.Add(new InnerListViewModel<TEntity>(CreateLeftSideSelectorParameters(config),
                    columnBuilderFactory.Create(), MapperBuilderFactory, null));
            }
            else if (config.TreeViewModelType != null)
            {
                // The tree's search behaviour depends only on whether a search configuration
                // exists.
                var searchBehavior = config.SearchConfiguration == null
                    ? TreeViewSearchBehavior.NeverShow
                    : TreeViewSearchBehavior.ShowOnDemand;
                // Tree view types that pass the DbParametricItem generic-argument check over their
                // type hierarchy get the richer DbParametricItemTreeViewConfig; all others get a
                // plain LazyTreeViewConfiguration carrying only the search behaviour.
                if (config.TreeViewModelType.GetTypeAndAllBaseTypes()
                    .Any(type => type.HasGenericTypeArgumentOfType(typeof(DbParametricItem))))
                {
                    var treeConfig = new DbParametricItemTreeViewConfig()
                    {
                        Mediator = config.Scope,
                        LeafNodeFilter = config.LeafNodeFilter,
                        LeafCountAttributeDefinition = config.CountDefinition,
                        SearchBehavior = searchBehavior,
                        OnAddedEffect = TreeViewAddedEffect.None
                    };

                    // Items already in the default selection are added to the tree as invisible
                    // items.
                    treeConfig.InvisibleItems.AddRange(config.DefaultSelection);
                    // The tree view model is resolved from the container by its runtime type and
                    // then cast, so that type must derive from LazyTreeViewViewModel of the
                    // matching config type or the cast throws.
                    var treeView = new LazyTreeViewSelectorModel<TEntity, DbParametricItemTreeViewConfig>(
                        (LazyTreeViewViewModel<DbParametricItemTreeViewConfig>)Container.Instance.Get(
                            config.TreeViewModelType), treeConfig, new LazyTreeViewSelectorView());
                    selectors.Add(treeView); 
                }

                else
                {
                    var treeConfig = new LazyTreeViewConfiguration()
                    {
                        SearchBehavior = searchBehavior
                    };
                    var treeView = new LazyTreeViewSelectorModel<TEntity, LazyTreeViewConfiguration>(
                        (LazyTreeViewViewModel<LazyTreeViewConfiguration>)Container.Instance.Get(
                            config.TreeViewModelType), treeConfig, new LazyTreeViewSelectorView());
                    selectors.Add(treeView); 

                }
                
            }

            // The search list is added alongside whichever other selector was created, and after
            // it in the list.
            if (config.SearchConfiguration != null)
            {
                var searchListView = new SearchListViewModel<TEntity>(new SearchListView(), CreateSearchConfiguration(config.SearchConfiguration), columnBuilderFactory, PropertyMapperFactory, config.SearchConfiguration.AllowMultiSelect == AllowMultiSelect.Yes, listExporterFactory.Create());
                selectors.Add(searchListView);

                // Subscribing keeps this factory referenced by the search list, and each context
                // change overwrites the shared field.
                searchListView.ContextFilterChanged += OnSearchContextFilterChanged;
            }

            return selectors;
        }

        /// <summary>
        /// Reads the right-side configuration directly, so a null configuration throws
        /// NullReferenceException.
        /// </summary>
        protected ListParameters<TEntity> CreateRightSideParameters(RightSideConfiguration<TEntity> config)
        {
            return new ListParameters<TEntity>(MapperBuilderFactory)
                .DefaultColumns(config.SetDefaultColumnsAction)
                .SortBy(config.SetSortExpression);
        }

        private ListParameters<TEntity> CreateSearchConfiguration(SearchConfiguration<TEntity> config)
        {

            // The FilterBy callback runs on each search, so CreateSearchFilter reads the context
            // filter current at that moment. Union merges the requested and additional attributes
            // without duplicates.
            return new ListParameters<TEntity>(MapperBuilderFactory)
                .DefaultColumns(config.SetDefaultColumnsAction)
                .SortBy(config.SetSortExpression)
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                    MapperBuilderFactory.Get<TEntity>().GetItems(attributesToLoad.Union(config.AdditionalDbAttributeDefinitionsToLoad), CreateSearchFilter(config, searchTerm), 0, 0, sortDescription.ToOrderByCollection()));
        }

        /// <summary>
        /// A SearchFilterFactory replaces the default path entirely, so the context filter is
        /// ignored. Otherwise the default term filter is ANDed with the context filter, which stays
        /// DbFilter.Empty until the search list reports one.
        /// </summary>
        private DbFilter CreateSearchFilter(SearchConfiguration<TEntity> config, string searchTerm)
        {
            if (config.SearchFilterFactory == null)
            {
                return searchTermToDbFilterConverter.CreateDefaultSearchFilterFor<TEntity>(searchTerm)
                    .And(searchContextFilter);
            }

            return config.SearchFilterFactory(searchTerm);
        }

        private void OnSearchContextFilterChanged(DbFilter newContextFilter)
        {
            this.searchContextFilter = newContextFilter;
        }
    }
}
