/*
 * Drives the log pane by listening on the mediator scope for selection, edit and focus changes of
 * systems, occurrences, articles and products. When exactly one item of the relevant kind is
 * selected, it loads that item's log entries. Each handler builds the matching log manager and
 * passes a query to LoadLogList. LoadLogList clears the list, runs the query through the async
 * helper and adds the rows only if no newer clear or load has started meanwhile. The grid columns
 * are defined and loaded once at construction and saved when the pane closes.
 */
using System.Collections.ObjectModel;
using Desktop.Common.ViewModels;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Infrastructure.Data;
using Domain;
using Domain.Services.Log;
using Domain.Services.Log.Articles;
using Domain.Services.Log.Occurrences;
using Domain.Services.Log.Products;
using Domain.Services.Log.Systems;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using Desktop.Common.Log.LogEntryList;
using Desktop.Common.Notification;
using Desktop.Common.PaneTitles;
using System;
using System.Linq;
using System.Collections.Generic;

namespace SYVARO.Log.LogEntryList
{
    public class LogEntryListViewModel : BasePaneViewModel<LogEntryListView>
    {
        /// <summary>
        /// Key under which the column definitions manager stores and loads this grid's column
        /// layout.
        /// </summary>
        private const string SaveKey = "LogEntriesListViewModel";


        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IAsyncHelper loader;
        private readonly IDynWindowCacheProvider dynCacheProvider;
        /// <summary>
        /// Token for the newest load. ClearLogList replaces it, so a background load that finishes
        /// with an older token is dropped instead of adding stale rows.
        /// </summary>
        private object currentLoad = new object();


        public LogEntryListViewModel(Mediator scope, ISqlExecuter executer, IProject project, IAsyncHelper asyncHelper, IDynWindowCacheProvider dynCacheProvider) : base(new LogEntryListView(), scope)
        {
            this.dynCacheProvider = dynCacheProvider;
            this.executer = executer;
            this.project = project;
            loader = asyncHelper;

            LogEntries = new ObservableCollection<LogEntryListEntryViewModel>();
            // WPF then locks on the async helper object whenever it touches the collection, so
            // rows added from a completion callback don't break the bound list.
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(LogEntries, loader);

            // The selection and edit events of all four entity kinds lead into one per-type loader
            // each; an edit reloads the log so the newly logged changes show up.
            scope.For<Domain.System>().Selection.Changed.After += SystemSelectionChanged;
            scope.For<Domain.System>().Edit.After += SystemEdited;
            scope.For<Occurrence>().Selection.Changed.After += OccurrenceSelectionChanged;
            scope.For<Occurrence>().Edit.After += OccurrenceEdited;
            scope.For<Article>().Selection.Changed.After += ArticleSelectionChanged;
            scope.For<Article>().Edit.After += ArticleEdited;
            scope.For<Product>().Selection.Changed.After += ProductSelectionChanged;
            scope.For<Product>().Edit.After += ProductEdited;
            scope.Focus.Changed += OnGlobalFocusChanged;


            ColumnDefinitions = GetColumnDefinitions();
            Notify(() => ColumnDefinitions);
            Notify(() => LogEntries);
        }


        public GridListViewColumnDefinitionsManager ColumnDefinitions { get; }
        public ObservableCollection<LogEntryListEntryViewModel> LogEntries { get; }


        protected override string PaneName
        {
            get { return Language.GetLang("LANG_LOG"); }
        }


