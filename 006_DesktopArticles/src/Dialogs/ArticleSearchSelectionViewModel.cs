/*
 * Bridges an article search panel and a selection list inside one dialog. Results chosen in the
 * search replace the selection, and results added from it are appended. Each change the selection
 * list reports is passed on to outside listeners through a weak event. Load fills both parts from
 * the same dialog options.
 */
using System.Collections.Generic;
using Desktop.Common.Dialogs.Search;
using Desktop.Common.Search;
using Desktop.Common.Lists;
using Domain;
using Infrastructure.Notification;
using Frontend.WPF.ViewModel;

namespace Desktop.Articles.Dialogs
{
    public class ArticleSearchSelectionViewModel : ViewModelBase, IHaveSearchContext<ArticleLevel>
    {
        /// <summary>
        /// Fired with the list that the selection view model passes in its own change notification.
        /// </summary>
        public WeakEvent<IList<Article>> EntitiesSelected { get; set; } = new WeakEvent<IList<Article>>();
        public ArticleSearchSelectionViewModel(ArticleSearchViewModel searchViewModel, SelectionViewModel<Article> selectionViewModel)
        {
            Search = searchViewModel;
            // A search selection replaces the current selection, while an add-to-list request
            // appends to it.
            Search.SelectionChanged += OnSelectionChanged;
            Search.AddToList += OnAddToList;
            Selection = selectionViewModel;
            Selection.SelectionChanged += OnItemsAddedRemoved;
        }

        public void Load(TreeListSelectionDialogParameters<ArticleLevel, Article> options,
            IList<Article> defaultSelection,
            Desktop.Common.Lists.NamedEntityParameters<Article> prePopulatedListOptions,
            int? articleLevelId)
        {
            Search.Load(options, true, prePopulatedListOptions, articleLevelId);
            Selection.Load(options.Children, defaultSelection, true);
        }

        public ArticleSearchViewModel Search { get; }
        public SelectionViewModel<Article> Selection { get; }

        /// <summary>
        /// Read from Search on every access, so it always reflects the search's current article
        /// level.
        /// </summary>
        public ArticleLevel SearchContext => Search.SearchContext;

        private void OnSelectionChanged(IList<Article> entities)
        {
            Selection.SetSelection(entities);
        }

        private void OnAddToList(IList<Article> entities)
        {
            Selection.AddToSelection(entities);
        }

        private void OnItemsAddedRemoved(IList<Article> newSelection)
        {
            EntitiesSelected.Fire(newSelection);
        }

    }
}
