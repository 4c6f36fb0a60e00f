/*
 * Backs an article picker made of an optional, searchable suggestion list and a dialog button, and
 * keeps one read-only collection of the chosen articles. The suggestion list's selection and the
 * dialog's result both replace that collection wholesale, and each change raises a notification
 * for the comma-separated label. When suggestion parameters are supplied, the list is created,
 * wired to its selection and load events, and primed with an empty search; its load results decide
 * whether the list is shown. Without parameters SuggestedArticlesList stays null and only the
 * dialog path is available.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles.SuggestionList;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Library;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles {
    public class ArticleSelectorViewModel : ViewModelBase<ArticleSelectorView>, IArticleChooser {
        private readonly Window owner;
        /// <summary>
        /// This is the mutable backing store, and outside code sees it only through the
        /// SelectedArticles wrapper, so every change goes through this class.
        /// </summary>
        private readonly ObservableCollection<Article> internalSelectedArticles;
        private bool showSuggestionList;

        public ArticleSelectorViewModel(Window owner, ItemListParameters<Article> suggestionListConfiguration)
            : base(new ArticleSelectorView()) {
            this.owner = owner;
            this.SelectArticleCommand = new DelegateCommand(PickArticle);
            this.ArticleChosen = new WeakEvent<Article>();

            // SuggestedArticlesList and the search wiring exist only in this branch, so
            // OnSearchChanged must not run when no configuration was passed.
            if (suggestionListConfiguration != null) {
                suggestionListConfiguration.DefineColumnSaverKey("articleSelectionListKey");
                this.SuggestedArticlesList =
                    new ItemListViewModel<Article>(
                        suggestionListConfiguration,
                        true,
                        new Frontend.Controls.WPF.ParametricItemList.ParametricItemListConfiguration { DefaultPageSize = 100 }, new Domain.Services.DbItemMapperBuilderFactory(new SqlExecuter(), CurrentProject.Project));


                this.SuggestedArticlesList.View.Focusable = false;
                this.SuggestedArticlesList.SelectionChanged += OnSuggestionListSelectionChanged;
                this.SuggestedArticlesList.DataLoaded += this.OnDataLoaded;

                // An empty search triggers the first load, and the DataLoaded result of that load
                // sets ShowSuggestionList.
                OnSearchChanged(String.Empty);
            }

            this.internalSelectedArticles = new ObservableCollection<Article>();
            this.internalSelectedArticles.CollectionChanged += this.InternalSelectedArticlesOnCollectionChanged;

            this.SelectedArticles = new ReadOnlyObservableCollection<Article>(this.internalSelectedArticles);
        }

        public bool ShowSuggestionList {
            get {
                return this.showSuggestionList;
            }
            set {
                // Returning early on an equal value avoids a change notification on every load
                // that leaves the visibility unchanged.
                if (this.showSuggestionList == value) {
                    return;
                }

                this.showSuggestionList = value;
                this.Notify(() => this.ShowSuggestionList);
            }
        }

        public DelegateCommand SelectArticleCommand { get; }

        public Frontend.Controls.WPF.Lists.ItemListViewModel<Article> SuggestedArticlesList { get; }

        public string SelectedArticleLabel {
            get {
                if (!this.SelectedArticles.Any()) {
                    return String.Empty;
                }

                return String.Join(", ", this.SelectedArticles.Select(article => article.NumberAndName));
            }
        }

        public WeakEvent<Article> ArticleChosen { get; set; }
        public ReadOnlyObservableCollection<Article> SelectedArticles { get; }

        private void InternalSelectedArticlesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs) {
            this.Notify(() => this.SelectedArticleLabel);
        }

        private void OnSearchChanged(String searchText) {
            // Translates user wildcards to SQL LIKE wildcards, so "ab*c?" becomes "ab%c_" before
            // it reaches the list.
            searchText = searchText.Replace('*', '%').Replace('?', '_');
            this.SuggestedArticlesList.OnSearchChanged(searchText);
        }

        private void OnDataLoaded(System.Collections.Generic.IEnumerable<Article> loadedArticles) {
            // The list is shown only while the most recent load returned at least one article.
            this.ShowSuggestionList = loadedArticles.Any();
        }

        private void OnSuggestionListSelectionChanged(System.Collections.Generic.IEnumerable<Article> selection) {
            // Clearing before adding replaces the selection instead of merging it, so the chosen
            // set mirrors the list's current selection.
            this.internalSelectedArticles.Clear();
            this.internalSelectedArticles.AddRangeUnique(selection);
        }

        private void PickArticle(object o) {
            Action<System.Collections.Generic.IList<Article>> callback = selectedArticles => {
                this.internalSelectedArticles.Clear();
                this.internalSelectedArticles.AddRangeUnique(selectedArticles);
            };

            // ToList hands the dialog a snapshot of the current selection, so the callback's Clear
            // on the backing collection cannot change the list the dialog received.
            SYVARO.Dialogs.ArticleMultipleWithPermission(this.owner, callback, PermissionLevel.Limited, null, null, this.SelectedArticles.ToList());
        }
    }
}
