/*
 * Pairs the article search tabs with a selection list for a selection dialog. A pick in the search
 * replaces the selection, an add-to-list request appends to it, and every change the selection
 * list reports is passed on through EntitiesSelected. The search context is read straight from the
 * search view model.
 */
using System.Collections.Generic;
using Desktop.Common.Dialogs.Search;
using Domain;
using Domain.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Desktop.Common.Search;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;

namespace SYVARO.Articles.Dialogs
{
    public class ArticleSearchSelectionViewModel : ViewModelBase, IHaveSearchContext<ArticleLevel>
    {
        /// <summary>
        /// SelectArticleWithSuggestionDialogViewModel subscribes here to follow the selection's
        /// current contents.
        /// </summary>
        public WeakEvent<IList<Article>> EntitiesSelected = new WeakEvent<IList<Article>>();

        public ArticleSearchSelectionViewModel(
            TreeListSelectionDialogParameters<ArticleLevel, Article> options,
            IList<Article> defaultSelection, 
            NamedEntityParameters<Article> prepoplulatedListOptions,
            int? articleLevelId
        )
        {
            // The true argument turns on multi-selection in the search lists; options.Children is
            // reused below for the selection list.
            this.Search = new ArticleSearchViewModel(options, true, prepoplulatedListOptions, articleLevelId);
            this.Search.SelectionChanged += OnSelectionChanged;
            this.Search.AddToList += OnAddToList;

            this.Selection = new SelectionViewModel<Article>(
                new SelectionView(),
                options.Children,
                defaultSelection,
                true,
                new DbItemMapperBuilderFactory(new SqlExecuter(), ProjectBase.CurrentInstance)
            );
            this.Selection.SelectionChanged += OnItemsAddedRemoved;
        }

        public ArticleSearchViewModel Search { get; private set; }
        public SelectionViewModel<Article> Selection { get; private set; }

        public ArticleLevel SearchContext
        {
            get { return this.Search.SearchContext; }
        }

        /// <summary>
        /// Selecting in a search tab replaces the whole selection, while OnAddToList below appends
        /// to it.
        /// </summary>
        private void OnSelectionChanged(IList<Article> entities)
        {
            this.Selection.SetSelection(entities);
        }

        private void OnAddToList(IList<Article> entities)
        {
            this.Selection.AddToSelection(entities);
        }

        private void OnItemsAddedRemoved(IList<Article> newSelection)
        {
            this.EntitiesSelected.Fire(newSelection);
        }
    }
}
