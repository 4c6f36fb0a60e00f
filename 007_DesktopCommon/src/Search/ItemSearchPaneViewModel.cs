/*
 * Runs the article search pane. It lists the saved article searches read through a SearchService,
 * turns typed text into a quick search, opens the advanced search editor, and publishes the chosen
 * search as the ISearch selection of the shared Mediator scope. The constructor subscribes to
 * Mediator add, edit and delete events for searches, which reload the saved list. It also
 * subscribes to selection events for searches, articles, article levels and classification
 * entries. Initialize must run before any of these reloads, because it creates the SavedSearches
 * collection that LoadSavedSearches clears and fills.
 */
using Torvoza.Galtenix.Language;
using Domain;
using Domain.Init.ReportFilter;
using Domain.Services.Filter;
using Infrastructure.Extensions;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Filter.ViewModels.Definitions;
using Desktop.Common.Notification;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using System;
using FilterDefinition = Domain.FilterDefinition;

namespace Desktop.Common.Search
{
    public class ItemSearchPaneViewModel : ViewModelBase
    {
        #region Fields

        private ISearch selectedSavedSearch;
        private string searchTextValue;
        /// <summary>
        /// Set while the pane reacts to a global selection change, so the SelectedSavedSearch
        /// setter does not push the value back into the Mediator scope.
        /// </summary>
        private bool suppressGlobalChanges = false;

        private readonly Mediator scope;
        private readonly IUser user;
        private readonly ISqlExecuter executer;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        private readonly ISearchService service = null;
        /// <summary>
        /// Used only for the pane's tooltip text; Search builds its own
        /// CompositeQuickSearchFilterBuilder for each query.
        /// </summary>
        private readonly CompositeQuickSearchFilterBuilder quickSearchFilterBuilder;

        #endregion Fields

        #region Public Constructors

        public ItemSearchPaneViewModel(Mediator scope, IUser user, ISqlExecuter executer, ISearchColumnDefinitionBuilder definitionBuilder, IItemPropertyMapperFactory mapperFactory)
        {
            this.scope = scope;
            this.user = user;
            this.executer = executer;
            this.definitionBuilder = definitionBuilder;

            this.service = new SearchService(new FilterDefinitionService(this.executer, this.user.UserName, this.user), mapperFactory);
            this.quickSearchFilterBuilder = new CompositeQuickSearchFilterBuilder(user);
            this.View = new SearchPaneView();
            this.AdvancedSearchCommand = new DelegateCommand(AdvancedSearch);
            this.ClearSearchCommand = new DelegateCommand(ClearSearch);
            this.SearchCommand = new DelegateCommand(Search);

            this.scope.For<ISearch>().Add.After += OnSearchAdded;
            this.scope.For<ISearch>().Edit.After += OnSearchChanged;
            this.scope.For<ISearch>().Delete.After += OnSearchDeleted;
            this.scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;
            this.scope.For<Article>().Selection.Changed.After += OnArticleSelectionChanged;
            this.scope.For<ArticleLevel>().Selection.Changed.After += OnArticleLevelSelectionChanged;
            this.scope.For<ClassificationEntry>().Selection.Changed.After += OnClassificationEntrySelectionChanged;
        }

        public string Title
        {
            get { return Language.GetLang("LANG_SEARCH"); }
        }

        public string ClearSearchButtonToolTip
        {
            get { return Language.GetLang("LANG_TOOLTIP_CLEAR_SEARCH"); }
        }

        /// <summary>
        /// Shares the saved-search tooltip, so the search button describes either the selected
        /// saved search or the quick search.
        /// </summary>
        public string SearchButtonToolTip
        {
            get
            {
                return SavedSearchesToolTip;
            }
        }

        /// <summary>
        /// With a saved search selected, LANG_PERFORM_SEARCH is used as a format string filled with
        /// the search name. When the search was modified during loading, a blank line and a warning
        /// are appended. With nothing selected, the quick-search builder's tooltip text is shown
        /// instead.
        /// </summary>
        public string SavedSearchesToolTip
        {
            get
            {
                if (this.selectedSavedSearch != null)
                {
                    if (selectedSavedSearch.ModifiedDuringLoading)
                    {
                        return string.Format("{0}\n\n{1}", string.Format(Language.GetLang("LANG_PERFORM_SEARCH"), selectedSavedSearch.Name), Language.GetLang("LANG_SEARCH_WAS_MODIFIED_DURING_LOADING"));
                    }
                    return string.Format(Language.GetLang("LANG_PERFORM_SEARCH"), selectedSavedSearch.Name);
                }
                else
                {
                    return this.quickSearchFilterBuilder.ToolTipText;
                }
            }
        }

