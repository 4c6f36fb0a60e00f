/*
 * A generic list view model that pairs local parametric items with items from the current external
 * data source, when that source supplies an object handler for the item pair. On startup and on
 * each connection change it reads the current source, checks that the handler has a key attribute
 * configured, adds or removes a match-status column, and stores the handler. Reloading starts a
 * background fetch of external items. Each loaded page waits for that fetch, then builds a match
 * result that the row view models use to fill in their missing local or external counterpart.
 * Selection is mirrored both ways between the rows and the scope selections for external and
 * linked items, and NamedEntityParameters simply pairs list parameters with a name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.Footer;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Multithreading;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Model;
using Integration.Ifc;
using Languages;

namespace Desktop.Common.Lists
{
    /// <summary>
    /// TItem is the local item, TExternalItem the external one, and TVmItem a row that can hold
    /// either or both; linking only happens while Handler has a value.
    /// </summary>
    public abstract class ExternalListViewModel<TItem, TVmItem, TExternalItem> : ListViewModel<TItem, TVmItem>
        where TItem : DbParametricItem, new()
        where TVmItem : ExternalListItemViewModel<TItem, TExternalItem>, new()
        where TExternalItem : class, IExternalItem
    {
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        private readonly IDialogService dialogService;
        private IExternalDataSource dataSource;
        /// <summary>
        /// Latest match between local and external items; null until an UpdateMatch runs with a
        /// handler, and reset to null when the data source goes away, so rows are only linked while
        /// it is set.
        /// </summary>
        private SyncMatchResult<TExternalItem, TItem> matchResult;
        /// <summary>
        /// Pending fetch of external items; CollectionPageLoaded chains page handling onto it and
        /// clears it once that page is handled.
        /// </summary>
        private Task<IEnumerable<TExternalItem>> bgTask;
        /// <summary>
        /// Set when a real fetch is started and never cleared, so later pages keep waiting on
        /// bgTask whenever one is pending.
        /// </summary>
        private bool isBackgroundTaskCreated;
        /// <summary>
        /// Built once in the constructor and then inserted into or removed from the column set as
        /// the connection changes.
        /// </summary>
        private IGridListViewColumnDefinition matchColumnDefinition;

        /// <summary>
        /// SetupColumns runs here so the match column definition exists before any connection logic
        /// tries to insert it.
        /// </summary>
        protected ExternalListViewModel(
            Mediator scope,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            ParametricItemListConfiguration configuration,
            IProject project,
            IDialogService dialogService,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IPerspectiveModule module,
            IColumnBuilder<TItem> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IParametricItemViewModelFactory<TItem, TVmItem> viewModelFactory,
            IListExporter listExporter)
            : base(
                  scope,
                  configuration,
                  project,
                  module,
                  itemMapperBuilderFactory,
                  columnBuilder,
                  titleGenerationRules,
                  viewModelFactory,
                  listExporter)
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.dialogService = dialogService;

            SetupColumns();
        }

        /// <summary>
        /// Uses a default ParametricItemViewModelFactory; note that module comes after
        /// titleGenerationRules here, unlike in the other overload.
        /// </summary>
        protected ExternalListViewModel(
            Mediator scope,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            ParametricItemListConfiguration configuration,
            IProject project,
            IDialogService dialogService,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<TItem> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IPerspectiveModule module,
            IListExporter listExporter)
            : this(
                  scope,
                  externalDataSourceRegistry,
                  configuration,
                  project,
                  dialogService,
                  itemMapperBuilderFactory,
                  module,
                  columnBuilder,
                  titleGenerationRules,
                  new ParametricItemViewModelFactory<TItem, TVmItem>(),
                  listExporter)
        {
        }

        /// <summary>
        /// Raised with the new result after every UpdateMatch that has a handler.
        /// </summary>
        protected event Action<SyncMatchResult<TExternalItem, TItem>> MatchResultUpdated;

        protected Maybe<IExternalObjectHandler<TItem, TExternalItem>> Handler { get; private set; }

        /// <summary>
        /// Loads values for the added items, limited to the visible columns' attributes plus the
        /// handler's key attribute, so the key is loaded even when no column shows it.
        /// </summary>
        public override void OnAdded(IList<TItem> addedItems)
        {
            List<DbAttributeDefinition> attributes =
                ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection).ToList();
            if (Handler.HasValue)
            {
                // The as-cast yields null for a key definition that is not a
                // DbAttributeDefinition, and the Contains check keeps the key from being listed
                // twice.
                var keyAttribute = Handler.Value.AttributeConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition as DbAttributeDefinition;
                if (keyAttribute != null && !attributes.Contains(keyAttribute))
                {
                    attributes.Add(keyAttribute);
                }
            }

            // Values are reloaded before AddToList so that the rows are built from the loaded
            // data.
            GetBuilder().Reload(addedItems, attributes);
            AddToList(addedItems);
        }

        /// <summary>
        /// Adds the handler's key attribute to the base attribute list in the same way as OnAdded,
        /// so regular loads carry it too.
        /// </summary>
        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            List<DbAttributeDefinition> attributes = base.GetAttributeDefinitions();
            if (!Handler.HasValue)
            {
                return attributes;
            }

            var keyAttribute = Handler.Value.AttributeConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition as DbAttributeDefinition;
            if (keyAttribute != null && !attributes.Contains(keyAttribute))
            {
                attributes.Add(keyAttribute);
            }

            return attributes;
        }

        /// <summary>
        /// Connection setup runs only after the base initial load has finished.
        /// </summary>
        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            OnStartup();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            this.externalDataSourceRegistry.ConnectionChanged += this.ExternalConnectionChanged;
            this.Scope.For<IExternalItem>().Selection.Changed.After += this.ExternalSelectionChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            this.externalDataSourceRegistry.ConnectionChanged -= this.ExternalConnectionChanged;
        }

        /// <summary>
        /// Attaches a lookup from attribute definitions to configuration elements, then fills in
        /// whichever side of the row is missing from matchResult.
        /// </summary>
        protected override void OnItemVmAdded(TVmItem item)
        {
            base.OnItemVmAdded(item);

            if (!Handler.HasValue)
            {
                return;
            }

            item.GetMatchingElement = attributeDefinition =>
            {
                return this.GetConfigurationElementFor(attributeDefinition);
            };

            // Rows added before any match result exists keep their missing side empty.
            if (this.matchResult == null)
            {
                return;
            }

            if (item.Item != null && item.ExternalItem == null)
            {
                // A row with a local item but no external item takes the first of ExternalElements
                // when that list is non-null, otherwise the single ExternalElement.
                LinkedItemBase<TExternalItem, TItem> linkedItem = this.matchResult.GetLinkedItem(item.Item);
                if (linkedItem != null)
                {
                    item.ExternalItem = linkedItem.ExternalElements != null
                        ? linkedItem.ExternalElements.FirstOrDefault()
                        : linkedItem.ExternalElement;
                }
            }

            if (item.ExternalItem != null && item.Item == null)
            {
                LinkedItemBase<TExternalItem, TItem> linkedItem = this.matchResult.GetLinkedItem(item.ExternalItem);

                if (linkedItem != null)
                {
                    item.Item = linkedItem.GaltenixItem;
                }
            }
        }

        /// <summary>
        /// Recomputes the match for the edited items only, then relinks and refreshes their rows
        /// and forces a view refresh.
        /// </summary>
        protected override void OnEdited(IEnumerable<TItem> editedItems)
        {
            base.OnEdited(editedItems);

            if (!Handler.HasValue || this.matchResult == null)
            {
                return;
            }

            this.UpdateMatch(editedItems);

            var items = editedItems.AsList();

            foreach (
                TVmItem i in
                    this.Items.Where(i => items.Contains(i.Item)))
            {
                LinkedItemBase<TExternalItem, TItem> linkedItem = this.matchResult.GetLinkedItem(i.Item);
                if (linkedItem != null)
                {
                    i.ExternalItem = linkedItem.ExternalElements != null
                        ? linkedItem.ExternalElements.FirstOrDefault()
                        : linkedItem.ExternalElement;
                    i.Refresh(i.Item);
                }
            }

            this.View.ForceRefresh();
        }

        /// <summary>
        /// When any selected row lacks a local item, only the external selections and focus are
        /// set, and the base selection handling and footer update are skipped.
        /// </summary>
        protected override void SelectionChanged(IList items)
        {
            var vmItems = items.Cast<TVmItem>();
            if (vmItems.Any(vm => vm.Item == null))
            {
                var externalItems = vmItems.Select(vm => vm.ExternalItem).AsList();
                if (this.externalDataSourceRegistry.IsConnected)
                {
                    this.Scope.For<IExternalItem>().Selection.Set(externalItems, this);
                    this.Scope.For<TExternalItem>().Selection.Set(externalItems, this);
                }

                // Focus moves to the external type even when no source is connected.
                Scope.Focus.Set(this.GetType(), typeof(TExternalItem));

                return;
            }

            // Each row becomes one linked item that carries the row's single external element and
            // its local item.
            var linkedItems = new List<ILinkedItem<TExternalItem, TItem>>();
            foreach (var vm in vmItems)
            {
                var linkedItem = new LinkedItemBase<TExternalItem, TItem>
                {
                    ExternalElement = vm.ExternalItem,
                    GaltenixItem = vm.Item
                };

                linkedItems.Add(linkedItem);
            }

            // The linked selection is set regardless of connection, while the external selections
            // are only set while a source is connected.
            this.Scope.For<ILinkedItem<TExternalItem, TItem>>().Selection.Set(linkedItems, this);
            if (this.externalDataSourceRegistry.IsConnected)
            {
                this.Scope.For<IExternalItem>()
                    .Selection.Set(
                        linkedItems.SelectMany(x => ((ILinkedToExternalItem<TExternalItem>)x).AllExternalItems), this);
                this.Scope.For<TExternalItem>()
                    .Selection.Set(
                        linkedItems.SelectMany(x => ((ILinkedToExternalItem<TExternalItem>)x).AllExternalItems), this);
            }

            // Only reached when every selected row has a local item.
            base.SelectionChanged(items);
            Footer?.Update();
        }

        /// <summary>
        /// The stored result is replaced, not merged, so it holds only what the handler returns for
        /// the given items.
        /// </summary>
        protected void UpdateMatch(IEnumerable<TItem> items)
        {
            if (!Handler.HasValue)
            {
                return;
            }

            matchResult = Handler.Value.GetMatchResult(items);
            MatchResultUpdated?.Invoke(matchResult);
        }

        /// <summary>
        /// Used once the background fetch completes, so the handler matches the page against the
        /// already fetched external items.
        /// </summary>
        protected void UpdateMatch(IEnumerable<TItem> items, IEnumerable<TExternalItem> externalItems)
        {
            if (!Handler.HasValue)
            {
                return;
            }

            matchResult = Handler.Value.GetMatchResult(items, externalItems);
            MatchResultUpdated?.Invoke(matchResult);
        }

        /// <summary>
        /// Stops any running page load before starting the new fetch, so the fetch exists before
        /// CreateAsyncList delivers pages that chain onto it.
        /// </summary>
        protected override void ReloadAll()
        {
            StopAsyncListIfRunning();

            this.bgTask = this.CreateTaskForGettingExternalItems();

            CreateAsyncList();
        }

        /// <summary>
        /// While connected, every page starts its own fetch and replaces bgTask. Example: connected
        /// with a handler, page 1 arrives, a fetch starts and sets the flag, and page 1 is shown
        /// only after that fetch is matched against it. Without a handler the task is a completed
        /// one with a null result and the flag stays as it was.
        /// </summary>
        protected override void CollectionPageLoaded(IEnumerable<TItem> newItems)
        {
            List<TItem> addedItems = newItems.AsList();

            if (this.externalDataSourceRegistry.IsConnected)
            {
                this.bgTask = this.CreateTaskForGettingExternalItems();
            }
            // Once any fetch has been started, every later page waits for the external items
            // before it is matched and shown, unless no fetch is pending for it.
            if (!this.isBackgroundTaskCreated || this.bgTask == null)
            {
                base.CollectionPageLoaded(addedItems);
                return;
            }
            this.bgTask?.ContinueWith(
                task =>
                {
                    // Runs on the UI thread through the captured synchronization context;
                    // task.Result is already complete here, and if the fetch faulted the page is
                    // handed to the base list without matching.
                    if (task.Exception == null && !task.IsCanceled)
                    {
                        this.UpdateMatch(addedItems, task.Result);
                    }
                    base.CollectionPageLoaded(addedItems);
                    // Clearing the task lets a later page that starts no fetch of its own skip the
                    // wait.
                    this.bgTask = null;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Returns the configuration element whose local attribute definition equals the given one,
        /// or null when there is no handler, no configuration or no matching element.
        /// </summary>
        private IAttributeConfigurationElement GetConfigurationElementFor(AttributeDefinition attributeDefinition)
        {
            if (this.Handler.HasValue)
            {
                IAttributeConfiguration attributeConfiguration = this.Handler.Value.AttributeConfiguration;
                if (attributeConfiguration == null)
                    return null;

                return attributeConfiguration.Elements.FirstOrDefault(
                    e =>
                        e.GaltenixAttributeDefinition != null &&
                        e.GaltenixAttributeDefinition.Equals(attributeDefinition));
            }
            return null;
        }

        /// <summary>
        /// Resetting first makes the match column reappear at its default position even if it had
        /// been moved before it was removed.
        /// </summary>
        private void EnableConnectedOnlyColumns()
        {
            this.ResetPositionsToDefault();

            if (this.matchColumnDefinition != null)
                this.ColumnDefinitions.InsertExtraColumnAtDefaultPosition(this.matchColumnDefinition);
        }

        private void ResetPositionsToDefault()
        {
            if (this.matchColumnDefinition != null)
                this.matchColumnDefinition.CurrentPosition = this.matchColumnDefinition.DefaultPosition;
        }

        /// <summary>
        /// Unlike ExternalConnectionChanged, this path does not reload, because the initial load
        /// has just run. When CanConnectSuccessfully fails, the columns and handler are left
        /// untouched.
        /// </summary>
        private void OnStartup()
        {
            if (!this.CanConnectSuccessfully())
            {
                return;
            }

            this.DisableConnectedOnlyColumns();

            if (this.dataSource == null)
            {
                this.RemoveHandlers();
                return;
            }

            this.EnableConnectedOnlyColumns();
            this.SetupHandlers();
        }

        /// <summary>
        /// Calls Set once for each row whose external item is among the selected external items,
        /// passing only that row's local item.
        /// </summary>
        private void ExternalSelectionChanged(IList<IExternalItem> externalItems)
        {
            foreach (TVmItem item in this.Items)
            {
                if (externalItems.Contains(item.ExternalItem))
                {
                    this.Scope.For<TItem>().Selection.Set(item.Item);
                }
            }
        }

        /// <summary>
        /// On disconnect the handler and match are cleared and the list is reloaded so that rows
        /// drop their links. On connect the handler is set before ReloadAll so the fetch created
        /// there can use it.
        /// </summary>
        private void ExternalConnectionChanged()
        {
            if (!this.CanConnectSuccessfully())
                return;

            this.DisableConnectedOnlyColumns();

            if (this.dataSource == null)
            {
                this.RemoveHandlers();
                this.matchResult = null;
                this.ReloadAll();
                return;
            }

            this.SetupHandlers();
            this.EnableConnectedOnlyColumns();
            this.ReloadAll();
        }

        /// <summary>
        /// Also refreshes dataSource as a side effect. Returns true when no source is current, so
        /// callers take the disconnect path, and false when the source has no handler for this pair
        /// or the handler has no key attribute.
        /// </summary>
        private bool CanConnectSuccessfully()
        {
            this.dataSource = this.externalDataSourceRegistry.GetCurrent();
            if (this.dataSource != null)
            {
                IExternalObjectHandler<TItem, TExternalItem> handler = this.dataSource
                    .GetObjectHandler<TItem, TExternalItem>();
                if (handler == null)
                {
                    return false;
                }

                if (handler.AttributeConfiguration.KeyAttributeDefinition == null)
                {
                    // The placeholders are filled with the item type name, the literal KEY and the
                    // attribute configuration name, and the current source is then closed if it is
                    // an IIfcDataSource.
                    this.dialogService.ShowMessageBox(this,
                        Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE")
                            .Replace("%1", typeof(TItem).Name)
                            .Replace("%2", "KEY")
                            .Replace("%3", handler.AttributeConfiguration.Name), Language.GetLang("LANG_ERROR"),
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Information);

                    (this.externalDataSourceRegistry.GetCurrent() as IIfcDataSource)?.Close();

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ColumnDefinitions is accessed null-conditionally here, unlike in
        /// EnableConnectedOnlyColumns.
        /// </summary>
        private void DisableConnectedOnlyColumns()
        {
            if (this.matchColumnDefinition != null)
                this.ColumnDefinitions?.RemoveExtraColumn(this.matchColumnDefinition);
        }

        private void RemoveHandlers()
        {
            this.Handler = Maybe<IExternalObjectHandler<TItem, TExternalItem>>.Nothing;
        }

        /// <summary>
        /// The column is 40 wide, mandatory, grouped under BIM and placed by default at position 1;
        /// it is only defined here and is inserted later by EnableConnectedOnlyColumns.
        /// </summary>
        private void SetupColumns()
        {
            this.matchColumnDefinition = new GridListColumnDefinition
                (
                "LinkStatusIcon",
                Language.GetLang("LANG_MATCH"),
                ListViewColumnDataFormat.ImageAsString,
                40,
                ListViewColumnIncludeOption.MANDATORY)
            {
                GroupName = "BIM",
                IsIncluded = true,
                DefaultPosition = 1
            };
        }

        /// <summary>
        /// Requires dataSource to be non-null; both callers call it only after checking that.
        /// </summary>
        private void SetupHandlers()
        {
            IExternalObjectHandler<TItem, TExternalItem> handler = this.dataSource.GetObjectHandler<TItem, TExternalItem>();
            this.Handler = Maybe.AThingOrNull(handler);
        }

        /// <summary>
        /// Without a handler it returns a completed task with a null result and leaves the flag
        /// unset; otherwise it sets the flag and runs GetExternalItems as a separate task.
        /// </summary>
        private Task<IEnumerable<TExternalItem>> CreateTaskForGettingExternalItems()
        {
            if (!this.Handler.HasValue)
            {
                return Task.FromResult<IEnumerable<TExternalItem>>(null);
            }
            this.isBackgroundTaskCreated = true;
            return Task.Factory.StartNew(() => this.Handler.Value.GetExternalItems());
        }
    }

    /// <summary>
    /// Pairs list parameters with a display name; both values are set only through the constructor.
    /// </summary>
    public class NamedEntityParameters<TEntity>
        where TEntity : DbParametricItem, new()
    {
        public NamedEntityParameters(ListParameters<TEntity> parameters, string name)
        {
            this.Parameters = parameters;
            this.Name = name;
        }

        public ListParameters<TEntity> Parameters { get; private set; }
        public string Name { get; private set; }
    }
}
