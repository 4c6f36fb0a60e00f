/*
 * Extends a parametric item list so that it shows the link state against the currently connected
 * external data source. On every connection change it asks the data source registry for the active
 * source and takes that source's object handler. It then adds or removes the match icon column and
 * reloads the list. Each load of new items recomputes a match result through the handler. As item
 * rows are added, that result fills in whichever side of the row is missing. Selection is
 * published either as plain external items or as linked pairs, depending on whether every selected
 * row has a local item.
 */
using System.Linq;
using System.Windows;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Model;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.ParametricItemList;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using IExternalItem = Integration.Concepts.Model.IExternalItem;

namespace SYVARO.ExternalSystems.ViewModels
{
    public abstract class ExternalListViewModel<TItem, TVmItem, TExternalItem> : ListViewModel<TItem, TVmItem>
        where TItem : DbParametricItem, new()
        where TVmItem : ExternalListItemViewModel<TItem, TExternalItem>, new()
        where TExternalItem : class, IExternalItem
    {
        /// <summary>
        /// Its ConnectionChanged event drives all setup and teardown below.
        /// </summary>
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        private IExternalDataSource dataSource;
        /// <summary>
        /// Latest pairing of local and external items. It stays null until UpdateMatch runs with a
        /// handler present, and until then rows get no counterpart filled in.
        /// </summary>
        private SyncMatchResult<TExternalItem, TItem> matchResult;

        protected ExternalListViewModel(
            Mediator scope, IExternalDataSourceRegistry externalDataSourceRegistry,
            ParametricItemListConfiguration configuration)
            : base(scope, configuration, ProjectBase.CurrentInstance, new SqlExecuter())
        {
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            addedColumnDefinitions = new System.Collections.Generic.List<IGridListViewColumnDefinition>();

            // The subscription is made here, but the first setup only happens when Initialize
            // calls ExternalConnectionChanged itself.
            this.externalDataSourceRegistry.ConnectionChanged += ExternalConnectionChanged;
        }

        /// <summary>
        /// Nothing while no data source is connected or the source has no handler for this item
        /// pair. The methods below return early in that case.
        /// </summary>
        protected Maybe<IExternalObjectHandler<TItem, TExternalItem>> Handler { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            // Runs after base initialisation so that column definitions and the item loader
            // already exist when columns are added and ReloadAll is called.
            ExternalConnectionChanged();
        }

        /// <summary>
        /// Ensures the handler's key attribute is loaded with the items, even if the list
        /// configuration does not include it. Without it the handler could not match local items to
        /// external ones.
        /// </summary>
        protected override System.Collections.Generic.List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var definitions = base.GetAttributeDefinitions();

            if (!Handler.HasValue)
                return definitions;

            var keyDefinition = Handler.Value.AttributeConfiguration.KeyAttributeDefinition.GaltenixAttributeDefinition as DbAttributeDefinition;

            // The Contains check keeps the key from being added twice when the configuration
            // already lists it.
            if (keyDefinition != null && !definitions.Contains(keyDefinition))
                definitions.Add(keyDefinition);

            return definitions;
        }

        /// <summary>
        /// The handler is given to every new row so that unlinked rows can resolve their values.
        /// Afterwards the match result supplies the side the row lacks.
        /// </summary>
        protected override void OnItemVMAdded(TVmItem vm)
        {
            if (!Handler.HasValue)
                return;

            vm.ExternalObjectHandler = Handler.Value;

            if (matchResult == null)
                return;

            if (vm.Item != null && vm.ExternalItem == null)
            {
                var smr = matchResult.GetLinkedItem(vm.Item);

                if (smr != null)
                {
                    // A match can carry several external elements; the row shows only the first of
                    // them and falls back to the single ExternalElement when there is no
                    // collection.
                    vm.ExternalItem = smr.ExternalElements != null
                        ? smr.ExternalElements.FirstOrDefault()
                        : smr.ExternalElement;
                }
            }

            // Runs after the block above. A row that started with only a local item now has both
            // sides, so this block only affects rows that started with only an external item.
            if (vm.ExternalItem != null && vm.Item == null)
            {
                var smr = matchResult.GetLinkedItem(vm.ExternalItem);

                if (smr != null)
                {
                    vm.Item = smr.GaltenixItem;
                }
            }
        }

        protected override void SelectionChanged(System.Collections.IList items)
        {
            var selected = items.Cast<TVmItem>().ToList();

            // A single unlinked row in the selection switches the whole selection to external
            // items, with focus on the external type. Only a selection made entirely of rows that
            // have local items is published as linked pairs. An empty selection takes the second
            // path and publishes an empty list.
            if (selected.Any(vm => vm.Item == null))
            {
                Scope.For<TExternalItem>().Selection.Set(selected.Select(vm => vm.ExternalItem));
                Scope.Focus.Set(GetType(), typeof(TExternalItem));
            }
            else
            {
                var linkedItems = new System.Collections.Generic.List<ILinkedItem<TExternalItem, TItem>>();

                foreach (var vm in selected)
                {
                    var linkedItem = new LinkedItemBase<TExternalItem, TItem>();
                    linkedItem.ExternalElement = vm.ExternalItem;
                    linkedItem.GaltenixItem = vm.Item;
                    linkedItems.Add(linkedItem);
                }

                Scope.For<ILinkedItem<TExternalItem, TItem>>()
                     .Selection.Set(linkedItems);
            }

            // Called last, so the base selection handling runs after the scope selections above
            // are set.
            base.SelectionChanged(items);
        }