        #endregion Public Constructors

        #region Properties

        public DelegateCommand AdvancedSearchCommand { get; private set; }

        public ObservableCollection<ISearch> SavedSearches { get; private set; }

        public ISearch SelectedSavedSearch
        {
            get
            {
                return this.selectedSavedSearch;
            }
            // Both tooltips depend on the selection, so both are notified. The value is then
            // forwarded to the Mediator unless suppressGlobalChanges is set, which keeps a global
            // clear from echoing back.
            set
            {
                this.selectedSavedSearch = value;
                this.Notify(() => SelectedSavedSearch);
                this.Notify(() => SearchButtonToolTip);
                this.Notify(() => SavedSearchesToolTip);
                if (!suppressGlobalChanges)
                {
                    this.scope.For<ISearch>().Selection.Set(this.selectedSavedSearch);
                }
            }
        }

        public DelegateCommand ClearSearchCommand { get; private set; }

        public DelegateCommand SearchCommand { get; private set; }

        public string SearchValue
        {
            get
            {
                return this.searchTextValue;
            }
            set
            {
                // Text that differs from the selected search's name drops the selection through
                // the field rather than the setter, so the global ISearch selection is left
                // untouched. The selection holds only while the box shows the search's name.
                if (this.selectedSavedSearch != null && this.selectedSavedSearch.Name != value)
                {
                    this.selectedSavedSearch = null;
                    this.Notify(() => SelectedSavedSearch);
                    this.Notify(() => SearchButtonToolTip);
                    this.Notify(() => SavedSearchesToolTip);
                }
                this.searchTextValue = value;
                this.Notify(() => SearchValue);
            }
        }

        public IView View { get; set; }

        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Reselects whatever search the Mediator already has selected. FirstOrDefault may give
        /// null, and LoadSavedSearches filters null entries out; in that case no saved search
        /// matches and SelectedSavedSearch becomes null.
        /// </summary>
        public void Initialize()
        {
            this.SavedSearches = new ObservableCollection<ISearch>();

            this.LoadSavedSearches(new[] { this.scope.For<ISearch>().Selection.Get().FirstOrDefault() });
        }

        /// <summary>
        /// Replaces the list with all saved searches for Article. It then selects the first one
        /// whose FilterDefinition.Id appears among currentSearches, so fresh instances from the
        /// service stand in for the passed ones. For example, after a search with id 7 is edited,
        /// the reloaded entry with id 7 is selected. Assigning through the property also sets the
        /// Mediator selection.
        /// </summary>
        public void LoadSavedSearches(IList<ISearch> currentSearches)
        {
            SavedSearches.Clear();
            this.service.GetAllSearches(typeof(Article)).ForEach(s => SavedSearches.Add(s));

            this.Notify(() => SavedSearches);

            if (!currentSearches.IsNullOrEmpty())
            {
                SelectedSavedSearch = SavedSearches.FirstOrDefault(s => currentSearches.Where(cs => cs != null).Select(currentSearch => currentSearch.FilterDefinition.Id).Contains(s.FilterDefinition.Id));

            }
        }


        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Only an empty selection is handled. The pane clears its saved search and text with
        /// suppressGlobalChanges set, so the setter does not write back into the Mediator during
        /// its own event.
        /// </summary>
        private void OnSearchSelectionChanged(IEnumerable<ISearch> searches)
        {
            if (searches.IsNullOrEmpty())
            {
                this.suppressGlobalChanges = true;
                this.SelectedSavedSearch = null;
                this.SearchValue = null;
                this.suppressGlobalChanges = false;
            }
        }

        private void OnSearchAdded(IList<ISearch> searches)
        {
            this.LoadSavedSearches(searches);
        }

