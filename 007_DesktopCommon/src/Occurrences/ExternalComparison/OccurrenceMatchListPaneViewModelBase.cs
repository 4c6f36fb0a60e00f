using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences.ExternalComparison.Rows;
using Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations;
using Desktop.Common.Panes;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Languages;

namespace Desktop.Common.Occurrences.ExternalComparison
{
    /// <summary>
    /// The pane that compares, per row, the occurrences in the project database with the instances
    /// in the connected model (the room and the article perspective each have one). The rows are
    /// rebuilt by the perspective's pane from its selection; they are cleared while no model is
    /// connected. Selecting rows selects their database occurrences (or, when no row has any,
    /// their model instances); a double-click highlights their match results.
    /// </summary>
    public abstract class OccurrenceMatchListPaneViewModelBase : BasePaneViewModel<OccurrenceMatchListPaneView>
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        private readonly ITitleGenerationRules titleGenerationRules;
        private IList<BaseRowViewModel> selection = new List<BaseRowViewModel>();
        private IColumnManager columnDefinitions;
        private IGridListViewColumnDefinition currentSortColumn;
        private bool isConnected;

        protected OccurrenceMatchListPaneViewModelBase(Mediator scope, IOccurrenceMatchResultRowViewModelProvider rowProvider,
            IExternalDataSourceRegistry externalDataSourceRegistry, IAsyncHelper asyncHelper, IPerspectiveModule module,
            ITitleGenerationRules titleGenerationRules, IItemPropertyMapperFactory itemPropertyMapperFactory)
            : base(new OccurrenceMatchListPaneView(), scope, module)
        {
            RowProvider = rowProvider;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            AsyncHelper = asyncHelper;
            this.titleGenerationRules = titleGenerationRules;
            ItemPropertyMapperFactory = itemPropertyMapperFactory;
            Items = new ObservableCollection<BaseRowViewModel>();
            isConnected = externalDataSourceRegistry.IsConnected;
        }

        public ObservableCollection<BaseRowViewModel> Items { get; }

        public IColumnManager ColumnDefinitions
        {
            get { return columnDefinitions; }
            protected set { columnDefinitions = value; Notify(() => ColumnDefinitions); }
        }

        public IGridListViewColumnDefinition CurrentSortColumn
        {
            get { return currentSortColumn; }
            protected set { currentSortColumn = value; Notify(() => CurrentSortColumn); }
        }

        public bool IsConnected
        {
            get { return isConnected; }
            private set
            {
                if (isConnected == value)
                {
                    return;
                }

                isConnected = value;
                Notify(() => IsConnected);
            }
        }

        /// <summary>
        /// The comparison can't be made while no model is connected.
        /// </summary>
        public bool IsNotCompleted => !IsConnected;

        /// <summary>
        /// The number of rows compared, or nothing while no model is connected.
        /// </summary>
        public string LoadingStatus => IsConnected ? Items.Count.ToString() : string.Empty;

        protected override string PaneName => Language.GetLang("LANG_OCCURRENCE_COMPARISON_LIST");

        protected IOccurrenceMatchResultRowViewModelProvider RowProvider { get; }

        protected IAsyncHelper AsyncHelper { get; }

        protected IItemPropertyMapperFactory ItemPropertyMapperFactory { get; }

        protected SelectionEventHandler SelectionEventHandler { get; set; }

        /// <summary>
        /// Sets the columns (ColumnDefinitions, CurrentSortColumn) before the first rows are built.
        /// </summary>
        protected abstract void SetupColumns();

        /// <summary>
        /// Rebuilds the rows from the perspective's current selection of linked items.
        /// </summary>
        protected abstract void FireLinkedItemSelectionChanged();

        protected void ClearItems()
        {
            Items.Clear();
            Notify(() => IsNotCompleted);
            Notify(() => LoadingStatus);
        }

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.Yes, titleGenerationRules);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            SetupColumns();
            FireLinkedItemSelectionChanged();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            externalDataSourceRegistry.ConnectionChanged += OnConnectionChanged;
            View.SelectionChanged += OnSelectionChanged;
            View.DoubleClick += OnDoubleClick;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            externalDataSourceRegistry.ConnectionChanged.RemoveHandler(OnConnectionChanged);
            View.SelectionChanged.RemoveHandler(OnSelectionChanged);
            View.DoubleClick.RemoveHandler(OnDoubleClick);
        }

        protected override void Focused()
        {
        }

        private void OnConnectionChanged()
        {
            IsConnected = externalDataSourceRegistry.IsConnected;
            if (IsConnected)
            {
                FireLinkedItemSelectionChanged();
            }
            else
            {
                ClearItems();
            }
        }

        private void OnSelectionChanged(IList items)
        {
            selection = items.Cast<BaseRowViewModel>().ToList();

            // Database occurrences come first: the model instances are selected only when no
            // selected row has an occurrence.
            if (selection.Any(row => row.Occurrences.Any()))
            {
                Scope.For<Occurrence>().Selection.Set(selection.SelectMany(row => row.Occurrences));
                Scope.For<IOccurrenceMatchResult>().Selection.Set(selection.Select(row => row.MatchResult).Where(result => result != null));
                Scope.Focus.Set(GetType(), typeof(Occurrence));
                return;
            }

            Scope.For<IExternalOccurrence>().Selection.Set(selection.Where(row => row.ExternalInstances.Any()).Select(row => row.ExternalInstances.First()));
            Scope.Focus.Set(GetType(), typeof(IExternalOccurrence));
        }

        private void OnDoubleClick()
        {
            if (!selection.Any())
            {
                return;
            }

            Scope.For<IOccurrenceMatchResult>().Selection.Highlight.FireAfter(selection.Select(row => row.MatchResult).Where(result => result != null).ToList());
        }
    }
}
