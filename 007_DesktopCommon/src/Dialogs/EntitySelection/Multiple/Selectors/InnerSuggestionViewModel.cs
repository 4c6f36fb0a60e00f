/*
 * Drives a tab that suggests entities for a search text. The view's SearchChanged stores the text
 * and reloads the list. The list's load function calls the parameters' FilterFactory with that
 * text, the current sort and the list's attribute columns, then drops any entity already chosen.
 * The chosen list mirrors the dialog's right-hand side through OnRightHandSideItemsAddedOrRemoved,
 * which also reloads, so moved items vanish from or reappear in the suggestions. List selection
 * changes and double-clicks are passed on unchanged through the SelectionChanged and AddToList
 * weak events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    /// <summary>
    /// A tab of the multiple-selection dialog that suggests entities for a search text (held
    /// nowhere; its view InnerSuggestionView is): the list parameters' FilterBy function gives the
    /// suggestions for the text (searched on Enter or the button), less those already chosen on the
    /// right-hand side; a double-click adds them there.
    /// </summary>
    public class InnerSuggestionViewModel<TEntity> : ViewModelBase<InnerSuggestionView>, IInnerSelectorViewModel<TEntity>
        where TEntity : DbParametricItem, new()
    {
        private readonly ListParameters<TEntity> parameters;
        /// <summary>
        /// A local copy of what the right-hand side holds. It is compared with Contains, so the
        /// entities' equality decides which suggestions are hidden.
        /// </summary>
        private readonly List<TEntity> chosen = new List<TEntity>();
        private string searchText = string.Empty;
        private string tabTitle;

        public InnerSuggestionViewModel(ListParameters<TEntity> parameters, IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory, IListExporter listExporter)
            : base(new InnerSuggestionView())
        {
            this.parameters = parameters;
            AddToList = new WeakEvent<IList<TEntity>>();
            SelectionChanged = new WeakEvent<IList<TEntity>>();
            // The list gets LoadSuggestions as its source. LoadSuggestions tolerates List still
            // being null, so a load that runs during this constructor still works.
            List = new PreloadedItemsListViewModel<TEntity>(LoadSuggestions, parameters, true, columnBuilderFactory, propertyMapperFactory,
                listExporter, $"InnerSuggestionViewModel<{typeof(TEntity).Name}>");
            List.SelectionChanged += OnSelectionChanged;
            List.OnDoubleClickEvent += OnAddToList;
            View.SearchChanged += OnSearchChanged;
            tabTitle = Language.GetLang("LANG_CHOOSE");
        }

        public WeakEvent<IList<TEntity>> AddToList { get; set; }

        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; }

        public PreloadedItemsListViewModel<TEntity> List { get; }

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
        /// The suggestions come from the list parameters' own filter function, which takes no
        /// context filter.
        /// </summary>
        public void UpdateContextFilter(DbFilter newContextFilter)
        {
        }

        public void OnRightHandSideItemsAddedOrRemoved(IList<TEntity> itemsAddedOnRightSide, IList<TEntity> itemsRemovedFromRightSide)
        {
            // Adding skips duplicates, and removing drops every matching entry. For example, with
            // chosen {A}, added {A, B} and removed {A}, B is appended and then A is removed, which
            // leaves {B}.
            chosen.AddRange(itemsAddedOnRightSide.Where(item => !chosen.Contains(item)));
            chosen.RemoveAll(itemsRemovedFromRightSide.Contains);
            // Reloads so the suggestions reflect the new chosen set at once.
            List.UpdateFromSource();
        }

        private IList<TEntity> LoadSuggestions(SortDescriptionCollection sortDescriptions, DbFilter filter)
        {
            // Without a filter factory the tab shows no suggestions rather than failing.
            if (parameters.FilterFactory == null)
            {
                return new List<TEntity>();
            }

            // Chosen entities are filtered out after the factory returns, so the factory itself
            // need not know the right-hand side.
            return parameters.FilterFactory(searchText, sortDescriptions, List?.CurrentAttributesInList ?? new List<Infrastructure.ORM.Attribute.AttributeDefinition>())
                .Where(item => !chosen.Contains(item)).ToList();
        }

        private void OnSearchChanged(string text)
        {
            // A null text is treated as empty, so FilterFactory never receives null.
            searchText = text ?? string.Empty;
            List.UpdateFromSource();
        }

        private void OnSelectionChanged(IList<TEntity> selection)
        {
            SelectionChanged.Fire(selection);
        }

        private void OnAddToList(IList<TEntity> entities)
        {
            AddToList.Fire(entities);
        }
    }
}