        /// <summary>
        /// Reselects the previously selected search by id, or passes null when none was selected.
        /// If the selected search itself was deleted, no reloaded entry matches and the selection
        /// becomes null.
        /// </summary>
        private void OnSearchDeleted(IList<ISearch> deletedSearches)
        {
            this.LoadSavedSearches(this.selectedSavedSearch != null ? new[] { this.selectedSavedSearch } : null);
        }

        /// <summary>
        /// Only searches that are not new are reloaded here; new ones arrive through the Add event
        /// and OnSearchAdded.
        /// </summary>
        private void OnSearchChanged(IList<ISearch> changedSearches)
        {
            var editedSearches = changedSearches.Where(search => !search.IsNew).ToList();

            if (!editedSearches.IsNullOrEmpty())
            {
                this.LoadSavedSearches(editedSearches);
            }
        }

        /// <summary>
        /// Starts the editor with an empty, unsaved search named by LANG_ADVANCED_SEARCH. The
        /// editor reports back through the OnSearchChanged overload that takes an EditSearchResult.
        /// </summary>
        private void AdvancedSearch(object param)
        {
            var newSearch = this.CreateSearch(Language.GetLang("LANG_ADVANCED_SEARCH"), typeof(Article), null);
            var editSearchView = new EditSearchViewModel<Article>(new Filter.Views.Definitions.EditSearchView(), user, this.definitionBuilder, newSearch, this.OnSearchChanged);

            // The dialog is owned by the scope's DialogOwner window.
            var w = new Midafen2WpfUtilWrapper(scope.Views.DialogOwner);
            w.ShowDialog(editSearchView.View, editSearchView);
        }

        /// <summary>
        /// Each definition is created as shared and carries the current user's name and contact
        /// fields.
        /// </summary>
        private FilterDefinition CreateFilterDefinition(string name, Type entityType)
        {
            return new FilterDefinition
            {
                Name = name,
                EntityType = entityType,
                EntityTypeName = entityType.Name,
                Shared = true,
                User = new GaltenixUser
                {
                    Username = this.user.UserName,
                    FirstName = this.user.FirstName,
                    LastName = this.user.LastName,
                    Email = this.user.Email
                }
            };
        }

        /// <summary>
        /// Stores the serialized filter in Definition when a factory is given, then hands the
        /// definition to SearchFactory.CreateQuickSearch.
        /// </summary>
        private ISearch CreateQuickSearch(string name, Type entityType, IFilterFactory filterFactory)
        {
            var searchDefinition = this.CreateFilterDefinition(name, entityType);

            if (filterFactory != null)
            {
                searchDefinition.Definition = new Domain.Services.Filter.Serialization.SerializedFilter(entityType, filterFactory).ToString();
            }

            return SearchFactory.CreateQuickSearch(typeof(Article), searchDefinition, filterFactory);
        }

        /// <summary>
        /// Builds the same shared definition as CreateQuickSearch but wraps it as a regular search
        /// for entityType.
        /// </summary>
        private ISearch CreateSearch(string name, Type entityType, IFilterFactory filterFactory)
        {
            var searchDefinition = this.CreateFilterDefinition(name, entityType);

            if (filterFactory != null)
            {
                searchDefinition.Definition = new Domain.Services.Filter.Serialization.SerializedFilter(entityType, filterFactory).ToString();
            }

            return SearchFactory.CreateSearch(entityType, searchDefinition, filterFactory);
        }

        /// <summary>
        /// Only the Mediator selection is cleared here; the pane's own fields are reset by
        /// OnSearchSelectionChanged when it receives an empty selection.
        /// </summary>
        private void ClearSearch(object param)
        {
            this.scope.For<ISearch>().Selection.Clear();
        }