        /// <summary>
        /// Lets the handler load external items itself; the overload below matches against external
        /// items that the caller supplies.
        /// </summary>
        protected void UpdateMatch(System.Collections.Generic.IEnumerable<TItem> items)
        {
            if (!Handler.HasValue)
                return;

            matchResult = Handler.Value.GetMatchResult(items);
        }

        protected void UpdateMatch(System.Collections.Generic.IEnumerable<TItem> items, System.Collections.Generic.IEnumerable<TExternalItem> externalItems)
        {
            if (!Handler.HasValue)
                return;

            matchResult = Handler.Value.GetMatchResult(items, externalItems);
        }

        /// <summary>
        /// Closes the project's model connection. This is used when the handler's configuration
        /// cannot be used.
        /// </summary>
        private static void DisconnectFromModel()
        {
            try
            {
                var edmConnectionManager =
                    EDMConnectionManager.CreateWithExistingProjectConnection(ProjectBase.CurrentInstance);
                edmConnectionManager.Disconnect();
            }
            catch (System.ApplicationException ex)
            {
                // The exact runtime type is compared, so only these two exception types are shown
                // to the user. Subclasses of them, and any other ApplicationException, are
                // rethrown.
                if (ex.GetType() == typeof(EdmException) || ex.GetType() == typeof(EdmManagerException))
                {
                    System.Windows.Forms.MessageBox.Show(
                        ex.Message,
                        Language.GetLang("LANG_ERROR"), System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Hand
                    );
                }
                else throw;
            }
        }

        private readonly System.Collections.Generic.List<IGridListViewColumnDefinition> addedColumnDefinitions;

        /// <summary>
        /// Reacts to every connection change. A source whose handler lacks a key attribute shows a
        /// message and disconnects, leaving the current columns and handler untouched. A missing
        /// handler also returns at once.
        /// </summary>
        private void ExternalConnectionChanged()
        {
            dataSource = externalDataSourceRegistry.GetCurrent();

            if (dataSource != null)
            {
                var handler = dataSource.GetObjectHandler<TItem, TExternalItem>();
                if (handler == null)
                    return;

                if (handler.AttributeConfiguration.KeyAttributeDefinition == null)
                {
                    // The placeholders are filled with the item type name, the literal KEY, and
                    // the configuration name.
                    MessageBox.Show(
                        Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE")
                            .Replace("%1", typeof (TItem).Name)
                            .Replace("%2", "KEY")
                            .Replace("%3", handler.AttributeConfiguration.Name)
                    );
                    DisconnectFromModel();
                    return;
                }
            }

            // Old columns are always removed first, so a reconnection does not stack a second
            // match column.
            RemoveColumns();

            if (dataSource == null)
            {
                RemoveHandlers();
                return;
            }

            // The handler must be set before SetupColumns and ReloadAll, because loading triggers
            // UpdateMatch and row setup, which both need Handler.
            SetupHandlers();
            SetupColumns();
            ReloadAll();
        }

        /// <summary>
        /// Removes only the columns this class added, which are tracked in addedColumnDefinitions.
        /// Columns from the base configuration are left alone.
        /// </summary>
        private void RemoveColumns()
        {
            addedColumnDefinitions.ForEach(o => ColumnDefinitions.Remove(o));
            addedColumnDefinitions.Clear();
        }

        private void RemoveHandlers()
        {
            NewItemsLoaded -= UpdateMatch;
            Handler = Maybe<IExternalObjectHandler<TItem, TExternalItem>>.Nothing;
        }

        private void SetupColumns()
        {
            // The column binds to the LinkStatusIcon property of each row; it is placed first and
            // included by default.
            var actionsGroup = new GridListColumnDefinition("LinkStatusIcon",
                                                            "Match",
                                                            ListViewColumnDataFormat.IsIcon,
                                                            40,
                                                            ListViewColumnIncludeOption.IncludeByDefault)
            {
                GroupName = "BIM",
                IsIncluded = true,
                DefaultPosition = 0
            };

            ColumnDefinitions.Add(actionsGroup);
            addedColumnDefinitions.Add(actionsGroup);
        }

        /// <summary>
        /// Fetches the handler again from the current source and registers UpdateMatch so that
        /// every batch of newly loaded items is matched.
        /// </summary>
        private void SetupHandlers()
        {
            var handler = dataSource.GetObjectHandler<TItem, TExternalItem>();

            Handler = (handler == null) ? Maybe<IExternalObjectHandler<TItem, TExternalItem>>.Nothing : new Maybe<IExternalObjectHandler<TItem, TExternalItem>>(handler);

            NewItemsLoaded += UpdateMatch;
        }
    }
}
