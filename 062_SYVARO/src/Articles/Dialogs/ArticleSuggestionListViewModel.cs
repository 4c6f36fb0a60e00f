/*
 * Runs the suggestion tab: a search box view feeds a paged item list whose rows come from the
 * caller's FilterFactory. Search text and sort order are captured in the filter delegate, which
 * SearchFunction calls when the list asks for data. SetList narrows the results to a fixed set of
 * articles by wrapping the current factory. Selection and add-to-list events from the list are
 * fired again unchanged, and the search context is the ArticleLevel loaded from the given id.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using ArticleMapper = Domain.ArticleMapper;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;

namespace SYVARO.Articles.Dialogs
{
    public class ArticleSuggestionListViewModel : ViewModelBase<ArticleSuggestionsListView>, IHaveSearchContext<ArticleLevel>
    {
        public WeakEvent<IList<Article>> AddToList = new WeakEvent<IList<Article>>();
        public WeakEvent<IList<Article>> SelectionChanged = new WeakEvent<IList<Article>>();
        /// <summary>
        /// Current query, taking only the sort order; OnSearchChanged and SetList rebuild it to
        /// capture the latest text and factory.
        /// </summary>
        private System.Func<SortDescriptionCollection, IList<Article>> filter;
        private System.Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<Article>> filterFactory;

        public ArticleSuggestionListViewModel(
            EntityParameters<Article> options,
            bool multiSelection,
            int? articleLevelId
        )
            : base(new ArticleSuggestionsListView())
        {
            this.View.SearchChanged += OnSearchChanged;

            // Held apart from options so SetList can wrap it.
            this.filterFactory = options.FilterFactory;

            this.List = new ItemsListViewModel<Article>(
                SearchFunction,
                options,
                multiSelection,
                new ParametricItemListConfiguration {DefaultPageSize = 100},
                new DbItemMapperBuilderFactory(new SqlExecuter(), ProjectBase.CurrentInstance),
                "ArticleSuggestion"
            );
            this.List.SelectionChanged += OnSelectionChanged;
            this.List.AddToList += OnAddToList;
            // Sets the first filter and loads the list before any input. It must come after List
            // is assigned, because OnSearchChanged calls List.UpdateFromSource.
            OnSearchChanged(string.Empty);

            var articleLevel =
                DbItemMapperBuilder.Create<ArticleLevel>()
                .GetItem(articleLevelId);
            // Loaded from the nullable id and kept as this tab's fixed context.
            this.SearchContext = articleLevel;
        }

        public ItemsListViewModel<Article> List { get; private set; }
        public ArticleLevel SearchContext { get; private set; }

        public void SetList(IList<Article> items)
        {
            // Blank text returns items as given; otherwise the old factory's results are kept only
            // if items contains them. With items [A, B] and a search returning [B, C], the list
            // shows [B]. A second call wraps the already wrapped factory, so the restrictions
            // stack.
            var oldFilterFactory = this.filterFactory;
            this.filterFactory = (s, sdc, attributesToLoad) =>
            {
                if (string.IsNullOrWhiteSpace(s))
                {
                    return items;
                }
                return oldFilterFactory(s, sdc, attributesToLoad).Where(items.Contains).ToList();
            };
            // Resets to empty search text, so after SetList the list shows items whatever was
            // typed before.
            this.filter = sdc => this.filterFactory(string.Empty, sdc, GetArticklesAttributesToLoad());
            List.UpdateFromSource(false);
        }

        private void OnSearchChanged(string searchText)
        {
            // Maps user wildcards to SQL LIKE wildcards: "pump*" becomes "pump%" and "a?c" becomes
            // "a_c".
            searchText = searchText.Replace('*', '%').Replace('?', '_');

            this.filter = sortDescription => this.filterFactory(searchText, sortDescription, GetArticklesAttributesToLoad());
            this.List.UpdateFromSource();
        }

        private IList<Article> SearchFunction(SortDescriptionCollection sortDescription)
        {
            if (this.filter == null)
            {
                // Guards calls made before the first filter is set.
                return new List<Article>();
            }
            return this.filter(sortDescription);
        }

        private void OnSelectionChanged(IList<Article> articles)
        {
            this.SelectionChanged.Fire(articles);
        }

        private void OnAddToList(IList<Article> articles)
        {
            this.AddToList.Fire(articles);
            // Returns focus to the search box so the next search can be typed right away.
            View.FocusSearchField();
        }

        /// <summary>
        /// Reread on each query, passing the Article mapper's default attribute definitions to the
        /// factory.
        /// </summary>
        private ICollection<AttributeDefinition> GetArticklesAttributesToLoad()
        {
            return
                DbItemMapperBuilder.Create<Article>()
                    .GetDefaultAttributeDefinitions()
                    .Cast<AttributeDefinition>()
                    .ToList();
        }
    }
}
