/*
 * Shows the change log of the single selected system or product in a pane, reloading whenever the
 * selection, an edit or the global focus changes. Each load clears the list, then fetches entries
 * in the background through a legacy log manager. The results are added only if no newer clear or
 * load has happened since, which the currentLoad token tracks. A hidden pane skips loading, and
 * showing the pane reloads from the currently focused entity type. The columns are defined in the
 * constructor, and the column manager built from them is assigned later through the async helper
 * and saved when the pane closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Desktop.Common.Panes;

using Domain;
using Domain.DynGui;
using Domain.Services.Logs;
using Domain.Services.Logs.Products;
using Domain.Services.Logs.Systems;

using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;

using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Logs.LogEntryList
{
    public class LogEntryListViewModel : BasePaneViewModel<LogEntryListView>
    {
        /// <summary>
        /// Key passed to CreateColumnManager, naming the column layout that Save stores for this
        /// list.
        /// </summary>
        const string SaveKey = "LogEntriesListViewModel";
        readonly IUserPermission user;
        readonly ISqlExecuter executer;
        readonly IAsyncHelper loader;
        readonly IDynWindowCacheProvider dynCacheProvider;
        readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        readonly IColumnBuilder columnBuilder;
        readonly ITitleGenerationRules titleGenerationRules;
        IColumnManager columnDefinitions;
        /// <summary>
        /// Token for the newest load. ClearLogList replaces it, and a background load adds its
        /// results only if the token it captured is still the current one.
        /// </summary>
        object currentLoad = new object();

        public IColumnManager ColumnDefinitions
        {
            get { return columnDefinitions; }
            private set
            {
                columnDefinitions = value;
                Notify( "ColumnDefinitions" );
                Notify( () => LogEntries ); //Columns has changed check if bindings also need to be changed
            }
        }

        public ObservableCollection<LogEntryListEntryViewModel> LogEntries { get; private set; }

        protected override string PaneName
        {
            get { return Languages.Language.GetLang( "LANG_LOG" ); }
        }

        public LogEntryListViewModel( Mediator scope, IUserPermission user, ISqlExecuter executer, IAsyncHelper asyncHelper, IDynWindowCacheProvider dynCacheProvider,
            IItemPropertyMapperFactory itemPropertyMapperFactory, IColumnBuilder columnBuilder, ITitleGenerationRules titleGenerationRules,
            IPerspectiveModule currentPerspective )
            : base( new LogEntryListView(), scope, currentPerspective )
        {
            this.user = user;
            this.dynCacheProvider = dynCacheProvider;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.columnBuilder = columnBuilder;
            this.titleGenerationRules = titleGenerationRules;
            this.executer = executer;
            loader = asyncHelper;
            this.dynCacheProvider = dynCacheProvider;

            LogEntries = new ObservableCollection<LogEntryListEntryViewModel>();
            // Registers loader as the lock WPF takes around its own access to LogEntries, so the
            // collection can be changed from async callbacks off the UI thread.
            BindingOperations.EnableCollectionSynchronization( LogEntries, loader );

            // Selection and edit events for systems and products, and global focus changes, each
            // end in a reload or a clear of the list.
            scope.For<Domain.System>().Selection.Changed.After += SystemSelectionChanged;
            scope.For<Domain.System>().Edit.After += SystemEdited;
            scope.For<Product>().Selection.Changed.After += ProductSelectionChanged;
            scope.For<Product>().Edit.After += ProductEdited;
            scope.Focus.Changed += OnGlobalFocusChanged;
            // Called from the constructor, so the default columns exist before the pane is first
            // shown.
            GetColumnDefinitions();
        }

        public override void OnIsVisibleChanged()
        {
            // Only becoming visible triggers a reload. Hiding the pane leaves the list as it is.
            if ( IsPaneVisible )
            {
                OnShown();
            }
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder( PaneName, SupportsMultiSelection.No, titleGenerationRules );
        }

        protected override void OnShown()
        {
            base.OnShown();
            FocusHandler focus = Scope.Focus;
            // Reloads from whichever entity type has focus now, because loads are skipped while
            // the pane is hidden.
            OnGlobalFocusChanged( focus.GetFocusedEntityType() );
        }

        protected override void OnClosed()
        {
            base.OnClosed();
            ColumnDefinitions.Save();
        }

        protected override void Focused()
        {
        }

        void SystemEdited( IList<Domain.System> systems )
        {
            // An edit reloads the log of the edited systems, which again needs exactly one system.
            if ( systems != null )
            {
                SystemSelectionChanged( systems );
            }
        }

        void SystemSelectionChanged( IList<Domain.System> systems )
        {
            // Logs are shown for exactly one system. Null, empty or multiple selections return and
            // keep the current list and title.
            if ( systems == null || systems.Count != 1 )
            {
                return;
            }
            // The cache and Id are read now, so the deferred query uses the values from this
            // selection.
            WindowCache dynCache = dynCacheProvider.SystemDynGuiCache;
            int systemId = systems.First().Id;

            var sysLogManager = new SystemLegacyLogManager( () => dynCache, itemPropertyMapperFactory );
            // GetAll is set to true, and the query itself runs inside LoadLogList's background
            // work.
            LoadLogList( () => sysLogManager.GetLogsForSystemId( systemId, executer,
                new SystemLegacyLogManagerGetLogOptions {
                    GetAll = true
                } ) );
            TitleController.UpdateSelectionTitleBasedOn( systems );
        }

        void ProductEdited( IList<Product> products )
        {
            if ( products != null )
            {
                ProductSelectionChanged( products );
            }
        }

        void ProductSelectionChanged( IList<Product> products )
        {
            // Same rule as for systems: only a selection of exactly one product loads a log.
            if ( products == null || products.Count != 1 )
            {
                return;
            }
            WindowCache dynCache = dynCacheProvider.ArticleDynGuiCache;
            int productId = products.First().Id;

            var sysLogManager = new ProductLegacyLogManager( () => dynCache, itemPropertyMapperFactory );
            // Unlike the system query, the product query also receives the user permission.
            LoadLogList( () => sysLogManager.GetLogsForProductId( productId, user, executer,
                new ProductLegacyLogManagerGetLogOptions {
                    GetAll = true
                } ) );
            TitleController.UpdateSelectionTitleBasedOn( products );
        }

        void OnGlobalFocusChanged( FocusChangedEventArgs e )
        {
            OnGlobalFocusChanged( e.EntityType );
        }

        void OnGlobalFocusChanged( Type focusedEntityType )
        {
            // No focus, or focus on a log entry type, returns early and leaves the list unchanged.
            if ( focusedEntityType == null || typeof( LogEntryBase ).IsAssignableFrom( focusedEntityType ) )
            {
                return;
            }
            // Maps each supported entity type to its selection handler. Any other focused type
            // clears the list.
            var dictionary = new Dictionary<Type, Action> {
                {
                    typeof( Domain.System ), () => {
                            SystemSelectionChanged( Scope.For<Domain.System>().Selection.Get() );
                        }
                    }, {
                    typeof( Product ), () => {
                            ProductSelectionChanged( Scope.For<Product>().Selection.Get() );
                        }
                    }
            };
            if ( dictionary.ContainsKey( focusedEntityType ) )
            {
                var getSelectionResult = Scope.For( focusedEntityType ).Selection.Get();
                // A supported type with nothing selected clears the list instead of calling its
                // handler.
                if ( getSelectionResult == null || !getSelectionResult.Any() )
                {
                    ClearLogList();
                    return;
                }
                dictionary[ focusedEntityType ].Invoke();
                return;
            }
            ClearLogList();
        }

        void ClearLogList()
        {
            // An empty list resets the selection part of the pane title.
            TitleController.UpdateSelectionTitleBasedOn( new List<Article>() );
            // Replacing the token makes any load still running drop its result when it completes.
            currentLoad = new object();
            LogEntries.Clear();
        }

        void LoadLogList( Func<IEnumerable<ILogEntry>> getLogAction )
        {
            // The clear runs even when the pane is hidden, so a hidden pane never keeps entries
            // from an earlier selection.
            ClearLogList();
            if ( !IsPaneVisible )
            {
                return;
            }
            IList<LogEntryListEntryViewModel> entries = null;
            object load = currentLoad;
            // The first delegate runs the query and wraps each entry, and the second adds the
            // entries. For example, if system A is selected and then system B before A's query
            // ends, B's clear swaps the token, so A's callback finds load != currentLoad and drops
            // its entries.
            loader.Async( View, () => {
                entries = getLogAction().Select( e => new LogEntryListEntryViewModel( e ) ).AsList();
            }, () => {
                if ( load == currentLoad )
                {
                    LogEntries.AddRangeUnique( entries );
                }
            } );
        }

        void GetColumnDefinitions()
        {
            // INFO: Please use unique positions, groups will break it!
            int position = 0;
            // Every column shares one group name, the localized log label.
            String groupName = Languages.Language.GetLang( "LANG_LOG" );
            // The column names match the property names of LogEntryListEntryViewModel. Position is
            // incremented before each use, which gives positions 1 to 9 in the listed order.
            columnBuilder.SetDefaultColumns( new GridListColumnDefinition[] {
                new GridListColumnDefinition( "Time", Languages.Language.GetLang( "LANG_TIME" ) ) {
                    DefaultPosition = ++position,
                    DataFormat = ListViewColumnDataFormat.ExcelDate,
                    GroupName = groupName
                }, new GridListColumnDefinition( "ActionAndField", Languages.Language.GetLang( "LANG_ACTION" ) + " - " + Languages.Language.GetLang( "LANG_FIELD" ) ) {
                    DefaultPosition = ++position,
                    DefaultWidth = 150,
                    GroupName = groupName
                }, new GridListColumnDefinition( "Action", Languages.Language.GetLang( "LANG_ACTION" ) ) {
                    DefaultPosition = ++position,
                    IncludeOption = ListViewColumnIncludeOption.VisibleAndExcelExportable,
                    GroupName = groupName
                }, new GridListColumnDefinition( "Field", Languages.Language.GetLang( "LANG_FIELD" ) ) {
                    DefaultPosition = ++position,
                    IncludeOption = ListViewColumnIncludeOption.VisibleAndExcelExportable,
                    GroupName = groupName
                }, new GridListColumnDefinition( "OldValue", Languages.Language.GetLang( "LANG_OLD_VALUE" ) ) {
                    DefaultPosition = ++position,
                    GroupName = groupName
                }, new GridListColumnDefinition( "NewValue", Languages.Language.GetLang( "LANG_NEW_VALUE" ) ) {
                    DefaultPosition = ++position,
                    GroupName = groupName
                }, new GridListColumnDefinition( "UserInfo", Languages.Language.GetLang( "LANG_USER" ) ) {
                    DefaultPosition = ++position,
                    GroupName = groupName
                }, new GridListColumnDefinition( "ChangeNote", Languages.Language.GetLang( "LANG_LOG_NOTE" ) ) {
                    DefaultPosition = ++position,
                    GroupName = groupName
                }, new GridListColumnDefinition( "ChangeList", Languages.Language.GetLang( "LANG_CHANGE_LIST" ) ) {
                    DefaultPosition = ++position,
                    GroupName = groupName
                }
            } );

            // The manager is created with SaveKey right after the defaults are set. It is assigned
            // to ColumnDefinitions only in the completion callback of an async call whose work is
            // empty, and that assignment raises the change notifications for the columns and the
            // entries.
            IColumnManager columnDefinitions = columnBuilder.CreateColumnManager( SaveKey );
            loader.Async( View, () => { }, () => {
                ColumnDefinitions = columnDefinitions;
            } );
        }
    }
}