        /// <summary>
        /// Only becoming visible triggers work, because LoadLogList skips queries while the pane is
        /// hidden; hiding the pane leaves the current rows as they are.
        /// </summary>
        public override void OnIsVisibleChanged()
        {
            if (IsPaneVisible)
            {
                OnShown();
            }
        }


        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.No);
        }


        protected override void OnShown()
        {
            base.OnShown();

            var focusHandler = Scope.Focus;

            // The current focus state is fed into the focus handler so that a pane shown later
            // still loads the log of whatever is selected right now.
            OnGlobalFocusChanged(focusHandler.GetFocusedEntityType(), focusHandler.GetFocusedPaneViewModelType());
        }


        protected override void OnClosed()
        {
            base.OnClosed();
            // Saves the column layout under SaveKey, which the Load call in GetColumnDefinitions
            // reads back in the next instance.
            ColumnDefinitions.Save(ColumnDefinitions.ColumnCollection);
        }


        // focus change handles the rest
        protected override void Focused()
        { }


        #region Event Handlers
        /// <summary>
        /// An edit takes the same path as a selection change, so a reload only happens when exactly
        /// one system was edited.
        /// </summary>
        private void SystemEdited(IList<Domain.System> systems)
        {
            if (systems == null)
                return;

            SystemSelectionChanged(systems);
        }


        private void SystemSelectionChanged(IList<Domain.System> systems)
        {
            // With none or several systems the method returns without clearing, so the previous
            // rows stay; empty selections are cleared only by the focus handler.
            if (systems == null || systems.Count != 1)
                return;

            // The cache is read once into a local, so the delegate given to the log manager always
            // returns this same instance.
            Domain.DynGui.WindowCache dynCache = dynCacheProvider.SystemDynGuiCache;
            var id = systems.First().Id;

            var sysLogManager = new SystemLogManager(() => dynCache, ItemPropertyMapperFactory.Instance);

            // The query is passed as a delegate, so it runs later inside LoadLogList through the
            // async helper, not here; the title below is updated right away, before any rows
            // arrive.
            LoadLogList(() => sysLogManager.GetLogsForSystemId(id, executer, project, new SystemLogManagerGetLogOptions { GetAll = true }));
            TitleController.UpdateTitleBasedOn(systems);
        }


        private void ProductEdited(IList<Product> products)
        {
            if (products == null)
                return;

            ProductSelectionChanged(products);
        }


        private void ProductSelectionChanged(IList<Product> products)
        {
            if (products == null || products.Count != 1)
                return;

            // Products take the article cache from the provider, as articles do.
            Domain.DynGui.WindowCache dynCache = dynCacheProvider.ArticleDynGuiCache;
            var id = products.First().Id;

            var sysLogManager = new ProductLogManager(() => dynCache, ItemPropertyMapperFactory.Instance);

            LoadLogList(() => sysLogManager.GetLogsForProductId(id, executer, project, new ProductLogManagerGetLogOptions { GetAll = true }));
            TitleController.UpdateTitleBasedOn(products);
        }


        private void OccurrenceEdited(IList<Occurrence> occurrences)
        {
            if (occurrences == null)
                return;

            OccurrenceSelectionChanged(occurrences);
        }


        private void OccurrenceSelectionChanged(IList<Occurrence> occurrences)
        {
            if (occurrences == null || occurrences.Count != 1)
                return;

            Domain.DynGui.WindowCache dynCache = dynCacheProvider.OccurrenecDynGuiCache;
            var id = occurrences.First().Id;

            var sysLogManager = new OccurrenceLogManager(() => dynCache, ItemPropertyMapperFactory.Instance);

            LoadLogList(() => sysLogManager.GetLogsForOccurrenceId(id, executer, project, new OccurrenceLogManagerGetLogOptions { GetAll = true }));
            TitleController.UpdateTitleBasedOn(occurrences);
        }


        private void ArticleEdited(IList<Article> articles)
        {
            if (articles == null)
                return;

            ArticleSelectionChanged(articles);
        }


        private void ArticleSelectionChanged(IList<Article> articles)
        {
            if (articles == null || articles.Count != 1)
                return;

            Domain.DynGui.WindowCache dynCache = dynCacheProvider.ArticleDynGuiCache;
            var id = articles.First().Id;

            // Unlike the other three log managers, this one is built without the property mapper
            // factory.
            var articleLogManager = new ArticleLogManager(() => dynCache);

            LoadLogList(() => articleLogManager.GetLogsForArticleId(id, executer, project, new ArticleLogManagerGetLogOptions { GetAll = true }));
            TitleController.UpdateTitleBasedOn(articles);
        }


        /// <summary>
        /// Runs on focus changes and from OnShown. A null entity type leaves the list untouched.
        /// For one of the four known types, the list is cleared if nothing of that type is
        /// selected; otherwise that type's selection handler runs, and it loads only for a single
        /// selection. Any other type clears the list.
        /// </summary>
        private void OnGlobalFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            if (focusedEntityType == null)
                return;

            // Rebuilt on each call; every action reads the scope's selection at the moment it
            // runs, not when the dictionary is built.
            var changeMethodsByType = new Dictionary<Type, Action>
            {
                {typeof(Occurrence), () => OccurrenceSelectionChanged(Scope.For<Occurrence>().Selection.Get())},
                {typeof(Article), () => ArticleSelectionChanged(Scope.For<Article>().Selection.Get())},
                {typeof(Domain.System), () => SystemSelectionChanged(Scope.For<Domain.System>().Selection.Get())},
                {typeof(Product), () => ProductSelectionChanged(Scope.For<Product>().Selection.Get())}
            };

            if (changeMethodsByType.ContainsKey(focusedEntityType))
            {
                var currentlySelected = Scope.For(focusedEntityType).Selection.Get();
                // Example: focus moves to Article with two articles selected. Any() is true, so
                // nothing is cleared, and ArticleSelectionChanged returns on Count != 1, so the
                // previous rows remain.
                if (currentlySelected == null || !currentlySelected.Any())
                {
                    ClearLogList();
                    return;
                }
                changeMethodsByType[focusedEntityType]();
            }
            else
            {
                ClearLogList();
            }
        }
        #endregion Event Handlers


        private void ClearLogList()
        {
            // An empty list resets the title to the no-selection state; the article element type
            // does not matter for an empty list.
            TitleController.UpdateTitleBasedOn(new List<Article>());
            // Replacing the token before clearing makes any load still running discard its result
            // when it completes.
            currentLoad = new object();
            LogEntries.Clear();
        }


        private void LoadLogList(Func<IEnumerable<ILogEntry>> getLogAction)
        {
            // The list is always cleared first, even while hidden, so a hidden pane never keeps
            // another item's rows; the skipped query is made up by OnShown when the pane becomes
            // visible.
            ClearLogList();

            if (!IsPaneVisible)
                return;

            // The query runs off the UI thread. The rows are added afterwards only if no later
            // clear or load has started since.
            IList<LogEntryListEntryViewModel> entries = null;
            object load = currentLoad;
            // The first delegate also wraps every entry in a row view model off the UI thread, so
            // the completion step only has to add the finished list.
            loader.Async(View,
                () => entries = getLogAction.Invoke().Select(e => new LogEntryListEntryViewModel(e)).ToList(),
                () => { if (load == currentLoad) LogEntries.AddRangeUnique(entries); });
        }


        /// <summary>
        /// Defines nine columns in display order; ++position numbers them 1 to 9 as
        /// DefaultPosition. Each first argument names the row property shown, such as
        /// "ActionAndField". Load runs after all columns are added, so the layout stored under
        /// SaveKey can apply to each of them.
        /// </summary>
        private GridListViewColumnDefinitionsManager GetColumnDefinitions()
        {
            var position = 0;
            string groupName = Language.GetLang("LANG_LOG");

            GridListViewColumnDefinitionsManager columnDefinitions = new GridListViewColumnDefinitionsManager(SaveKey);
            columnDefinitions.Add(new GridListColumnDefinition("Time", Language.GetLang("LANG_TIME")) { DefaultPosition = ++position, DataFormat = ListViewColumnDataFormat.NonLocalizedMediumDateTime, GroupName = groupName });
            // The header joins the localized Action and Field titles as "action - field", matching
            // how the row joins the two values.
            columnDefinitions.Add(new GridListColumnDefinition("ActionAndField", string.Format("{0} - {1}", Language.GetLang("LANG_ACTION"), Language.GetLang("LANG_FIELD"))) { DefaultPosition = ++position, DefaultWidth = 150, GroupName = groupName });
            // Action and Field are the only columns that set the multiple-selection include
            // option.
            columnDefinitions.Add(new GridListColumnDefinition("Action", Language.GetLang("LANG_ACTION")) { DefaultPosition = ++position, IncludeOption = ListViewColumnIncludeOption.MultipleSelectionAllowed, GroupName = groupName });
            columnDefinitions.Add(new GridListColumnDefinition("Field", Language.GetLang("LANG_FIELD")) { DefaultPosition = ++position, IncludeOption = ListViewColumnIncludeOption.MultipleSelectionAllowed, GroupName = groupName });
            columnDefinitions.Add(new GridListColumnDefinition("OldValue", Language.GetLang("LANG_OLD_VALUE")) { DefaultPosition = ++position, GroupName = groupName });
            columnDefinitions.Add(new GridListColumnDefinition("NewValue", Language.GetLang("LANG_NEW_VALUE")) { DefaultPosition = ++position, GroupName = groupName });
            columnDefinitions.Add(new GridListColumnDefinition("UserInfo", Language.GetLang("LANG_USER")) { DefaultPosition = ++position, GroupName = groupName });
            columnDefinitions.Add(new GridListColumnDefinition("ChangeNote", Language.GetLang("LANG_LOG_NOTE")) { DefaultPosition = ++position, GroupName = groupName });
            columnDefinitions.Add(new GridListColumnDefinition("ChangeList", Language.GetLang("LANG_CHANGE_LIST")) { DefaultPosition = ++position, GroupName = groupName });
            columnDefinitions.Load();

            return columnDefinitions;
        }
    }
}
