/*
 * Keeps the set of chosen articles for the article and system dialog and exposes it read-only,
 * together with a comma-joined label. Articles are chosen in one of two ways: by selecting rows in
 * an optional suggestion list, or through SelectArticleCommand, which publishes a request for the
 * multi-select article dialog and gets the result back through a callback. Both paths replace the
 * whole selection. Every change to the internal collection notifies SelectedArticleLabel again.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Desktop.Common.Dialogs.SelectArticleAndSystem.Articles;
using Desktop.Common.Events;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.SelectArticleAndSystem.Articles
{
    public class ArticleSelectorViewModel : ViewModelBase<ArticleSelectorView>, IArticleChooser
    {
        /// <summary>
        /// Only this class writes to it, and outside code sees it through SelectedArticles. Its
        /// CollectionChanged handler keeps the label binding current.
        /// </summary>
        private readonly ObservableCollection<Article> internalSelectedArticles;
        /// <summary>
        /// Passed on as the owner of the article dialog that PickArticle requests.
        /// </summary>
        private readonly Window owner;
        private bool showSuggestionList;

        public ArticleSelectorViewModel(Window owner, ItemListParameters<Article> suggestionListConfiguration, IInjectionFactory<IColumnBuilder<Article>> columnBuilderFactory, IDbItemBuilderFactory builderFactory)
            : base(new ArticleSelectorView())
        {
            this.owner = owner;
            
            SelectArticleCommand = new DelegateCommand(PickArticle);
            ArticleChosen = new WeakEvent<Article>();
            

            // Without a configuration no suggestion list is built, so SuggestedArticlesList stays
            // null and ShowSuggestionList stays false.
            if (suggestionListConfiguration != null)
            {
                suggestionListConfiguration.DefineColumnSaverKey("articleSelectionListKey");
                SuggestedArticlesList = new ItemListViewModel<Article>(suggestionListConfiguration, true, new ParametricItemListConfiguration { DefaultPageSize = 100 }, columnBuilderFactory.Create(),
                    Container.Instance.Get<IListExporter>(), builderFactory);
                SuggestedArticlesList.View.Focusable = false;
                SuggestedArticlesList.SelectionChanged += OnSuggestionListSelectionChanged;
                SuggestedArticlesList.DataLoaded += OnDataLoaded;

                // Runs an empty search so the list loads at once; OnDataLoaded then decides
                // whether the list is shown.
                OnSearchChanged(string.Empty);
            }

            internalSelectedArticles = new ObservableCollection<Article>();
            internalSelectedArticles.CollectionChanged += InternalSelectedArticlesOnCollectionChanged;
            // The read-only wrapper passes on the inner collection's change events, so the parent
            // dialog can watch the selection but cannot change it.
            SelectedArticles = new ReadOnlyObservableCollection<Article>(internalSelectedArticles);
        }

        public bool ShowSuggestionList
        {
            get { return showSuggestionList; }
            set
            {
                // Skips the notification when the value is unchanged.
                if (showSuggestionList == value)
                    return;
                showSuggestionList = value;
                Notify(() => ShowSuggestionList);
            }
        }

        public DelegateCommand SelectArticleCommand { get; private set; }

        public ItemListViewModel<Article> SuggestedArticlesList { get; private set; }

        public string SelectedArticleLabel
        {
            get
            {
                // With nothing selected the label is empty. Otherwise, two articles whose
                // NumberAndName are "100 Pump" and "200 Valve" give "100 Pump, 200 Valve".
                if (!SelectedArticles.Any())
                    return string.Empty;
                return string.Join(", ", SelectedArticles.Select(article => article.NumberAndName));
            }
        }

        public WeakEvent<Article> ArticleChosen { get; set; }

        public ReadOnlyObservableCollection<Article> SelectedArticles { get; private set; }

        private void InternalSelectedArticlesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            Notify(() => SelectedArticleLabel);
        }

        private void OnSearchChanged(string searchText)
        {

            // Turns * into % and ? into _ before passing the text on, so "AB*1?" becomes "AB%1_".
            searchText = searchText.Replace('*', '%').Replace('?', '_');
            SuggestedArticlesList.OnSearchChanged(searchText);
        }

        private void OnDataLoaded(System.Collections.Generic.IEnumerable<Article> loadedArticles)
        {
            // The list is shown only when the last load returned at least one article.
            ShowSuggestionList = loadedArticles.Any();
        }

        private void OnSuggestionListSelectionChanged(System.Collections.Generic.IEnumerable<Article> selection)
        {
            // Clearing first makes the list's current selection replace the chosen articles
            // instead of adding to them.
            internalSelectedArticles.Clear();
            internalSelectedArticles.AddRangeUnique(selection);
        }

        private void PickArticle(object o)
        {
            // Runs when the requested dialog reports its result and, like the suggestion list,
            // replaces the whole selection.
            System.Action<System.Collections.Generic.IEnumerable<Article>> articleCallback = selectedArticles =>
            {
                internalSelectedArticles.Clear();
                internalSelectedArticles.AddRangeUnique(selectedArticles);
            };

            // Requests read-write permission and sends a list of the current selection with the
            // request.
            Messenger.GlobalMessenger.Publish(new RequestSelectArticleMultipleWithPermissionDialog(owner, articleCallback, PermissionLevel.ReadWrite, null, null, SelectedArticles.AsList()));
        }
    }
}