        /// <summary>
        /// A selected saved search is published again as it is. Otherwise the text in param
        /// decides: null or empty text clears the selection, and any other text becomes a quick
        /// search built by the composite builder.
        /// </summary>
        private void Search(object param)
        {
            if (this.selectedSavedSearch != null)
            {
                scope.For<ISearch>().Selection.Set(this.selectedSavedSearch);
            }
            else
            {
                // param is cast to string, so the command must be bound with the search text or
                // null as its parameter.
                var searchText = (string)param;

                if (string.IsNullOrEmpty(searchText))
                {
                    scope.For<ISearch>().Selection.Clear();
                }
                else
                {
                    var filterFactory = new CompositeQuickSearchFilterBuilder(this.user).BuildSearchFilter(searchText);
                    var search = CreateQuickSearch(searchText, typeof(Article), filterFactory);

                    // These selections are cleared before the search is set, so no earlier article
                    // level, classification or optional entity selection remains alongside the new
                    // quick search.
                    scope.For<ArticleLevel>().Selection.Clear();
                    scope.For<ClassificationType>().Selection.Clear();
                    scope.For<ClassificationEntry>().Selection.Clear();
                    search.OptionalEntityTypes.ForEach(oet => this.scope.For(oet).Selection.Clear());

                    scope.For<ISearch>().Selection.Set(search);
                }
            }
        }

        /// <summary>
        /// Callback from the editor. PerformSearch publishes the search without saving. SaveSearch
        /// stores it and, only if SaveFilter returns true, fires Add for a search that was new or
        /// Edit otherwise, which reloads the saved list. Other results do nothing.
        /// </summary>
        private void OnSearchChanged(ISearch search, EditSearchResult result)
        {
            switch (result)
            {
                case EditSearchResult.PerformSearch:
                    scope.For<ISearch>().Selection.Set(search);
                    break;

                case EditSearchResult.SaveSearch:
                    // IsNew is read before saving, so the Add or Edit choice reflects the state
                    // the search had before SaveFilter ran.
                    bool isNew = search.IsNew;

                    if (!new FilterDefinitionService(this.executer, this.user.UserName, this.user).SaveFilter(search.FilterDefinition))
                    {
                        break;
                    }
                    if (isNew)
                    {
                        this.scope.For<ISearch>().Add.Fire(search);
                    }
                    else
                    {
                        this.scope.For<ISearch>().Edit.Fire(search);
                    }
                    break;
            }
        }

        /// <summary>
        /// Selecting a level while the current search is a quick search converts it into an
        /// advanced search. An empty level selection or no current search leaves everything as it
        /// is.
        /// </summary>
        private void OnArticleLevelSelectionChanged(IEnumerable<ArticleLevel> levels)
        {
            if (!levels.Any() || !scope.For<ISearch>().Selection.Get().Any())
            {
                return;
            }
            var quickSearch = scope.For<ISearch>().Selection.Get().First() as IQuickSearch;
            if (quickSearch != null)
            {
                this.ConvertQuickSearch(quickSearch);
            }
        }

        /// <summary>
        /// Same conversion as for article levels, triggered by selecting articles.
        /// </summary>
        private void OnArticleSelectionChanged(IEnumerable<Article> articles)
        {
            if (!articles.Any() || !scope.For<ISearch>().Selection.Get().Any())
            {
                return;
            }
            var quickSearch = scope.For<ISearch>().Selection.Get().First() as IQuickSearch;
            if (quickSearch != null)
            {
                this.ConvertQuickSearch(quickSearch);
            }
        }

        /// <summary>
        /// Same conversion as for article levels, triggered by selecting classification entries.
        /// </summary>
        private void OnClassificationEntrySelectionChanged(IEnumerable<ClassificationEntry> entries)
        {
            if (!entries.Any() || !scope.For<ISearch>().Selection.Get().Any())
            {
                return;
            }
            var quickSearch = scope.For<ISearch>().Selection.Get().First() as IQuickSearch;
            if (quickSearch != null)
            {
                this.ConvertQuickSearch(quickSearch);
            }
        }

        /// <summary>
        /// Builds an advanced search from the quick search's filter and gives it the quick search's
        /// Id and name, so it takes the quick search's place in the selection. Setting the
        /// selection raises a non-empty change, which OnSearchSelectionChanged ignores.
        /// </summary>
        private void ConvertQuickSearch(IQuickSearch quickSearch)
        {
            var filterFactory = quickSearch.ConvertFromQuickSearch();

            var advancedSearch = this.CreateSearch(Language.GetLang("LANG_ADVANCED_SEARCH"), typeof(Article), filterFactory);
            advancedSearch.Id = quickSearch.Id;
            advancedSearch.FilterDefinition.Name = quickSearch.Name;

            scope.For<ISearch>().Selection.Set(advancedSearch);
        }

        #endregion Private Methods
    }
}
