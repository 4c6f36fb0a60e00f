/*
 * Builds column sets for three grids (linked pairs, unlinked galteNix items and unlinked external
 * elements) and matches database items against external elements for display in them. The
 * constructor runs BuildListColumns first, which fills the external attribute lookup, the two
 * galteNix column builders and the saved layouts. It then calls RefreshResult, which fetches
 * DbItems for the attributes the builders currently show, runs the sync manager's match and stores
 * the outcome in syncResult. The list and count properties read syncResult on every get and wrap
 * each item with the shared lookup. Property-changed notifications after each refresh tell bound
 * views to read those properties again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Frontend.Infrastructure.Commands;
using Torvoza.Wpf.Controls;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// Klasse zur Anzeige von linked/unlinked galteNix/ExternalApplication Items
    /// </summary>
    public class SyncFilterResultViewModelBase<TSyncMatchResult, TLinkedItem, TExternalElement, TDbItem> : ViewModelBase
        where TSyncMatchResult : SyncMatchResultBase<TLinkedItem, TExternalElement>, new()
        where TLinkedItem : LinkedItemBase<TExternalElement>, new()
        where TExternalElement : class, IExternalItem
        where TDbItem : DbItem, new()
    {
        private readonly SyncManagerBase<TSyncMatchResult, TLinkedItem, TExternalElement> syncManager;
        /// <summary>
        /// Kept unchanged and passed to every SyncMatch call, so a refresh reloads only the
        /// galteNix side.
        /// </summary>
        private readonly IEnumerable<TExternalElement> externalElements;
        private readonly DbItemBuilder<TDbItem> dbItemBuilder;
        private readonly DbFilter dbItemFilter;
        /// <summary>
        /// Attribute ids whose galteNix columns are switched on by default in both galteNix column
        /// builders.
        /// </summary>
        private readonly IList<string> defaultDbItemAttributesIds;
        /// <summary>
        /// Attribute ids whose external columns start with IncludeOption On; all other external
        /// columns start Off.
        /// </summary>
        private readonly IList<string> defaultExternalItemAttributesIds;
        /// <summary>
        /// Becomes part of each registry key used to store the three grid layouts.
        /// </summary>
        private readonly string saveLayoutKey;
        /// <summary>
        /// Handed to SyncMatch on each refresh; it decides whether one galteNix item may be linked
        /// to several external elements.
        /// </summary>
        private readonly bool isOneToManyAllowed;

        /// <summary>
        /// Kept after construction because RefreshResult reads its current attributes to decide
        /// which DbItem values to fetch.
        /// </summary>
        private AttributeDefinitionGridListColumnBuilder dbItemLinkedColumnBuilder;
        private AttributeDefinitionGridListColumnBuilder dbItemUnlinkedColumnBuilder;
        /// <summary>
        /// Maps StringId to definition, keeping the first definition for each id. The same instance
        /// is given to every wrapper, so all rows resolve external values through it.
        /// </summary>
        private Dictionary<string, IExternalAttributeDefinition> externalAttributeDefinitionsLookup;

        /// <summary>
        /// Assigned only in RefreshResult; the constructor's forced refresh assigns it before any
        /// list or count property can be read.
        /// </summary>
        private SyncMatchResultBase<TLinkedItem, TExternalElement> syncResult;

        /// <summary>
        /// Konstruktor für die <see cref="SyncFilterResultViewModelBase{TSyncMatchResult, TLinkedItem, TExternalElement, TDbItem}"/>  Klasse.
        /// </summary>
        /// <param name="syncManager">Der Abgleichmanager zum laden der Elemente</param>
        /// <param name="isOneToManyAllowed">bool gibt an ob LinkedItems vom untergeordneten Objekt aus 1zu1 oder 1Zun angelegt werden können.</param>
        public SyncFilterResultViewModelBase(SyncManagerBase<TSyncMatchResult, TLinkedItem, TExternalElement> syncManager,
            IEnumerable<TExternalElement> externalElements,
            DbItemBuilder<TDbItem> dbItemBuilder,
            IList<string> defaultDbItemAttributesIds,
            IList<string> defaultExternalItemAttributesIds,
            IExternalAttributeManager manager,
            string saveLayoutKey,
            DbFilter dbItemFilter,
            bool isOneToManyAllowed = false)
        {
            this.dbItemFilter = dbItemFilter;
            this.dbItemBuilder = dbItemBuilder;
            this.externalElements = externalElements;
            this.syncManager = syncManager;
            this.isOneToManyAllowed = isOneToManyAllowed;
            this.defaultDbItemAttributesIds = defaultDbItemAttributesIds;
            this.defaultExternalItemAttributesIds = defaultExternalItemAttributesIds;
            this.saveLayoutKey = saveLayoutKey;
            // Must come before RefreshResult, which reads the column builders and the lookup that
            // this call creates.
            BuildListColumns(manager);

            // The command parameter is cast to a List of column definitions. A null parameter
            // stays null, and RefreshResult then does nothing, because forceRefresh is false here.
            RefreshResultCommand = new DelegateCommand((p =>
            {
                RefreshResult(false, (List<IGridListViewColumnDefinition>)p);
            }));

            // Forced, so the first result is loaded whatever columns are currently shown.
            RefreshResult(true);
        }

        /// <summary>
        /// Gibt den Namen der externen Anwendung aus
        /// </summary>
        public string ExternalApplicationName
        {
            // Read from the sync manager at each get, not cached.
            get { return syncManager.ExternalLinkedApplicationName; }
        }

        /// <summary>
        /// Gibt das Command zum Aktualisieren der Ergebnisliste aus.
        /// </summary>
        public DelegateCommand RefreshResultCommand { get; private set; }

        /// <summary>
        /// Liste der gelinkten Elemente
        /// </summary>
        public GridListViewColumnDefinitionCollection LinkedObjectsColumns { get; private set; }
        /// <summary>
        /// Liste der nichtgelinkten Elemente von DBItems
        /// </summary>
        public GridListViewColumnDefinitionCollection UnLinkedGaltenixColumns { get; private set; }
        /// <summary>
        /// Liste der nichtgelinkten Elemente von External
        /// </summary>
        public GridListViewColumnDefinitionCollection UnLinkedExternalColumns { get; private set; }

        /// <summary>
        /// Saver für die gelinkten Elemente
        /// </summary>
        public GridListViewRegistrySaver LinkedObjectsColumnsSaver { get; private set; }
        /// <summary>
        /// Saver für die nichtgelinkten Elemente von DBItems
        /// </summary>
        public GridListViewRegistrySaver UnLinkedGaltenixColumnsSaver { get; private set; }
        /// <summary>
        /// Saver für die nichtgelinkten Elemente von External
        /// </summary>
        public GridListViewRegistrySaver UnLinkedExternalColumnsSaver { get; private set; }

        /// <summary>
        /// Gibt an, ob die Ergebnisliste gerade aktualisiert wird.
        /// </summary>
        public bool IsLoading { get; private set; }

        /// <summary>
        /// Gibt den Namen der galteNix-Konfiguration aus
        /// </summary>
        public string UsingAttributeConfigurationName
        {
            get
            {
                // Read through the sync manager's configuration at each get.
                return syncManager.Configuration.Name;
            }
        }

        /// <summary>
        /// Wrapper-Klasse für die gelinkten Elemente. Enthält die Attributzugriffsstrings für die Externe Seite.
        /// </summary>
        /// <typeparam name="TWrappedLinkedItem"></typeparam>
        /// <typeparam name="TWrappedExternalElement"></typeparam>
        public class SyncFilterLinkedItemWrapper<TWrappedLinkedItem, TWrappedExternalElement>
            where TWrappedLinkedItem : LinkedItemBase<TWrappedExternalElement>, new()
            where TWrappedExternalElement : class, IExternalItem
        {
            /// <summary>
            /// Das LinkedItem welches gewrappt werden soll
            /// </summary>
            public TWrappedLinkedItem LinkedItem { get; set; }
            /// <summary>
            /// Dictonary mit der externen Attributdefinition (Schlüssel ist die StringID)
            /// </summary>
            public Dictionary<string, IExternalAttributeDefinition> ExternalAttributeDefinitions { get; set; }

            /// <summary>
            /// Liefert einen Attributwert mit einer StringId,
            /// wobei der Wert vom externen element kommt.
            /// </summary>
            /// <param name="attributeId"></param>
            /// <returns></returns>
            public object GetExternalValueByName(string attributeId)
            {
                // Looks up the definition by id and asks the wrapped item's external element for
                // its value. The dictionary indexer throws KeyNotFoundException if attributeId is
                // not in the lookup.
                return LinkedItem.ExternalElement.GetElementValue(ExternalAttributeDefinitions[attributeId]);
            }
        }


        /// <summary>
        /// Liste der gelinkten Elemente mit Attributdefinition für externe Attribute.
        /// </summary>
        public IList<SyncFilterLinkedItemWrapper<TLinkedItem,TExternalElement>> LinkedObjects
        {
            get
            {
                // A new list and new wrappers are built on every get, so reading the property
                // again after a refresh reflects the current syncResult.
                var returnList = new List<SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>>();

                foreach (TLinkedItem linkedObject in syncResult.Linked)
                {
                    // An entry that carries ExternalElements is split into one row per external
                    // element. Each row gets a new TLinkedItem that shares the galteNix item and
                    // has state LinkedOneToMany. For example, one galteNix item with three
                    // external elements gives three rows.
                    if (linkedObject.ExternalElements != null )
                    {
                        returnList.AddRange(linkedObject.ExternalElements.Select(element =>
                        new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                        {
                            LinkedItem = new TLinkedItem
                            {
                                GaltenixItem = linkedObject.GaltenixItem,
                                ExternalElement = element,
                                State = LinkedItemStates.LinkedOneToMany
                            },
                            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                        }));
                    }else
                    {
                        // Without ExternalElements the original linked item is wrapped as is and
                        // keeps its own state and external element.
                        returnList.Add(new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                        {
                            LinkedItem = linkedObject,
                            ExternalAttributeDefinitions = externalAttributeDefinitionsLookup,
                        });
                    }                    
                }
                return returnList;
            }
        }

        /// <summary>
        /// Anzahl der gelinkten Elemente
        /// </summary>
        public int LinkedObjectsCount
        {
            get
            {
                // Taken from the result and not counted from LinkedObjects, which expands
                // one-to-many entries into several rows, so the two need not be equal.
                return syncResult.LinkedCount;
            }
        }

        /// <summary>
        /// Liste der nicht verlinkten DBItems
        /// </summary>
        public IList<SyncFilterLinkedItemWrapper<TLinkedItem,TExternalElement>> UnlinkedGaltenixItems
        {
            // For items with an empty key value, the state depends on the galteNix key attribute.
            // If it is read-only the row is shown as ExternalKeyParamNotDefined, otherwise as
            // GaltenixKeyParamNotDefined. These wrappers carry no external element.
            get
            {
                // The rows come in a fixed order: duplicates first, then items with an empty key
                // value, then items found only in galteNix. The Unique and Duplicate counts leave
                // out the empty-key group, so they do not add up to the row count.
                return syncResult.DuplicateGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        GaltenixItem = item,
                                                        State = LinkedItemStates.DuplicateGaltenix,
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                })
                    .Concat(syncResult.EmptyKeyParameterItemsGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        GaltenixItem = item,
                                                        State = ((syncManager.Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition.IsReadOnly)
                                                            ? LinkedItemStates.ExternalKeyParamNotDefined
                                                            : LinkedItemStates.GaltenixKeyParamNotDefined)
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                }))
                    .Concat(syncResult.OnlyGaltenix.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        GaltenixItem = item,
                                                        State = LinkedItemStates.OnlyGaltenix,
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                }))
                    .ToList();
            }
        }

        /// <summary>
        /// Anzahl der eindeutigen nichtverlinkten dRofusitems
        /// </summary>
        public int UnlinkedGaltenixUniqueCount
        {
            // Counts only the OnlyGaltenix group, which is the last block of rows in
            // UnlinkedGaltenixItems.
            get { return syncResult.OnlyGaltenix.Count; }
        }

        /// <summary>
        /// Anzahl der in galteNix doppelten Bedingungselemente
        /// </summary>
        public int UnlinkedGaltenixDuplicateCount
        {
            // Counts the duplicate galteNix items, which form the first block of rows in
            // UnlinkedGaltenixItems.
            get { return syncResult.DuplicateGaltenix.Count; }
        }

        /// <summary>
        /// Liste der nicht verlinkten ExternalItems
        /// </summary>
        public IList<SyncFilterLinkedItemWrapper<TLinkedItem,TExternalElement>> UnlinkedExternalItems
        {
            get
            {
                // The rows come in four blocks: duplicates, then empty key value, then found only
                // externally, then missing key parameter. For the empty-key block, a read-only
                // external key attribute gives GaltenixKeyParamNotDefined, otherwise
                // ExternalKeyParamNotDefined. Rows in the missing-key block are always
                // ExternalKeyParamNotDefined. The Unique and Duplicate counts leave out both key
                // blocks.
                return syncResult.DuplicateExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        ExternalElement = item,
                                                        State = LinkedItemStates.DuplicateExternal,
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                })
                    .Concat(syncResult.EmptyKeyParameterItemsExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        ExternalElement = item,
                                                        State = ((syncManager.Configuration.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly)
                                                            ? LinkedItemStates.GaltenixKeyParamNotDefined
                                                            : LinkedItemStates.ExternalKeyParamNotDefined)
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                }))
                    .Concat(syncResult.OnlyExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        ExternalElement = item,
                                                        State = LinkedItemStates.OnlyExternal,
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                }))
                    .Concat(syncResult.MissingKeyParameterItemsExternalApplication.Select(item => new SyncFilterLinkedItemWrapper<TLinkedItem, TExternalElement>
                                                {
                                                    LinkedItem = new TLinkedItem
                                                    {
                                                        ExternalElement = item,
                                                        State = LinkedItemStates.ExternalKeyParamNotDefined
                                                    },
                                                    ExternalAttributeDefinitions = externalAttributeDefinitionsLookup
                                                })).ToList();
            }
        }

        /// <summary>
        /// Anzahl der eindeutigen nichtverlinkten ExternalApplicationItems
        /// </summary>
        public int UnlinkedExternalUniqueCount
        {
            // Counts only the OnlyExternalApplication block, not duplicates or items with an empty
            // or missing key.
            get { return syncResult.OnlyExternalApplication.Count; }
        }

        /// <summary>
        /// Anzahl der in der ExternalApplication doppelten Bedingungselemente
        /// </summary>
        public int UnlinkedExternalDuplicateCount
        {
            // Counts the first block of UnlinkedExternalItems.
            get { return syncResult.DuplicateExternalApplication.Count; }
        }

        /// <summary>
        /// Each call makes a fresh builder, so the linked and unlinked galteNix grids never share
        /// one.
        /// </summary>
        private AttributeDefinitionGridListColumnBuilder GetDbItemAttributesColumnBuilder(IEnumerable<DbAttributeDefinition> fromAttributeDefinitions)
        {
            IList<string> defaultOn = defaultDbItemAttributesIds;
            var dbColBuilder = AttributeDefinitionGridListColumnBuilder.Create(dbItemBuilder);
            // The path "LinkedItem.GaltenixItem" starts at the wrapper, so these columns bind
            // through SyncFilterLinkedItemWrapper.LinkedItem. It is also the ObjectPath that
            // RefreshResult looks for to decide whether added columns need fresh DbItem data.
            dbColBuilder.AddAvailableColumns(fromAttributeDefinitions, "LinkedItem.GaltenixItem", groupNameFallback: "galteNix");
            
            // Each id in defaultDbItemAttributesIds is marked as a default column of this builder.
            foreach (string attributeId in defaultOn)
            {
                dbColBuilder.SetDefaultColumn(attributeId);
            }

            return dbColBuilder;
        }

        private IList<GridListColumnDefinition> GetExternalItemColumns(IEnumerable<IExternalAttributeDefinition> fromAttributeDefinitions)
        {
            IList<string> defaultOn = defaultExternalItemAttributesIds;
            // Every external column binds to the wrapper's GetExternalValueByName and uses the
            // attribute's StringId as its unique name. The group joins the application name and
            // the group label, for example an application name of "App" and a group label of
            // "Geometry" give "App: Geometry".
            return fromAttributeDefinitions.Select(def => new GridListColumnDefinition(fromPath : "GetExternalValueByName", uniqueDisplayName : def.StringId, displayName : def.Label)
            {
                GroupName = ExternalApplicationName + ": " + def.GroupLabel,
                IncludeOption =  defaultOn.Contains(def.StringId) ? ListViewColumnIncludeOption.On
                                                                  : ListViewColumnIncludeOption.Off
            })
            .ToList();
        }


        private void BuildListColumns(IExternalAttributeManager manager)
        {
            // Definitions that repeat a StringId already seen are dropped, keeping the first. So
            // if two definitions share the id "A", only the first enters both the lookup and the
            // column list, and the external column ids stay unique.
            List<IExternalAttributeDefinition> externalElementDefinitions = manager.GetAllExternalAttributeDefinitions();
            var externalAttributeDefinitions = new List<IExternalAttributeDefinition>();

            externalAttributeDefinitionsLookup = new Dictionary<string, IExternalAttributeDefinition>();
            foreach (IExternalAttributeDefinition externalAttributeDefinition in externalElementDefinitions)
            {
                if (!externalAttributeDefinitionsLookup.ContainsKey(externalAttributeDefinition.StringId))
                {
                    externalAttributeDefinitionsLookup.Add(externalAttributeDefinition.StringId, externalAttributeDefinition);
                    externalAttributeDefinitions.Add(externalAttributeDefinition);
                }
            }

            #region Columns
            // The same galteNix definitions feed both the linked and the unlinked galteNix
            // builders.
            IList<DbAttributeDefinition> dbAttributeDefinitions = syncManager.Configuration.GaltenixAttributeManager.GetAllAttributeDefinitions();

            #region Linked Columns

            // The linked grid and the unlinked galteNix grid each get their own builder. Column
            // choices in one therefore do not change the other. RefreshResult joins the attributes
            // of both.
            dbItemLinkedColumnBuilder = GetDbItemAttributesColumnBuilder(dbAttributeDefinitions);
            // Starts from the builder's galteNix columns, so galteNix columns come before external
            // columns in the linked grid.
            GridListViewColumnDefinitionCollection tempLinkedColumns = dbItemLinkedColumnBuilder.GetColumnDefinitions();
            // AddRangeUnique lets a column already built from the galteNix side take precedence over
            // an external column with the same definition.
            tempLinkedColumns.AddRangeUnique(GetExternalItemColumns(externalAttributeDefinitions));

            // The Link Status column reads StateLabel from the wrapped linked item. For split
            // one-to-many rows that item's state is LinkedOneToMany.
            tempLinkedColumns.Add(new GridListColumnDefinition(fromPath: "LinkedItem.StateLabel", 
                displayName: "Link Status")
            {
                GroupName = "Link Status"
            });

            LinkedObjectsColumns = tempLinkedColumns; 
            #endregion

            #region Unlinked Columns
            // A second builder over the same definitions, so column choices in the unlinked
            // galteNix grid stay separate from the linked grid.
            dbItemUnlinkedColumnBuilder = GetDbItemAttributesColumnBuilder(dbAttributeDefinitions);
            var tempUnlinkedDbColumns = dbItemUnlinkedColumnBuilder.GetColumnDefinitions();
            tempUnlinkedDbColumns.Add(new GridListColumnDefinition(fromPath: "LinkedItem.StateLabel",
                displayName: "Link Status")
            {
                GroupName = "Link Status"
            });
            UnLinkedGaltenixColumns = tempUnlinkedDbColumns;

            // Called again rather than reusing the linked grid's list, so the unlinked external
            // grid gets its own column objects.
            var tempUnlinkedExternalDbColumns = GetExternalItemColumns(externalAttributeDefinitions);
            tempUnlinkedExternalDbColumns.Add(new GridListColumnDefinition(fromPath: "LinkedItem.StateLabel",
                displayName: "Link Status")
            {
                GroupName = "Link Status"
            });

            // Wraps the plain list in the collection type that the other two grids already use.
            UnLinkedExternalColumns = new GridListViewColumnDefinitionCollection(tempUnlinkedExternalDbColumns);
            #endregion
            #endregion

            #region Saver
            // The key joins the prefix, saveLayoutKey and a suffix for each grid, for example
            // saveLayoutKey "Rooms" gives "SyncFilterResultRoomsLinked". Load runs after each
            // collection is complete, Link Status column included.
            LinkedObjectsColumnsSaver = new GridListViewRegistrySaver("SyncFilterResult" + saveLayoutKey + "Linked", CSProject.CurrentInstance);
            LinkedObjectsColumnsSaver.Load(LinkedObjectsColumns);

            UnLinkedGaltenixColumnsSaver = new GridListViewRegistrySaver("SyncFilterResult" + saveLayoutKey + "UnlinkedGaltenix", CSProject.CurrentInstance);
            UnLinkedGaltenixColumnsSaver.Load(UnLinkedGaltenixColumns);

            UnLinkedExternalColumnsSaver = new GridListViewRegistrySaver("SyncFilterResult" + saveLayoutKey + "UnlinkedExternal", CSProject.CurrentInstance);
            UnLinkedExternalColumnsSaver.Load(UnLinkedExternalColumns);
            #endregion
        }

        private void RefreshResult(bool forceRefresh, IEnumerable<IGridListViewColumnDefinition> columnDefinitionsAdded = null)
        {
            // A refresh runs when forced or when an added column has ObjectPath exactly
            // "LinkedItem.GaltenixItem". External columns bind to GetExternalValueByName and Link
            // Status binds to LinkedItem.StateLabel, so adding those alone does not reload. A null
            // or empty list without force does nothing.
            if (forceRefresh 
                || (columnDefinitionsAdded != null && columnDefinitionsAdded.Any(c => c.ObjectPath == "LinkedItem.GaltenixItem")))
            {
                // IsLoading is raised before the work and lowered after it, both on the calling
                // thread, with a notification each time.
                IsLoading = true;
                this.OnPropertyChanged("IsLoading");

                // ermittle alle DbAttributeDefinitions und DbAttributDefinitionen
                List<DbAttributeDefinition> columnAttributes = dbItemLinkedColumnBuilder.GetCurrentAttributes();
                // Joins the attributes both grids currently show, without duplicates, so one fetch
                // serves both grids.
                columnAttributes.AddRangeUnique(dbItemUnlinkedColumnBuilder.GetCurrentAttributes());

                // The key attribute is always fetched, so matching has key values even when no
                // visible column shows the key.
                columnAttributes.AddUnique(syncManager.Configuration.GaltenixAttributeKeyDefinition);

                // dbItemFilter limits which items are loaded, and only the attributes collected
                // above are requested.
                IList<TDbItem> dbItems = dbItemBuilder.GetItems(columnAttributes, dbItemFilter);
                // The same externalElements and isOneToManyAllowed are used on every refresh.
                var result = syncManager.SyncMatch(dbItems, externalElements, isOneToManyAllowed);

                // Assigned before the notifications below, so bindings that read the properties
                // again see the new result.
                syncResult = result;
                // ReRead properties
                this.OnPropertyChanged("LinkedObjects");
                this.OnPropertyChanged("LinkedObjectsCount");

                this.OnPropertyChanged("UnlinkedGaltenixItems");
                this.OnPropertyChanged("UnlinkedGaltenixUniqueCount");
                this.OnPropertyChanged("UnlinkedGaltenixDuplicateCount");

                this.OnPropertyChanged("UnlinkedExternalItems");
                this.OnPropertyChanged("UnlinkedExternalUniqueCount");
                this.OnPropertyChanged("UnlinkedExternalDuplicateCount");

                IsLoading = false;
                this.OnPropertyChanged("IsLoading");
            }
        }
    }
}
