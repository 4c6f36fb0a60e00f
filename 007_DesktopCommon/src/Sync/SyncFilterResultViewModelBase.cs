/*
 * Matches database items against a set of external elements and presents the outcome as three
 * grids: linked pairs, database-only items and external-only items. The constructor first builds
 * the column managers, then runs a forced RefreshResult. RefreshResult collects the attribute
 * definitions the grid columns need, loads the database items through the item builder, and passes
 * them to the matcher. It then stores the match result and raises change notifications. The list
 * properties rebuild their wrapper rows from that stored result on every read. Every wrapper
 * shares one definition lookup, keyed by StringId, which it uses to read external values for
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Integration.Concepts.Model;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Languages;
using IAttributeDefinition = Infrastructure.ORM.IAttributeDefinition;

namespace Desktop.Common.Sync
{
    /// <summary>
    /// TDbItem must derive from DbParametricItem and have a parameterless constructor.
    /// TExternalElement must be a reference type implementing IExternalItem.
    /// </summary>
    public class SyncFilterResultViewModelBase<TExternalElement, TDbItem> : ViewModelBase where TDbItem : DbParametricItem, new()  where TExternalElement : class, IExternalItem
    {
        /// <summary>
        /// Joins a definition's group label and StringId into one external column id.
        /// GetExternalValueByName splits on it and keeps only the last part.
        /// </summary>
        private const char GroupStringIdSeparator = '¤';
        private readonly IAttributeConfiguration configuration;
        private readonly IDbItemBuilder<TDbItem> dbItemBuilder;
        private readonly IEnumerable<TExternalElement> externalElements;
        private readonly IMatcher<TExternalElement,TDbItem> syncManager;
        private readonly IList<string> defaultDbItemAttributesIds;
        private readonly IList<string> defaultExternalItemAttributesIds;
        private readonly string saveLayoutKey;
        private readonly DbFilter dbItemFilter;
        /// <summary>
        /// The unlinked database grid and the linked grid each get their own builder from the
        /// factory, so their default columns and saved layouts are set up separately.
        /// </summary>
        private readonly IColumnBuilder<TDbItem> galtenixItemsColumnBuilder;
        private readonly IColumnBuilder<TDbItem> linkedItemsColumnBuilder;
        private readonly IColumnBuilder externalOnlyColumnBuilder;
        /// <summary>
        /// Filled in BuildListColumns with the first definition seen for each StringId. Every
        /// wrapper holds this same dictionary by reference.
        /// </summary>
        private Dictionary<string, IExternalAttributeDefinition> externalAttributeDefinitionsLookup;
        /// <summary>
        /// Stays null until the first RefreshResult. Every list and count property dereferences it,
        /// so none of them may be read before the constructor's initial refresh.
        /// </summary>
        private SyncMatchResult<TExternalElement, TDbItem> syncResult;
        /// <summary>
        /// Forwarded to the matcher on every refresh. It lets one database item link to several
        /// external elements.
        /// </summary>
        private readonly bool isOneToManyAllowed;

        /// <summary>
        /// Order matters here: the builders must exist and have their object path registered before
        /// BuildListColumns. Columns must exist before the first RefreshResult, which reads both
        /// column managers.
        /// </summary>
        public SyncFilterResultViewModelBase(IAttributeConfiguration configuration, IMatcher<TExternalElement,TDbItem> syncManager, IEnumerable<TExternalElement> externalElements, IDbItemBuilder<TDbItem> dbItemBuilder, IList<string> defaultDbItemAttributesIds, IList<string> defaultExternalItemAttributesIds, IExternalAttributeManager manager, string saveLayoutKey, DbFilter dbItemFilter, string externalApplicationName, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<TDbItem>> galtenixItemsColumnBuilderFactoryFactory, Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> externalOnlyColumnBuilderFactory, bool isOneToManyAllowed = false)
        {
            this.configuration = configuration;
            this.defaultDbItemAttributesIds = defaultDbItemAttributesIds;
            this.defaultExternalItemAttributesIds = defaultExternalItemAttributesIds;
            this.saveLayoutKey = saveLayoutKey;
            this.syncManager = syncManager;
            this.configuration = configuration;
            this.dbItemFilter = dbItemFilter;

            galtenixItemsColumnBuilder = galtenixItemsColumnBuilderFactoryFactory.Create();
            linkedItemsColumnBuilder = galtenixItemsColumnBuilderFactoryFactory.Create();
            externalOnlyColumnBuilder = externalOnlyColumnBuilderFactory.Create();
            this.dbItemBuilder = dbItemBuilder;

            this.externalElements = externalElements;
            this.isOneToManyAllowed = isOneToManyAllowed;
            this.ExternalApplicationName = externalApplicationName;
            
            // Columns added later through these builders get this object path. RefreshResult
            // compares added columns against the same string to decide whether to reload.
            linkedItemsColumnBuilder.RegisterObjectPathForNewColumns("LinkedItem.GaltenixItem");
            galtenixItemsColumnBuilder.RegisterObjectPathForNewColumns("LinkedItem.GaltenixItem");
            // Must run before the first RefreshResult, which reads UnLinkedGaltenixColumns and
            // LinkedObjectsColumns to decide which attributes to load.
            BuildListColumns(manager);
            
            // The command parameter is cast to a List; any other non-null type throws. A null
            // parameter reaches RefreshResult, which treats it as no added columns. A reload
            // happens only when an added column uses the database item path.
            RefreshResultCommand = new DelegateCommand(p => RefreshResult(false, (List<IGridListViewColumnDefinition>) p));
            // The initial load is forced, so the empty column list does not matter here.
            RefreshResult(true, Enumerable.Empty<IGridListViewColumnDefinition>());
            SelectedUnlinkedExternalItems = new ObservableCollection<SyncFilterLinkedItemWrapper<TDbItem>>();
            // The handler is attached only to the collection created here. It re-announces the
            // menu items so that an override depending on the current selection is read again.
            SelectedUnlinkedExternalItems.CollectionChanged += (sender, args) =>
                {
                    Notify(() => UnlinkedExternalItemMenuItems);
                };
        }

        public string ExternalApplicationName { get; }
        public DelegateCommand RefreshResultCommand { get; private set; }
        public IColumnManager LinkedObjectsColumns { get; private set; }
        public IColumnManager UnLinkedGaltenixColumns { get; private set; }
        public IColumnManager UnLinkedExternalColumns { get; private set; }
        
        /// <summary>
        /// Set to true before loading and back to false after it, with a notification each time.
        /// The setter is protected so derived classes can drive it too.
        /// </summary>
        public bool IsLoading { get; protected set; }

        public string UsingAttributeConfigurationName => configuration.Name;

        /// <summary>
        /// Flattens the linked results into grid rows. An entry with a non-null ExternalElements
        /// collection gives one new Linked row per external element, each pointing to the same
        /// database item. Otherwise the entry itself is wrapped. For example, one database item
        /// linked to three external elements gives three rows. An entry with an empty, non-null
        /// collection gives no rows.
        /// </summary>
        public IList<SyncFilterLinkedItemWrapper<TDbItem>> LinkedObjects
        {
            get
            {
                var ret = new List<SyncFilterLinkedItemWrapper<TDbItem>>();

                foreach (LinkedItemBase<TExternalElement, TDbItem> linkedObject in syncResult.Linked)
                {
                    if (linkedObject.ExternalElements != null)
                    {
                        ret.AddRange(linkedObject.ExternalElements.Select(element => new SyncFilterLinkedItemWrapper<TDbItem>
                        {
                            LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
                            {
                                GaltenixItem = linkedObject.GaltenixItem,
                                ExternalElement = element,
                                State = LinkedItemStates.Linked
                            },
                            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                        }));
                    }
                    else
                    {
                        ret.Add(new SyncFilterLinkedItemWrapper<TDbItem>
                        {
                            LinkedItem = linkedObject,
                            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                        });
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Taken from the match result, not from the number of LinkedObjects rows. With one-to-many
        /// links the two need not agree.
        /// </summary>
        public int LinkedObjectsCount => syncResult.LinkedCount;

        /// <summary>
        /// Rows come in a fixed order: duplicate database items, then items with an empty key, then
        /// database-only items. An empty-key row gets the read-only state when the database side of
        /// the key attribute is read-only, and the missing-key state otherwise. A new list is built
        /// on every read.
        /// </summary>
        public IList<SyncFilterLinkedItemWrapper<TDbItem>> UnlinkedGaltenixItems => (syncResult.DuplicateGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
        {
            LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
            {
                GaltenixItem = item,
                State = LinkedItemStates.DuplicateGaltenix
            },
            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
        }).Concat(
                syncResult.EmptyKeyParameterItemsGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
                {
                    LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
                    {
                        GaltenixItem = item,
                        State = configuration.KeyAttributeDefinition.GaltenixAttributeDefinition.IsReadOnly ? LinkedItemStates.KeyParameterReadOnlyGaltenix : LinkedItemStates.MissingKeyParameterGaltenix,
                    },
                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                })).Concat(syncResult.OnlyGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
                {
                    LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
                    {
                        GaltenixItem = item,
                        State = LinkedItemStates.UnlinkedGaltenix
                    },
                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                
                }))).ToList();

        /// <summary>
        /// Counts only the database-only group. For example, 2 duplicates, 1 empty-key item and 5
        /// database-only items give 8 rows in UnlinkedGaltenixItems, a unique count of 5 and a
        /// duplicate count of 2. The empty-key item is in neither count.
        /// </summary>
        public int UnlinkedGaltenixUniqueCount => syncResult.OnlyGaltenix.Count;
        public int UnlinkedGaltenixDuplicateCount => syncResult.DuplicateGaltenix.Count;

        /// <summary>
        /// Rows come in four groups, in order: duplicate external elements, external elements with
        /// an empty key (state chosen by whether the external key attribute is read-only),
        /// external-only elements, and elements missing their key parameter. The last group is
        /// tagged MissingIdFromExternalApplication.
        /// </summary>
        public IList<SyncFilterLinkedItemWrapper<TDbItem>> UnlinkedExternalItems => (syncResult.DuplicateExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
        {
            LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
            {
                ExternalElement = item,
                State = LinkedItemStates.DuplicateExternalApplication
            },
            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
        }).Concat(
            syncResult.EmptyKeyParameterItemsExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
            {
                LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
                {
                    ExternalElement = item,
                    State = configuration.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly ? LinkedItemStates.KeyParameterReadOnlyExternalApplication : LinkedItemStates.MissingKeyParameterExternalApplication,
                },
                ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
            })
        ).Concat(syncResult.OnlyExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
            {
                LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
                {
                    ExternalElement = item,
                    State = LinkedItemStates.UnlinkedExternalApplication
                },
                ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
            })
        ).Concat(syncResult.MissingKeyParameterItemsExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TDbItem>
        {
            LinkedItem = new LinkedItemBase<TExternalElement, TDbItem>
            {
                ExternalElement = item,
                State = LinkedItemStates.MissingIdFromExternalApplication
            },
            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
        }))).ToList();

        public ObservableCollection<SyncFilterLinkedItemWrapper<TDbItem>> SelectedUnlinkedExternalItems { get; set; }

        /// <summary>
        /// The base class yields no items. Derived classes override this to offer context menu
        /// entries, usually built from SelectedUnlinkedExternalItems.
        /// </summary>
        public virtual IEnumerable<ContextMenuItemViewModel> UnlinkedExternalItemMenuItems
        {
            get
            {
                yield break;
            }
        }

        /// <summary>
        /// Like the database-side counts, this counts only the external-only group. The empty-key
        /// and missing-key rows are not counted.
        /// </summary>
        public int UnlinkedExternalUniqueCount => syncResult.OnlyExternalApplication.Count;

        public int UnlinkedExternalDuplicateCount => syncResult.DuplicateExternalApplication.Count;

        /// <summary>
        /// Loads and matches only when forced, or when an added column's ObjectPath is exactly the
        /// database item path. A null column list, or columns with other paths, leaves the current
        /// result untouched. An exception from GetItems or Match leaves IsLoading true and
        /// syncResult unchanged.
        /// </summary>
        private void RefreshResult(bool forceRefresh, IEnumerable<IGridListViewColumnDefinition> columnDefinitionsAdded)
        {
            if (forceRefresh || (columnDefinitionsAdded != null && columnDefinitionsAdded.Any(c => c.ObjectPath == "LinkedItem.GaltenixItem")))
            {
                // If a new ObjectPath has been added we need to refresh relationship queries. 
                // We are using the DbItem list to do this. When a new column 
                // with a deep ObjectPath is added then a query is by ORM automatically made when 
                // required.

                IsLoading = true;
                OnPropertyChanged("IsLoading");

                var required = new List<IAttributeDefinition>();
                // AddRangeUnique keeps each attribute definition once, even when both grids show
                // the same attribute.
                required.AddRangeUnique(UnLinkedGaltenixColumns.ColumnCollection.GetAttributeDefinitionsFrom());
                required.AddRangeUnique(LinkedObjectsColumns.ColumnCollection.GetAttributeDefinitionsFrom());
                // The key attributes are always requested so the matcher can compare keys, even
                // when no visible column shows them.
                required.AddRangeUnique(configuration.GaltenixAttributeKeyDefinition.ToDbAttributes());

                // The filter limits which database items take part in the match. Any item it
                // excludes cannot appear in any of the three grids.
                var galtenixItems = dbItemBuilder.GetItems(required.AsReadOnly(), dbItemFilter);

                var result = syncManager.Match(galtenixItems, externalElements, isOneToManyAllowed);

                RefreshResult(result);

                IsLoading = false;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Stores the result, then notifies by property name for every list and count. A renamed
        /// property must also be renamed in these strings, or its grid or counter will not update.
        /// </summary>
        private void RefreshResult(SyncMatchResult<TExternalElement, TDbItem> res)
        {
            syncResult = res;
            OnPropertyChanged("LinkedObjects");
            OnPropertyChanged("LinkedObjectsCount");
            OnPropertyChanged("UnlinkedGaltenixItems");
            OnPropertyChanged("UnlinkedGaltenixUniqueCount");
            OnPropertyChanged("UnlinkedGaltenixDuplicateCount");
            OnPropertyChanged("UnlinkedExternalItems");
            OnPropertyChanged("UnlinkedExternalUniqueCount");
            OnPropertyChanged("UnlinkedExternalDuplicateCount");
        }

        /// <summary>
        /// One grid row. Columns bind either to LinkedItem paths, such as LinkedItem.GaltenixItem
        /// or LinkedItem.StateLabel, or to GetExternalValueByName with a combined id.
        /// </summary>
        public class SyncFilterLinkedItemWrapper<TWrappedDbItem>
        {
            public LinkedItemBase<TExternalElement, TWrappedDbItem> LinkedItem { get; set; }

            public Dictionary<string, IExternalAttributeDefinition> ExternalAttributeDefinitions { get; set; }

            /// <summary>
            /// Splits the combined id and looks up the definition by the part after the last
            /// separator. For example, "Dimensions¤W" looks up "W". The group part is ignored, so
            /// definitions that share a StringId across groups all resolve to the one kept in the
            /// lookup. An unknown id throws KeyNotFoundException.
            /// </summary>
            public object GetExternalValueByName(string attributeId)
            {
                var parts = attributeId.Split(GroupStringIdSeparator);

                var definition = ExternalAttributeDefinitions[parts.Last()];
                var requestType = definition as IAttributeDefinitionWithRequestType;
                // A definition that carries a request type has it passed along, so the external
                // element can choose how to fetch the value. All other definitions use the plain
                // overload.
                if (requestType != null)
                {
                    return LinkedItem.ExternalElement.GetElementValue(definition, requestType.GetElementValueRequestType).Value;
                }

                return LinkedItem.ExternalElement.GetElementValue(definition).Value;
            }
        }

        /// <summary>
        /// Turns each external definition into a user-editable column bound to
        /// GetExternalValueByName. For example, application name "Ext", group "Dimensions" and
        /// StringId "W" give the column id "Dimensions¤W" in the column group "Ext: Dimensions".
        /// </summary>
        private IList<GridListColumnDefinition> GetExternalItemColumns(IEnumerable<IExternalAttributeDefinition> fromAttributeDefinitions)
        {
            return fromAttributeDefinitions.Select((def) =>
            {
                // The external column definitions uses a combined stringId. This helps in getting the value from the correct external
                // application.
                var externalId = $"{def.GroupLabel}{GroupStringIdSeparator}{def.StringId}";

                var externalColumnDefinition = new GridListColumnDefinition("GetExternalValueByName", externalId, def.Label, externalId)
                {
                    GroupName = $"{ExternalApplicationName}: {def.GroupLabel}",
                    IncludeOption = ListViewColumnIncludeOption.UserEditable
                };

                return externalColumnDefinition;
            }).ToList();
        }

        /// <summary>
        /// Deduplicates the external definitions by StringId, keeping the first occurrence in the
        /// manager's order. The same pass fills the shared lookup. It then builds the linked grid,
        /// the database-only grid and the external-only grid, in that order.
        /// </summary>
        private void BuildListColumns(IExternalAttributeManager manager)
        {
            var allExternalAttributeDefinitions = manager.GetAllExternalAttributeDefinitions();
            var allExternalAttributeDefinitionsPrepared = new List<IExternalAttributeDefinition>();
            externalAttributeDefinitionsLookup = new Dictionary<string, IExternalAttributeDefinition>(StringComparer.Ordinal); // FirstOrDefault(attribute.StringId) is slow for big lists
            foreach (var def in allExternalAttributeDefinitions)
            {
                if (!externalAttributeDefinitionsLookup.ContainsKey(def.StringId))
                {
                    externalAttributeDefinitionsLookup.Add(def.StringId, def);
                    allExternalAttributeDefinitionsPrepared.Add(def);
                }
            }

            BuildLinkedListColumns(allExternalAttributeDefinitionsPrepared);
            
            // The database-only grid gets the default database attributes plus a link status
            // column, and no external columns. Its rows have no external element to read from.
            defaultDbItemAttributesIds.ForEach(id => galtenixItemsColumnBuilder.SetDefaultColumn(id));
            galtenixItemsColumnBuilder.SetDefaultColumn(new GridListColumnDefinition("LinkedItem.StateLabel", Language.GetLang("LANG_LINK_STATUS")) { GroupName = Language.GetLang("LANG_LINK_STATUS") });

            // The layout key suffix keeps each grid's saved columns apart, e.g. saveLayoutKey
            // "Walls" gives "SyncFilterResultWallsUnlinkedGaltenix".
            UnLinkedGaltenixColumns = galtenixItemsColumnBuilder.CreateColumnManager("SyncFilterResult" + saveLayoutKey + "UnlinkedGaltenix");
            
            // Default external columns follow the manager's definition order, not the order of
            // defaultExternalItemAttributesIds, because the prepared list is what gets filtered.
            var referenceColumns = GetExternalItemColumns(allExternalAttributeDefinitionsPrepared.Where(def => defaultExternalItemAttributesIds.Contains(def.StringId)));
            referenceColumns.Add(new GridListColumnDefinition("LinkedItem.StateLabel", Language.GetLang("LANG_LINK_STATUS")) { GroupName = Language.GetLang("LANG_LINK_STATUS") });

            externalOnlyColumnBuilder.SetDefaultColumns(referenceColumns.AsReadOnly());
            // All non-default external definitions are offered as optional columns. Together with
            // the defaults, each external definition appears exactly once in this grid.
            externalOnlyColumnBuilder.AddExtraColumns(GetDisabledExtraColumns(allExternalAttributeDefinitionsPrepared));

            UnLinkedExternalColumns = externalOnlyColumnBuilder.CreateColumnManager("SyncFilterResult" + saveLayoutKey + "UnlinkedExternal");
        }

        /// <summary>
        /// The linked grid combines the default database attribute columns, the default external
        /// columns and a trailing link status column. The remaining external definitions become
        /// optional extras. Its layout is saved under a key ending in "Linked".
        /// </summary>
        private void BuildLinkedListColumns(List<IExternalAttributeDefinition> externalAttributeDefinitions)
        {
            defaultDbItemAttributesIds.ForEach(id => linkedItemsColumnBuilder.SetDefaultColumn(id));

            // Set default columns for linked list
            var linkedAttributeDefs = new List<IGridListViewColumnDefinition>();
            linkedAttributeDefs.AddRange(GetExternalItemColumns(externalAttributeDefinitions.Where(def => this.defaultExternalItemAttributesIds.Contains(def.StringId))));
            
            // Add link state column at the end as default
            linkedAttributeDefs.Add(new GridListColumnDefinition("LinkedItem.StateLabel", Language.GetLang("LANG_LINK_STATUS")) { GroupName = Language.GetLang("LANG_LINK_STATUS") });
            linkedItemsColumnBuilder.SetDefaultColumns(linkedAttributeDefs);
            linkedItemsColumnBuilder.AddExtraColumns(GetDisabledExtraColumns(externalAttributeDefinitions));
            // Create LinkedObjectsColumns GridListColumnManager
            var linkedColumnsId = "SyncFilterResult" + saveLayoutKey + "Linked";
            LinkedObjectsColumns = linkedItemsColumnBuilder.CreateColumnManager(linkedColumnsId);
        }

        /// <summary>
        /// Returns the exact complement of the default external selection: every definition whose
        /// StringId is not in defaultExternalItemAttributesIds.
        /// </summary>
        private IList<GridListColumnDefinition> GetDisabledExtraColumns(List<IExternalAttributeDefinition> externalAttributeDefinitions)
        {
            return GetExternalItemColumns(externalAttributeDefinitions.Where(def => !this.defaultExternalItemAttributesIds.Contains(def.StringId)));
        }
    }
}
