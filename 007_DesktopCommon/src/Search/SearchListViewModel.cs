using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Search
{
    /// <summary>
    /// The list side of a search: the text typed in the view is handed to the parameters' filter
    /// (wildcards * and ? as SQL's % and _), and the result fills the list. A list set with SetList
    /// limits the search to its entities. Double click adds the selected entities.
    /// </summary>
    public class SearchListViewModel<TEntity> : ViewModelBase<SearchListView>, IInnerSelectorViewModel<TEntity>
        where TEntity : DbParametricItem, new()
    {
        private readonly ListParameters<TEntity> options;
        private string searchTerm;
        private List<TEntity> limitToList;
        private string tabTitle;

        public SearchListViewModel(SearchListView view, ListParameters<TEntity> options,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory, bool multiSelection, IListExporter listExporter)
            : base(view)
        {
            this.options = options;
            AddToList = new WeakEvent<IList<TEntity>>();
            SelectionChanged = new WeakEvent<IList<TEntity>>();
            ContextFilterChanged = new WeakEvent<DbFilter>();
            tabTitle = Language.GetLang("LANG_SEARCH");

            List = new PreloadedItemsListViewModel<TEntity>((sortDescription, filter) => Search(sortDescription), options,
                multiSelection, columnBuilderFactory, propertyMapperFactory, listExporter,
                $"SearchListViewModel<{typeof(TEntity).Name}>");
            List.SelectionChanged += entities => SelectionChanged.Fire(entities);
            List.OnDoubleClickEvent += entities => AddToList.Fire(entities);

            View.SearchChanged += OnSearchChanged;
        }

        public PreloadedItemsListViewModel<TEntity> List { get; }

        public WeakEvent<IList<TEntity>> AddToList { get; set; }

        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; }

        /// <summary>
        /// Raised with the filter the search is now limited to (UpdateContextFilter).
        /// </summary>
        public WeakEvent<DbFilter> ContextFilterChanged { get; set; }

        public DbFilter ContextFilter { get; private set; }

        public string TabTitle
        {
            get => tabTitle;
            set
            {
                tabTitle = value;
                Notify(nameof(TabTitle));
            }
        }

        /// <summary>
        /// Shows exactly these entities; later searches look only among them.
        /// </summary>
        public void SetList(List<TEntity> entities)
        {
            limitToList = entities != null && entities.Any() ? entities : null;
            List.UpdateFromSource();
        }

        public void UpdateContextFilter(DbFilter newContextFilter)
        {
            ContextFilter = newContextFilter;
            ContextFilterChanged.Fire(newContextFilter);
            if (searchTerm != null)
                List.UpdateFromSource();
        }

        /// <summary>
        /// Entities leaving the selection list come back here, entities taken into it leave.
        /// </summary>
        public void OnRightHandSideItemsAddedOrRemoved(IList<TEntity> itemsAddedOnRightSide, IList<TEntity> itemsRemovedFromRightSide)
        {
            List.AddItems(itemsRemovedFromRightSide);
            List.RemoveItems(itemsAddedOnRightSide);
        }

        private void OnSearchChanged(string text)
        {
            searchTerm = (text ?? string.Empty).Replace('*', '%').Replace('?', '_');
            List.UpdateFromSource(true);
        }

        private IList<TEntity> Search(System.ComponentModel.SortDescriptionCollection sortDescription)
        {
            if (limitToList != null && string.IsNullOrEmpty(searchTerm))
                return limitToList;
            if (searchTerm == null)
                return new List<TEntity>();

            var found = options.FilterFactory(searchTerm, sortDescription, List.CurrentAttributesInList);
            if (limitToList == null)
                return found;
            return found.Where(limitToList.Contains).ToList();
        }
    }
}
