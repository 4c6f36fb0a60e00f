/*
 * Shows the change log of whichever single system, occurrence or article is selected, reloading on
 * selection changes, edits and global focus changes raised through the Mediator scope. Each load
 * first empties the list and resets the selection title. It then fetches entries in the background
 * through the async helper and appends them only if no newer clear or load has begun, which a
 * fresh token object in currentLoad tracks. Loads are skipped while the pane is hidden, and
 * becoming visible replays the current focus so the list catches up. The column layout is defined
 * and loaded at construction and saved when the pane closes.
 */
namespace SYVARO.Log.LogEntryList
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;


    using Desktop.Common.Notification;
    using Desktop.Common.PaneTitles;
    using Desktop.Common.ViewModels;

    using Domain;
    using Domain.DynGui;
    using Domain.Services.Logs;
    using Domain.Services.Logs.Articles;
    using Domain.Services.Logs.Occurrences;
    using Domain.Services.Logs.Systems;

    using Frontend.Controls.WPF.GridListView;
    using Frontend.WPF.Multithreading;

    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM.Property.Mapper;

    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;

    using Occurrence = Domain.Occurrence;
    using System = Domain.System;
    using IProject = Domain.IProject;
    using Article = Domain.Article;

    #endregion

    /// <summary>
    /// Provides a view model to show logging-events.
    /// </summary>
    public class LogEntryListViewModel : BasePaneViewModel<LogEntryListView>
    {
        /// <summary>
        /// The configuration save-key.
        /// </summary>
        private const string SaveKey = "LogEntriesListViewModel";

        private readonly ISqlExecuter executer;

        private readonly IProject project;

        private readonly IAsyncHelper loader;

        private readonly ITitleGenerationRules titleGenerationRules;

        /// <summary>
        /// Load token, replaced on every clear, so a completion callback holding an older instance
        /// knows its results are stale and drops them; only reference identity matters.
        /// </summary>
        private object currentLoad = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntryListViewModel"/> class.
        /// </summary>
        /// <param name="scope">
        /// The scope.
        /// </param>
        /// <param name="executer">
        /// An instance of an <see cref="ISqlExecuter"/>.
        /// </param>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <param name="asyncHelper">
        /// The async helper.
        /// </param>
        /// <param name="titleGenerationRules">
        /// The rules the pane title is built by.
        /// </param>
        public LogEntryListViewModel(
            Mediator scope, 
            ISqlExecuter executer,
            IProject project,
            IAsyncHelper asyncHelper,
            ITitleGenerationRules titleGenerationRules)
            : base(new LogEntryListView(), scope)
        {
            this.executer = executer;
            this.project = project;
            this.loader = asyncHelper;
            this.titleGenerationRules = titleGenerationRules;

            this.LogEntries = new ObservableCollection<LogEntryListEntryViewModel>();
            // The loader instance serves as the lock object WPF takes when it accesses LogEntries,
            // so the collection can be changed off the UI thread under that same lock.
            BindingOperations.EnableCollectionSynchronization(this.LogEntries, this.loader);

            // Edit events are routed through the same handlers as selection changes, so an edited
            // entity reloads its log as if it had just been selected.
            scope.For<System>().Selection.Changed.After += this.SystemSelectionChanged;
            scope.For<System>().Edit.After += this.SystemEdited;
        
            scope.For<Occurrence>().Selection.Changed.After += this.OccurrenceSelectionChanged;
            scope.For<Occurrence>().Edit.After += this.OccurrenceEdited;

            scope.For<Article>().Selection.Changed.After += this.ArticleSelectionChanged;
            scope.For<Article>().Edit.After += this.ArticleEdited;

            scope.Focus.Changed += this.OnGlobalFocusChanged;

            // Columns are built and their saved layout loaded once here; OnClosed writes the
            // layout back through the same manager.
            this.ColumnDefinitions = this.GetColumnDefinitions();
            this.Notify(() => this.ColumnDefinitions);

            this.Notify(() => this.LogEntries);
        }

        public GridListViewColumnDefinitionsManager ColumnDefinitions { get; }

        /// <summary>
        /// Gets a collection of log-entries.
        /// </summary>
        public ObservableCollection<LogEntryListEntryViewModel> LogEntries { get; }

        /// <summary>
        /// Gets the name of the pane.
        /// </summary>
        protected override string PaneName => Language.GetLang("LANG_LOG");

        /// <summary>
        /// The is visible changed.
        /// </summary>
        public override void OnIsVisibleChanged()
        {
            // Only the change to visible matters. LoadLogList skips the fetch while the pane is
            // hidden, so on showing, OnShown re-runs the focus logic to load what is currently
            // selected; hiding leaves the list as it is.
            if (this.IsPaneVisible)
            {
                this.OnShown();
            }
        }

        /// <summary>
        /// Creates a title controller for the pane.
        /// </summary>
        /// <returns>
        /// Returns the created title builder.
        /// </returns>
        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(
                this.PaneName,
                SupportsMultiSelection.No,
                this.titleGenerationRules);
        }

        /// <summary>
        /// Post-event handling if the pane was opened.
        /// </summary>
        protected override void OnShown()
        {
            base.OnShown();

            var focusHandler = this.Scope.Focus;
            // Replaying the current focus reuses the same path as a live focus change, including
            // clearing when nothing suitable is focused.
            this.OnGlobalFocusChanged(focusHandler.GetFocusedEntityType(), focusHandler.GetFocusedPaneViewModelType());
        }

        /// <summary>
        /// Post-event handling if the pane was closed.
        /// </summary>
        protected override void OnClosed()
        {
            base.OnClosed();
            // Persists the current column arrangement under SaveKey.
            this.ColumnDefinitions.Save(this.ColumnDefinitions.ColumnCollection);
        }

        /// <inheritdoc/>
        protected override void Focused()
        {
        }

        /// <summary>
        /// The system edited.
        /// </summary>
        /// <param name="systems">
        /// The systems.
        /// </param>
        private void SystemEdited(IList<System> systems)
        {
            // A null list is ignored here; SystemSelectionChanged would also drop it, along with
            // any list that does not hold exactly one system.
            if (systems != null)
            {
                this.SystemSelectionChanged(systems);
            }
        }

        /// <summary>
        /// The system selection changed.
        /// </summary>
        /// <param name="systems">
        /// The systems.
        /// </param>
        private void SystemSelectionChanged(IList<System> systems)
        {
            // Only a single selected system loads a log. An empty or multi-item selection returns
            // without clearing, so selecting two systems leaves the last single system's log on
            // screen.
            if (systems == null || systems.Count != 1)
            {
                return;
            }

            WindowCache dynCache = ProjectBase.CurrentInstance.AppData.SystemWindowCache;
            // The id is copied into a local before the lambda, so the background fetch uses this
            // selection's id even if the selection changes later.
            int systemId = systems.First().Id;

            var sysLogManager = new SystemLogManager(() => dynCache, ItemPropertyMapperFactory.Instance);

            // The delegate is not run here: LoadLogList hands it to the background loader, or
            // drops it if the pane is hidden.
            this.LoadLogList(
                () => sysLogManager.GetLogsForSystemId(
                    systemId,
                    this.executer,
                    new SystemLogManagerGetLogOptions() { GetAll = true }));

            // The title is set after LoadLogList's own clear has reset it, so it names the
            // selection while entries are still loading or when the hidden pane skips the fetch.
            this.TitleController.UpdateSelectionTitleBasedOn(systems);
        }

        /// <summary>
        /// The occurrence edited.
        /// </summary>
        /// <param name="occurrences">
        /// The occurrences.
        /// </param>
        private void OccurrenceEdited(IList<Occurrence> occurrences)
        {
            if (occurrences != null)
            {
                this.OccurrenceSelectionChanged(occurrences);
            }
        }

        /// <summary>
        /// The occurrence selection changed.
        /// </summary>
        /// <param name="occurrences">
        /// The occurrences.
        /// </param>
        private void OccurrenceSelectionChanged(IList<Occurrence> occurrences)
        {
            if (occurrences == null || occurrences.Count != 1)
            {
                return;
            }

            // Occurrences read from the article-instance window cache, the same cache the article
            // handler uses, while systems use their own cache.
            WindowCache dynCache = ProjectBase.CurrentInstance.AppData.ArticleInstanceWindowCache;
            int occurrenceId = occurrences.First().Id;

            var logManager =
                new OccurrenceLogManager(() => dynCache, ItemPropertyMapperFactory.Instance);

            this.LoadLogList(
                () => logManager.GetLogsForOccurrenceId(
                    occurrenceId,
                    this.executer,
                    new OccurrenceLogManagerGetLogOptions() { GetAll = true }));

            this.TitleController.UpdateSelectionTitleBasedOn(occurrences);
        }

        /// <summary>
        /// The article edited.
        /// </summary>
        /// <param name="articles">
        /// The articles.
        /// </param>
        private void ArticleEdited(IList<Article> articles)
        {
            if (articles != null)
            {
                this.ArticleSelectionChanged(articles);
            }
        }

        /// <summary>
        /// The article selection changed.
        /// </summary>
        /// <param name="articles">
        /// The articles.
        /// </param>
        private void ArticleSelectionChanged(IList<Article> articles)
        {
            if (articles == null || articles.Count != 1)
            {
                return;
            }

            WindowCache dynCache = ProjectBase.CurrentInstance.AppData.ArticleInstanceWindowCache;
            int articleId = articles.First().Id;

            // Same single-item rule as for systems; the article log manager is built from the
            // cache alone, without a property mapper.
            var logManager =
                new ArticleLogManager(() => dynCache);

            this.LoadLogList(
                () => logManager.GetLogsForArticleId(
                    articleId,
                    this.executer,
                    new ArticleLogManagerGetLogOptions() { GetAll = true }));

            this.TitleController.UpdateSelectionTitleBasedOn(articles);
        }

        /// <summary>
        /// The on global focus changed.
        /// </summary>
        /// <param name="focusedEntityType">
        /// The focused entity type.
        /// </param>
        /// <param name="focusedPaneViewModelType">
        /// The focused pane view model type.
        /// </param>
        private void OnGlobalFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            // Without a focused entity type nothing is cleared or loaded, so the list keeps its
            // entries.
            if (focusedEntityType == null)
            {
                return;
            }

            // Maps each loggable entity type to a reload that fetches the current selection of
            // that type from the scope.
            var entityActions = new Dictionary<Type, global::System.Action>
            {
                { 
                    typeof(Occurrence), 
                    () => this.OccurrenceSelectionChanged(this.Scope.For<Occurrence>().Selection.Get()) 
                },
                {
                    typeof(Article),
                    () => this.ArticleSelectionChanged(this.Scope.For<Article>().Selection.Get())
                },
                {
                    typeof(System),
                    () => this.SystemSelectionChanged(this.Scope.For<System>().Selection.Get())
                }
            };

            if (entityActions.ContainsKey(focusedEntityType))
            {
                // The selection is read through the non-generic For overload, so one check covers
                // all three types before the typed action re-reads it.
                var selection = this.Scope.For(focusedEntityType).Selection.Get();
                // An empty selection of the focused type clears the list. A non-empty one runs the
                // matching handler, which still needs exactly one item: with two articles selected
                // and articles focused, the handler returns early and the previous entries stay.
                if (selection == null || !selection.Any())
                {
                    this.ClearLogList();
                    return;
                }

                entityActions[focusedEntityType].Invoke();
                return;
            }

            // Focus on any other entity type clears the list and title.
            this.ClearLogList();
        }

        /// <summary>
        /// Clears the log list.
        /// </summary>
        private void ClearLogList()
        {
            // The title is reset with an empty article list regardless of which entity type was
            // loaded before.
            this.TitleController.UpdateSelectionTitleBasedOn<Article>(new List<Article>());
            // Replacing the token makes every load still in flight discard its results when it
            // completes.
            this.currentLoad = new object();
            this.LogEntries.Clear();
        }

        /// <summary>
        /// The load log list.
        /// </summary>
        /// <param name="getLogAction">
        /// The get log action.
        /// </param>
        private void LoadLogList(Func<IEnumerable<ILogEntry>> getLogAction)
        {
            // Clearing comes before the visibility check, so a selection made while the pane is
            // hidden still empties the list and cancels any pending load; OnShown reloads later.
            this.ClearLogList();

            if (!this.IsPaneVisible)
            {
                return;
            }

            // The fetch runs through the loader, bound to this view. The completion callback adds
            // the rows only if no later clear or load has started since.
            IList<LogEntryListEntryViewModel> entries = null;
            object load = this.currentLoad;
            // The work delegate fills entries, wrapping each log entry in a
            // LogEntryListEntryViewModel, and the completion delegate reads it.
            this.loader.Async(
                this.View,
                () => entries = getLogAction().Select(e => new LogEntryListEntryViewModel(e)).ToList(),
                () =>
                {
                    if (load == this.currentLoad)
                    {
                        this.LogEntries.AddRangeUnique(entries);
                    }
                });
        }

        /// <summary>
        /// Gets the column definitions.
        /// </summary>
        /// <returns>
        /// Returns the column definitions as <see cref="GridListViewColumnDefinitionsManager"/>.
        /// </returns>
        private GridListViewColumnDefinitionsManager GetColumnDefinitions()
        {
            // counter numbers the default positions in the order columns are added, so Time gets
            // 1, ActionAndField 2 and ChangeList 9; inserting a column shifts every later
            // position.
            int counter = 0;
            string groupName = Language.GetLang("LANG_LOG");

            var columnDefinitions = new GridListViewColumnDefinitionsManager(LogEntryListViewModel.SaveKey);
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "Time",
                        Language.GetLang("LANG_TIME"))
                    {
                        DefaultPosition = ++counter, DataFormat = ListViewColumnDataFormat.ExcelDate,
                        GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "ActionAndField",
                        string.Format("{0} - {1}", Language.GetLang("LANG_ACTION"), Language.GetLang("LANG_FIELD")))
                    {
                        // The combined action-and-field column is shown by default with width 150,
                        // while the separate Action and Field columns below are optional and start
                        // hidden.
                        DefaultPosition = ++counter, DefaultWidth = 150, GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "Action",
                        Language.GetLang("LANG_ACTION"))
                    {
                        DefaultPosition = ++counter, IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF, 
                        GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "Field",
                        Language.GetLang("LANG_FIELD"))
                    {
                        DefaultPosition = ++counter, IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF, 
                        GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "OldValue",
                        Language.GetLang("LANG_OLD_VALUE"))
                    {
                        DefaultPosition = ++counter, GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "NewValue",
                        Language.GetLang("LANG_NEW_VALUE"))
                    {
                        DefaultPosition = ++counter, GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "UserInfo",
                        Language.GetLang("LANG_USER"))
                    {
                        DefaultPosition = ++counter, GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "ChangeNote",
                        Language.GetLang("LANG_LOG_NOTE"))
                    {
                        DefaultPosition = ++counter, GroupName = groupName
                    });
            columnDefinitions
                .Add(
                    new GridListColumnDefinition(
                        "ChangeList",
                        Language.GetLang("LANG_CHANGE_LIST"))
                    {
                        DefaultPosition = ++counter, GroupName = groupName
                    });

            // Load runs once, after all nine definitions are added, under the SaveKey given to the
            // manager's constructor.
            columnDefinitions.Load();

            return columnDefinitions;
        }
    }
}
