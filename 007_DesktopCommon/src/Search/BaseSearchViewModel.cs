using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Filter;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.Filter.Views.Definitions;
using Desktop.Common.Navigation;
using Domain;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Search
{
    /// <summary>
    /// Search part of a perspective's navigation pane for TItem: a quick text search (the
    /// perspective's quick search filter builder), the saved searches of TItem and the advanced
    /// editor, all kept in step with the scope's ISearch selection. A quick search is turned into
    /// an advanced one when a tree selection is made, so both narrow the list together.
    /// </summary>
    public abstract class BaseSearchViewModel<TItem> : ViewModelBase, ISearchPaneViewModel
        where TItem : DbParametricItem, new()
    {
        private readonly Mediator scope;
        private readonly IUser user;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly ISearchService searchService;
        private readonly ISearchColumnDefinitionBuilder definitionBuilder;
        private readonly IAsyncHelper asyncHelper;
        private readonly ISearchFactory searchFactory;
        private readonly IQuickSearchFilterBuilder quickSearchFilterBuilder;
        private readonly ValueSelectorFactory valueSelectorFactory;

        private ISearch selectedSavedSearch;
        private string searchTextValue;
        /// <summary>
        /// Set while reacting to a selection cleared elsewhere, so writing SelectedSavedSearch does
        /// not push the change back into the shared selection.
        /// </summary>
        private bool suppressGlobalChanges;

        protected BaseSearchViewModel(Mediator scope, IUser user, IItemPropertyMapperFactory propertyMapperFactory,
            ISearchService searchService, ISearchColumnDefinitionBuilder definitionBuilder, IMessenger perspectiveMessenger,
            IAsyncHelper asyncHelper, ISearchFactory searchFactory, IQuickSearchFilterBuilder quickSearchFilterBuilder,
            ValueSelectorFactory valueSelectorFactory)
        {
            this.scope = scope;
            this.user = user;
            this.propertyMapperFactory = propertyMapperFactory;
            this.searchService = searchService;
            this.definitionBuilder = definitionBuilder;
            this.asyncHelper = asyncHelper;
            this.searchFactory = searchFactory;
            this.quickSearchFilterBuilder = quickSearchFilterBuilder;
            this.valueSelectorFactory = valueSelectorFactory;
            PerspectiveMessenger = perspectiveMessenger;

            SavedSearches = new ObservableCollection<ISearch>();
            AdvancedSearchCommand = new DelegateCommand(AdvancedSearch);
            ClearSearchCommand = new DelegateCommand(ClearSearch);
            SearchCommand = new DelegateCommand(Search);
        }

        public string Title => Language.GetLang("LANG_SEARCH");

        public string ClearSearchButtonToolTip => Language.GetLang("LANG_TOOLTIP_CLEAR_SEARCH");

        public string SearchButtonToolTip => SavedSearchesToolTip;

        /// <summary>
        /// A saved search shows its name (with a warning when it was modified while loading); with
        /// none selected, the tooltip lists what the quick search matches on.
        /// </summary>
        public string SavedSearchesToolTip
        {
            get
            {
                if (selectedSavedSearch == null)
                {
                    return quickSearchFilterBuilder.ToolTipText;
                }

                var perform = string.Format(Language.GetLang("LANG_PERFORM_SEARCH"), selectedSavedSearch.Name);
                return selectedSavedSearch.ModifiedDuringLoading
                    ? string.Format("{0}\n\n{1}", perform, Language.GetLang("LANG_SEARCH_WAS_MODIFIED_DURING_LOADING"))
                    : perform;
            }
        }

        public DelegateCommand AdvancedSearchCommand { get; }

        public DelegateCommand ClearSearchCommand { get; }

        public DelegateCommand SearchCommand { get; }

        public ObservableCollection<ISearch> SavedSearches { get; }

        public ISearch SelectedSavedSearch
        {
            get => selectedSavedSearch;
            set
            {
                selectedSavedSearch = value;
                NotifySavedSearch();
                if (!suppressGlobalChanges)
                {
                    scope.For<ISearch>().Selection.Set(selectedSavedSearch);
                }
            }
        }

        public string SearchValue
        {
            get => searchTextValue;
            set
            {
                // Typing anything but the selected saved search's name drops that selection (the
                // shared selection is left alone).
                if (selectedSavedSearch != null && selectedSavedSearch.Name != value)
                {
                    selectedSavedSearch = null;
                    NotifySavedSearch();
                }

                searchTextValue = value;
                Notify(() => SearchValue);
            }
        }

        public IView View { get; set; }

        protected IMessenger PerspectiveMessenger { get; }

        /// <summary>
        /// Loads the saved searches and selects the one the scope has selected, if any.
        /// </summary>
        public void Initialize()
        {
            LoadSavedSearches(scope.For<ISearch>().Selection.Get().ToList());
        }

        /// <summary>
        /// Starts following the scope's searches and selections (while the pane is shown).
        /// </summary>
        public void Setup()
        {
            OnSubscribeToEvents();
        }

        public void TearDown()
        {
            OnUnsubscribeFromEvents();
        }

        /// <summary>
        /// Reloads the saved searches of TItem and reselects the first whose filter definition is one
        /// of the given searches', so the selection survives a reload.
        /// </summary>
        public void LoadSavedSearches(IList<ISearch> currentSearches)
        {
            IList<ISearch> loaded = null;
            asyncHelper.Async(View, () => loaded = searchService.GetAllSearches(typeof(TItem), user), () =>
            {
                SavedSearches.Clear();
                loaded?.ForEach(SavedSearches.Add);
                Notify(() => SavedSearches);

                var currentIds = currentSearches.Where(search => search != null).Select(search => search.FilterDefinition.Id).ToList();
                if (currentIds.Any())
                {
                    SelectedSavedSearch = SavedSearches.FirstOrDefault(search => currentIds.Contains(search.FilterDefinition.Id));
                }
            });
        }

        /// <summary>
        /// Clears the tree selections of the perspective (levels, classifications...), so a text
        /// search alone narrows the list.
        /// </summary>
        protected abstract void ClearEntitySpecificSelection();

        /// <summary>
        /// Hands a quick search turned advanced to the list; the default sets it as the scope's
        /// search.
        /// </summary>
        protected virtual void PublishConvertedQuickSearch(ISearch advancedSearch)
        {
            scope.For<ISearch>().Selection.Set(advancedSearch);
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            scope.For<ISearch>().Add.After += OnSearchAdded;
            scope.For<ISearch>().Edit.After += OnSearchEdited;
            scope.For<ISearch>().Delete.After += OnSearchDeleted;
            scope.For<ISearch>().Selection.Changed.After += OnSearchSelectionChanged;
            scope.For<TItem>().Selection.Changed.After += OnEntitySelectionChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            scope.For<ISearch>().Add.After -= OnSearchAdded;
            scope.For<ISearch>().Edit.After -= OnSearchEdited;
            scope.For<ISearch>().Delete.After -= OnSearchDeleted;
            scope.For<ISearch>().Selection.Changed.After -= OnSearchSelectionChanged;
            scope.For<TItem>().Selection.Changed.After -= OnEntitySelectionChanged;
        }

        /// <summary>
        /// A selection made elsewhere while a quick search is the scope's search turns it into an
        /// advanced one with the same id and name.
        /// </summary>
        protected void OnEntitySelectionChanged<TEntity>(IList<TEntity> entities)
        {
            if (!entities.Any())
            {
                return;
            }

            if (scope.For<ISearch>().Selection.Get().FirstOrDefault() is IQuickSearch quickSearch)
            {
                var advancedSearch = CreateSearch(Language.GetLang("LANG_ADVANCED_SEARCH"), quickSearch.ConvertFromQuickSearch());
                advancedSearch.Id = quickSearch.Id;
                advancedSearch.FilterDefinition.Name = quickSearch.Name;
                PublishConvertedQuickSearch(advancedSearch);
            }
        }

        private void NotifySavedSearch()
        {
            Notify(() => SelectedSavedSearch);
            Notify(() => SearchButtonToolTip);
            Notify(() => SavedSearchesToolTip);
        }

        private void OnSearchSelectionChanged(IList<ISearch> searches)
        {
            // Only a cleared selection is handled here.
            if (searches.IsNullOrEmpty())
            {
                suppressGlobalChanges = true;
                SelectedSavedSearch = null;
                SearchValue = null;
                suppressGlobalChanges = false;
            }
        }

        private void OnSearchAdded(IList<ISearch> searches)
        {
            LoadSavedSearches(searches);
        }

        private void OnSearchEdited(IList<ISearch> searches)
        {
            // New searches come through Add.
            var edited = searches.Where(search => !search.IsNew).ToList();
            if (edited.Any())
            {
                LoadSavedSearches(edited);
            }
        }

        /// <summary>As the older search pane: the list is read again and the selected search stays selected unless it was deleted.</summary>
        private void OnSearchDeleted(IList<ISearch> searches)
        {
            LoadSavedSearches(new[] { selectedSavedSearch });
        }

        private void AdvancedSearch(object parameter)
        {
            // The editor starts on an unsaved search without a filter; its result comes back
            // through OnSearchEdited(ISearch, EditSearchResult).
            var editor = new EditSearchViewModel(user, definitionBuilder, propertyMapperFactory, valueSelectorFactory,
                CreateSearch(Language.GetLang("LANG_ADVANCED_SEARCH"), null), OnSearchEdited);
            new EditSearchView().ShowModalDialog(editor);
        }

        private void ClearSearch(object parameter)
        {
            scope.For<ISearch>().Selection.Clear();
        }

        private void Search(object parameter)
        {
            // A chosen saved search wins over typed text.
            if (selectedSavedSearch != null)
            {
                scope.For<ISearch>().Selection.Set(selectedSavedSearch);
                return;
            }

            var searchText = parameter as string ?? searchTextValue;
            if (string.IsNullOrEmpty(searchText))
            {
                scope.For<ISearch>().Selection.Clear();
                return;
            }

            var filterFactory = quickSearchFilterBuilder.BuildSearchFilter(searchText);
            var definition = CreateFilterDefinition(searchText);
            definition.Definition = new SerializedFilter(typeof(TItem), filterFactory).ToString();
            var search = searchFactory.CreateQuickSearch(typeof(TItem), definition, filterFactory);

            ClearEntitySpecificSelection();
            search.OptionalEntityTypes.ForEach(optional => scope.For(optional.EntityType).Selection.Clear());
            scope.For<ISearch>().Selection.Set(search);
        }

        private void OnSearchEdited(ISearch search, EditSearchResult result)
        {
            switch (result)
            {
                case EditSearchResult.PerformSearch:
                    scope.For<ISearch>().Selection.Set(search);
                    break;
                case EditSearchResult.SaveSearch:
                    // Read before saving: a save gives a new search its id.
                    var isNew = search.IsNew;
                    if (!searchService.SaveFilter(search.FilterDefinition))
                    {
                        break;
                    }

                    if (isNew)
                    {
                        scope.For<ISearch>().Add.FireAfter(search);
                    }
                    else
                    {
                        scope.For<ISearch>().Edit.FireAfter(search);
                    }

                    break;
            }
        }

        /// <summary>
        /// Every definition is created shared and owned by the current user.
        /// </summary>
        private FilterDefinition CreateFilterDefinition(string name)
        {
            return new FilterDefinition
            {
                Name = name,
                EntityType = typeof(TItem),
                EntityTypeName = typeof(TItem).Name,
                Shared = true,
                User = new GaltenixUser
                {
                    Username = user.UserName,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    Email = user.Email
                }
            };
        }

        private ISearch CreateSearch(string name, IFilterFactory filterFactory)
        {
            var definition = CreateFilterDefinition(name);
            if (filterFactory != null)
            {
                definition.Definition = new SerializedFilter(typeof(TItem), filterFactory).ToString();
            }

            return searchFactory.CreateSearch(typeof(TItem), definition, filterFactory);
        }
    }
}
