/*
 * Builds the tab list for the search side of the item selection dialog and relays what the tab
 * view models report to its own two weak events. Load must run first: it rebuilds Tabs, creates
 * Tree and List anew and selects the first tab, which resets any context taken from a selection.
 * The search context lives in one field that tree node selections and forwarded item selections
 * overwrite and that switching tabs clears. Only while that field is empty does the suggestion tab
 * fall back to loading the caller's level by id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Lists;
using Desktop.Common.Search;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Articles.Dialogs
{
    /// <summary>
    /// The search side of the select-item dialog: tabs for the suggested items (when the caller
    /// gives a prepopulated list), the item level tree and the free-text list. It forwards their
    /// selection and add events with nulls removed; the search context is the level of the last
    /// tree node or item picked, or on the suggestions tab the level the caller named.
    /// </summary>
    public class ArticleSearchViewModel : ViewModelBase, IHaveSearchContext<ArticleLevel>
    {
        /// <summary>
        /// Both events are fired with newly built lists that never contain null.
        /// </summary>
        public WeakEvent<IList<Article>> AddToList = new WeakEvent<IList<Article>>();
        public WeakEvent<IList<Article>> SelectionChanged = new WeakEvent<IList<Article>>();

        private readonly IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IListExporter listExporter;
        private readonly IDbItemBuilderFactory builderFactory;
        private object currentContent;
        /// <summary>
        /// Set by tree node selection and by item selections and cleared by any tab change;
        /// SearchContext prefers it over the caller's level.
        /// </summary>
        private ArticleLevel searchContextFromSelection;
        /// <summary>
        /// Null when Load got no suggestion list; SearchContext compares it with currentContent by
        /// reference.
        /// </summary>
        private TabItem suggestionTab;
        /// <summary>
        /// The caller's level id, used only when the suggestion tab is showing and nothing has been
        /// selected.
        /// </summary>
        private int? articleLevelId;

        public ArticleSearchViewModel(IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory,
            IListExporter listExporter, IDbItemBuilderFactory builderFactory)
        {
            this.columnBuilderFactory = columnBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.listExporter = listExporter;
            this.builderFactory = builderFactory;
        }

        public ObservableCollection<TabItem> Tabs { get; } = new ObservableCollection<TabItem>();

        public object CurrentContent
        {
            get => currentContent;
            set
            {
                // Another tab: the context taken from the previous tab's selection no longer holds.
                currentContent = value;
                searchContextFromSelection = null;
                Notify(nameof(CurrentContent));
            }
        }

        public SearchTreeViewModel<ArticleLevel, Article> Tree { get; private set; }
        public SearchListViewModel<Article> List { get; private set; }

        /// <summary>
        /// Example: on the suggestion tab with no selection and articleLevelId 5, the level with id
        /// 5 is requested from the item builder each time this property is read. On the tree tab
        /// without a selection, or with no id, the result is null.
        /// </summary>
        public ArticleLevel SearchContext =>
            searchContextFromSelection
            ?? (currentContent == suggestionTab && articleLevelId.HasValue ? builderFactory.Get<ArticleLevel>().GetItem(articleLevelId.Value) : null);

        public void Load(TreeListSelectionDialogParameters<ArticleLevel, Article> options, bool multiSelection,
            NamedEntityParameters<Article> prepopulatedListOptions, int? articleLevelId)
        {
            // Clearing the tabs and the suggestion tab first lets Load run again on the same
            // instance without stale tabs.
            this.articleLevelId = articleLevelId;
            Tabs.Clear();
            suggestionTab = null;

            // The suggestions come first when the caller gives them.
            if (prepopulatedListOptions != null)
            {
                var suggestions = new InnerSuggestionViewModel<Article>(prepopulatedListOptions.Parameters, columnBuilderFactory, propertyMapperFactory, listExporter)
                {
                    TabTitle = prepopulatedListOptions.Name
                };
                suggestions.SelectionChanged += OnSelectionChanged;
                suggestions.AddToList += OnAddToList;
                suggestionTab = new TabItem { Content = suggestions.View, Header = prepopulatedListOptions.Name };
                Tabs.Add(suggestionTab);
            }

            Tree = new SearchTreeViewModel<ArticleLevel, Article>(new SearchTreeView(), options);
            // The tree reports one article at a time, so it is wrapped in a one-item list; a null
            // article ends up as an empty list after the null filter.
            Tree.TEntitySelectionChanged += a => OnSelectionChanged(new List<Article> { a });
            // A tree node selection sets the context directly, and it holds until an item
            // selection or a tab change replaces it.
            Tree.TTreeSelectionChanged += level => searchContextFromSelection = level;
            Tree.AddToList += a => OnAddToList(new List<Article> { a });
            Tabs.Add(new TabItem { Content = Tree.View, Header = Language.GetLang("LANG_CHOOSE") });

            // The free-text list is given only the children part of the options and follows the
            // multiSelection flag.
            List = new SearchListViewModel<Article>(new SearchListView(), options.Children, columnBuilderFactory, propertyMapperFactory, multiSelection, listExporter);
            List.SelectionChanged += OnSelectionChanged;
            List.AddToList += OnAddToList;
            Tabs.Add(new TabItem { Content = List.View, Header = Language.GetLang("LANG_SEARCH") });

            // Setting the property rather than the field also clears the selection context and
            // raises the change notification.
            CurrentContent = Tabs.First();
        }

        private void OnAddToList(IList<Article> articles)
        {
            // Adding items leaves the search context unchanged; nulls are dropped before the event
            // fires.
            AddToList.Fire(articles.Where(a => a != null).ToList());
        }

        private void OnSelectionChanged(IList<Article> articles)
        {
            // Example: selecting [null, a, b] sets the context to a's level and fires [a, b]; a
            // null list clears the context and fires an empty list.
            searchContextFromSelection = articles?.FirstOrDefault(a => a != null)?.Level;
            SelectionChanged.Fire(articles?.Where(a => a != null).ToList() ?? new List<Article>());
        }
    }
}
