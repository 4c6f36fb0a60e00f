/*
 * Drives a dialog that links a set of selected ArchiCAD elements to one database parametric item,
 * or removes their existing link. The constructor wires the commands, restores saved dialog state
 * from the registry, picks an attribute configuration and builds the level tree. The appended
 * OnInit action then restores the filter attribute and selected level, creates the column manager,
 * collects the keys that are already linked and loads the item list. ExternalItems stays null
 * until Populate is called, and the init, link and unlink steps all read it, so Populate must run
 * before any of them. Link and unlink work is handed to the ArchiCAD context to run in a named
 * transaction, and the result is published as ExternalSelection on the shared Mediator; derived
 * classes supply data access, registry keys, levels and the sync manager.
 */
using AddIns.Frontend.WPF.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.TreeView;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using IPermissionCheck = Domain.IPermissionCheck;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Action = System.Action;
using DbFilter = Infrastructure.ORM.DbFilter;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ArchiCAD._Services;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.ORM.Persistence;
using Torvoza.Galtenix.ViewModel;
using AddIns.Frontend.WPF;
using DbItemBuilderFactory = Domain.Services.DbItemBuilderFactory;
using AttributeConfigurationEditWindow = Torvoza.Galtenix.View.AttributeConfigurationEditWindow;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    using IExternalItem = Integration.Concepts.Model.IExternalItem;
    using Language = Languages.Language;
    /// <summary>
    /// TExternalItem is the ArchiCAD element type, TDbItem the linkable database item, and
    /// TDbLevelItem the database item that forms the level hierarchy shown in the tree.
    /// </summary>
    public abstract class LinkViewModelBase<TExternalItem, TDbItem, TDbLevelItem> : AddIns.Frontend.WPF.Common.LinkViewModelBase
        where TExternalItem : class, IExternalItem
        where TDbItem : DbParametricItem, IPermissionCheck, new()
        where TDbLevelItem : DbParametricItem, new()
    {
        /// <summary>
        /// Shared mediator whose ExternalSelection channel receives the link or unlink result after
        /// each operation.
        /// </summary>
        private readonly Mediator scope;
        private readonly IArchiCADContextProxy acContext;
        private readonly ICanExecuteInTransaction acTransaction;
        private readonly IModelMethodsProvider<TExternalItem> externalItemsBuilder;
        private readonly IExternalAttributeManager attributeManager;
        private readonly IUnlinkingService<TExternalItem, TDbItem> unlinkingService;
        /// <summary>
        /// Lazy, so the configuration editor factory is only resolved when the user opens the
        /// configuration dialog.
        /// </summary>
        private readonly Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory;
        /// <summary>
        /// Set by Populate and passed unchanged to SyncManager.Link for every external item.
        /// </summary>
        private bool isExternalItemNew;
        /// <summary>
        /// Database item currently linked to the first external item; refreshed by
        /// UpdateCurrentLinkInfo and used by unlinking and by UnlinkCommand's can-execute check.
        /// </summary>
        private TDbItem linkedDbItem;
        private DbParametricItem selectedDbItem;
        /// <summary>
        /// InitializeView writes this field directly, bypassing the property setter, so restoring
        /// the saved flag does not trigger a reload before OnInit has built the list.
        /// </summary>
        private bool hideLinkedGaltenixItems;
        /// <summary>
        /// Null until OnInit runs; RefreshDbItemList returns early while it is null, so list
        /// refreshes before init do nothing.
        /// </summary>
        private IColumnBuilder<TDbItem> listBuilder;

        protected LinkViewModelBase(
            Mediator scope,
            IArchiCADContextProxy acContext,
            ICanExecuteInTransaction acTransaction,
            IExternalAttributeManager attributeManager,
            IInjectionFactory<IColumnBuilder<TDbItem>> columnBuilderFactory,
            IUnlinkingService<TExternalItem, TDbItem> unlinkingService,
            Lazy<IAttributeConfigurationEditViewModelFactory> configEditorViewModelFactory,
            IModelMethodsProvider<TExternalItem> modelAgent)
        {
            this.scope = scope;
            this.acContext = acContext;
            this.acTransaction = acTransaction;
            externalItemsBuilder = modelAgent;
            this.attributeManager = attributeManager;
            this.unlinkingService = unlinkingService;
            this.configEditorViewModelFactory = configEditorViewModelFactory;

            // Linking is allowed when the external key is writable; if it is read-only, the user
            // also needs write permission on the chosen item and all external items must share a
            // single key value. For example, two elements with keys A and B under a read-only key
            // give a distinct count of 2, so the command is disabled.
            LinkCommand =
                new DelegateCommand(o => LinkExternalItem(false),
                                    o => SelectedDbItem != null &&
                                         SelectedAttributeConfiguration != null &&
                                         (SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly == false ||
                                          (!((IPermissionCheck)SelectedDbItem).IsReadOnly(ProjectBase.CurrentInstance.CurrentUser) &&
                                           ExternalItemsDistinctByKey.Count() == 1)));

            UnlinkCommand = new DelegateCommand(o => UnlinkExternalItem(), o => unlinkingService.CanUnlink(SelectedAttributeConfiguration, linkedDbItem));
            // Creating a new item requires write access, a selected leaf level that holds a
            // TDbLevelItem, and external items that all share one label; with a read-only external
            // key they must also share one key value.
            NewCommand =
                new DelegateCommand(o => CreateNewDbItem(),
                                    o =>
                                    UserHasGaltenixWriteAccess && SelectedLevel != null && SelectedLevel.HasChildren == false &&
                                    SelectedLevel.HasDummyChild == false && SelectedLevel.DataObject is TDbLevelItem && ExternalItemsDistinctByLabel.Count() == 1 &&
                                           (!SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly
                                           || (UserHasGaltenixWriteAccess && ExternalItemsDistinctByKey.Count() == 1)));
            SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration());
            RefreshDbItemsCommand = new DelegateCommand(o => RefreshDbItemsSearch());
            BuildDbItemsOnSelectedLevelCommand = new DelegateCommand(o => RefreshDbItemList());
            ViewModelCloseCommand = new DelegateCommand(o => Close());
            WindowCloseCommand = new DelegateCommand(o => HandleWindowClosing());
            // Appends to any existing OnInit delegate, so actions already registered run first and
            // this one runs after them.
            OnInit =
                (Action)Delegate.Combine(OnInit,
                                         new Action(() =>
                                         {
                                             // Restores the filter attribute by its saved string
                                             // id; if no searchable attribute matches, the
                                             // selection becomes null.
                                             SelectedDbItemsFilterAttribute =
                                                 SearcheableAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyDbItemsFilterAttribute));
                                             var lastLevelId = Registry.ReadInt(RegKeySelectedLevel);
                                             // Searches every node of every level subtree for the
                                             // saved level id; when no node matches, the first
                                             // top-level node, which is the project root, is
                                             // selected instead.
                                             var lastLevel = Levels.SelectMany(lvl => lvl.SubTree).FirstOrDefault(x => x is IDbLevelItemViewModel && ((IDbLevelItemViewModel)x).Id == lastLevelId);
                                             if (lastLevel != null)
                                             {
                                                 lastLevel.IsExpanded = true;
                                                 SelectedLevel = lastLevel;
                                             }
                                             else
                                                 SelectedLevel = Levels.First();
                                             // The column manager must exist before
                                             // RefreshDbItemList, because that method needs
                                             // listBuilder and DbItemsListColumns to choose which
                                             // attributes to load.
                                             listBuilder = columnBuilderFactory.Create();
                                             DefaultItemListColumns.ForEach(column => listBuilder.SetDefaultColumn(column.Key, column.Value));
                                             DbItemsListColumns = (IColumnManager)listBuilder.CreateColumnManager(RegKeyGridListSaver);
                                             UpdateLinkedDbItems();
                                             UpdateCurrentLinkInfo();
                                             RefreshDbItemList();
                                         }));
            InitializeView();
        }

        public abstract string DialogTitle { get; }

        public abstract bool UserHasGaltenixWriteAccess { get; }

        public abstract bool ShowHideLinkedGaltenixItems { get; }

        public IAttributeConfigurationExtended SelectedAttributeConfiguration { get; set; }

        /// <summary>
        /// Each assignment re-evaluates LinkCommand, since its can-execute check depends on the
        /// selected item and its permissions.
        /// </summary>
        public override DbParametricItem SelectedDbItem
        {
            get { return selectedDbItem; }
            set
            {
                selectedDbItem = value;
                LinkCommand.RaiseCanExecuteChanged();
            }
        }

        public override string AttributeConfigurationName
        {
            get { return SelectedAttributeConfiguration.Name; }
        }

        /// <summary>
        /// Changing the flag recomputes the linked keys and link info before rebuilding the list,
        /// so hidden rows match the current matching result.
        /// </summary>
        public bool HideLinkedGaltenixItems
        {
            get { return hideLinkedGaltenixItems; }
            set
            {
                if (hideLinkedGaltenixItems != value)
                {
                    hideLinkedGaltenixItems = value;
                    UpdateLinkedDbItems();
                    UpdateCurrentLinkInfo();
                    RefreshDbItemList();
                }
            }
        }

        protected List<TExternalItem> ExternalItems { get; private set; }

        /// <summary>
        /// Groups external items by their value of the configuration's key attribute; a count of 1
        /// means every selected element carries the same key.
        /// </summary>
        protected IEnumerable<TExternalItem> ExternalItemsDistinctByKey
        {
            get { return ExternalItems.DistinctByOrEmpty(item => item.GetElementValue(SelectedAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition).Value); }
        }

        protected IEnumerable<TExternalItem> ExternalItemsDistinctByLabel
        {
            get { return ExternalItems.DistinctByOrEmpty(item => item.Label); }
        }

        /// <summary>
        /// Key attribute string values of database items that SyncManager matched as linked, filled
        /// in by UpdateLinkedDbItems and used to hide already linked rows.
        /// </summary>
        protected HashSet<string> LinkedDbItems { get; set; }

        protected Integration.Desktop.SyncManagerBase<TExternalItem, TDbItem> SyncManager { get; set; }

        /// <summary>
        /// Builds a new builder from a fresh factory on every read.
        /// </summary>
        protected DbItemBuilder<TDbLevelItem> DbLevelItemBuilder
        {
            get { return new DbItemBuilderFactory(new SqlExecuter(default(ErrorHandling)), ProjectBase.CurrentInstance, DbItemMapperFactory.Instance).Get<TDbLevelItem>(); }
        }

        /// <summary>
        /// Stores a list copy of the given sequence, so later changes to the caller's enumerable do
        /// not affect this view model.
        /// </summary>
        public void Populate(IEnumerable<TExternalItem> externalItems, bool isExternalItemNew)
        {
            ExternalItems = externalItems.ToList();
            this.isExternalItemNew = isExternalItemNew;
        }

        /// <summary>
        /// Builds a database query from the text filter, the selected level and
        /// ToBeModeledItemsFilter, then loads the visible columns plus the key attribute.
        /// </summary>
        protected override void RefreshDbItemList()
        {
            if (SelectedAttributeConfiguration == null || listBuilder == null)
                return;
            DbFilter filter = null;
            var filteringAttribute = (DbAttributeDefinition)SelectedDbItemsFilterAttribute?.Attribute;
            if (filteringAttribute != null && string.IsNullOrEmpty(DbItemsFilter) == false)
            {
                object filterValue;
                // Text containing * is used as a pattern, with each * becoming %; other text is
                // wrapped for a contains match. For example, "wall*" becomes "wall%" (prefix
                // match) and "wall" becomes "%wall%". Backslashes are doubled in both cases so
                // they reach ILIKE as literals.
                if (DbItemsFilter.Contains("*"))
                    filterValue = DbItemsFilter.Trim().Replace("*", "%").Replace("\\", "\\\\");
                else
                    filterValue = "%" + DbItemsFilter.Trim().Replace("\\", "\\\\") + "%";
                filter = new DbFilter(new DbFilterAttribute(filteringAttribute, "ILIKE", filterValue));
            }
            // With no level data object, a null filter text clears the list. An empty but non-null
            // text continues without a text or level filter and loads every item that passes
            // ToBeModeledItemsFilter.
            if (SelectedLevel?.DataObject == null)
            {
                if (DbItemsFilter == null)
                {
                    DbItemsOnSelectedLevel.Clear();
                    OnPropertyChanged("DbItemsOnSelectedLevel");
                    return;
                }
            }
            else
                filter = DbFilter.And(filter, GetDbItemFilterByLevelQuery((TDbLevelItem)SelectedLevel.DataObject));
            filter = DbFilter.And(filter, ToBeModeledItemsFilter);
            // The key attribute is added to the visible column attributes, since both hiding
            // linked rows and later linking read it; AddUnique prevents loading it twice.
            var selectedAtts =
                listBuilder.GetAttributesForColumnDefinitions(DbItemsListColumns.ColumnCollection)
                    .AsList();
            var keyDefinition = SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition;
            selectedAtts.AddUnique(keyDefinition);
            DbItemsOnSelectedLevel = GetItemsByFilter(selectedAtts, filter).Cast<DbParametricItem>().ToList();
            // Drops rows whose key string appears in LinkedDbItems; skipped when the set is null
            // or empty.
            if (HideLinkedGaltenixItems && DbItemsOnSelectedLevel.Any() && LinkedDbItems != null && LinkedDbItems.Count > 0)
            {
                DbItemsOnSelectedLevel =
                    DbItemsOnSelectedLevel.Where(r => LinkedDbItems.Contains(r.GetAttribute(keyDefinition).StrValue) == false)
                                          .ToList();
            }
            OnPropertyChanged("DbItemsOnSelectedLevel");
            // The first row is selected automatically; when the list is empty, SelectedDbItem
            // keeps its previous value.
            if (DbItemsOnSelectedLevel.Any())
                SelectedDbItem = DbItemsOnSelectedLevel.First();
        }

        protected abstract Registry.IKey RegKeyDbItemsFilterAttribute { get; }

        protected abstract Registry.IKey RegKeyDbItemsFilterValue { get; }

        protected abstract Registry.IKey RegKeySelectedLevel { get; }

        protected abstract Registry.IKey RegKeyUpdateDbItemFlag { get; }

        protected abstract string RegKeyGridListSaver { get; }

        protected abstract IAttributeConfigurationBuilderWrite ConfigurationBuilderWrite { get; }

        protected abstract IAttributeConfigurationBuilderRead ConfigurationBuilderRead { get; }

        /// <summary>
        /// Saves filter text, filter attribute id, selected level id, update flag and hide flag so
        /// the next dialog opens in the same state; a level without data object is saved as id 0.
        /// </summary>
        protected override void HandleWindowClosing()
        {
            Registry.WriteString(RegKeyDbItemsFilterValue, DbItemsFilter);
            Registry.WriteString(RegKeyDbItemsFilterAttribute, SelectedDbItemsFilterAttribute != null ? SelectedDbItemsFilterAttribute.StringId : string.Empty);
            Registry.WriteInt(RegKeySelectedLevel, SelectedLevel?.DataObject != null ? GetLevelItemId((TDbLevelItem)SelectedLevel.DataObject) : 0);
            Registry.WriteBoolean(RegKeyUpdateDbItemFlag, UpdateGaltenixData);
            Registry.WriteBoolean(RegKeyHideLinkedGaltenixItemsFlag, HideLinkedGaltenixItems);
            base.HandleWindowClosing();
        }

        protected abstract IConvertible OptionGetAllExternalItems { get; }

        protected abstract string ExternalItemName { get; }

        protected abstract string DbItemName { get; }

        protected abstract string ConfigEditorTitle { get; }

        protected abstract bool IsOneToManyLinkAllowed { get; }

        protected abstract Dictionary<AttributeDefinition, int?> DefaultItemListColumns { get; }

        protected abstract DbFilter ToBeModeledItemsFilter { get; }

        protected abstract Registry.IKey RegKeyHideLinkedGaltenixItemsFlag { get; }

        protected abstract IConfigurationAttributeDefinitionManager ConfigurationAttributeManager { get; }

        /// <summary>
        /// Runs inside the base constructor, so every abstract member it calls executes in the
        /// derived class before that class's own constructor body has run.
        /// </summary>
        protected void InitializeView()
        {
            DbItemsFilter = Registry.ReadString(RegKeyDbItemsFilterValue);
            // Updating database data is only pre-checked when writing is expected, the user has
            // write access and the saved flag was true.
            UpdateGaltenixData = IsWriteToGaltenixExpected && UserHasGaltenixWriteAccess && Registry.ReadBoolean(RegKeyUpdateDbItemFlag);
            hideLinkedGaltenixItems = Registry.ReadBoolean(RegKeyHideLinkedGaltenixItemsFlag);
            OnPropertyChanged("UpdateGaltenixData");
            OnPropertyChanged("SelectedDbItemsFilterAttribute");
            var configurations = ConfigurationBuilderRead.AllValidConfigurations(attributeManager);
            // Takes the last-used or default configuration among those without an applicability
            // limitation; First throws if that set is empty.
            SelectedAttributeConfiguration =
                ConfigurationBuilderRead.GetLastUsedOrDefaultBaseConfigurations(configurations.Where(config => config.HasApplicableToLimitation == false))
                                        .First();
            // The sync manager is tied to one configuration and is recreated whenever the
            // configuration changes.
            SyncManager = GetNewSyncManager(SelectedAttributeConfiguration);

            var levels = GetLevels();
            var levelVms = new Dictionary<int, TreeViewItemViewModel>();
            // Level view models are keyed by level id; a duplicate id makes Add throw.
            levels.ForEach(l => levelVms.Add(GetLevelItemId(l), new DbLevelItemViewModel<TDbLevelItem>(l, GetLevelItemLabel(l), GetLevelItemId)));
            // A parent id of 0 marks a top-level level; any other parent id must belong to a
            // loaded level, or the dictionary lookup throws.
            foreach (var level in levels.Where(level => GetLevelItemParentId(level) != 0))
                levelVms[GetLevelItemParentId(level)].AddChild(levelVms[GetLevelItemId(level)]);
            var topLevel = new ProjectLevelViewModel { IsExpanded = true };
            // Every level left without a parent is attached under one expanded project root, which
            // becomes the only top-level node.
            levelVms.Where(vm => vm.Value.Parent == null).ForEach(vm => topLevel.AddChild(vm.Value));
            Levels = new ObservableCollection<TreeViewItemViewModel> { topLevel };
        }

        protected abstract IEnumerable<TDbItem> GetItemsByFilter(IEnumerable<DbAttributeDefinition> atts, DbFilter dbFilter);

        protected abstract IEnumerable<TDbLevelItem> GetLevels();

        protected abstract int GetLevelItemId(TDbLevelItem item);

        protected abstract int GetLevelItemParentId(TDbLevelItem item);

        protected abstract string GetLevelItemLabel(TDbLevelItem item);

        protected abstract void CreateNewDbItem();

        protected abstract DbFilter GetDbItemFilterByLevelQuery(TDbLevelItem articleLevel);

        /// <summary>
        /// Shows the configuration editor modally, then adopts the configuration returned by the
        /// dialog, or falls back to the last-used/default one if it is invalid after ReBuild.
        /// </summary>
        protected void SelectAttributeConfiguration()
        {
            var externalAttributeConfigurations =
                ConfigurationBuilderRead.AllValidConfigurations(attributeManager).OfType<AttributeConfiguration>();
            // The zone warning text is passed only when no zones are selected; otherwise null is
            // passed.
            var canSelectZones = Container.Instance.Get<ICanGetSelectedZones>().GetSelectedZones().Any();
            var dialogViewModel = configEditorViewModelFactory.Value.Create(
                externalAttributeConfigurations,
                string.Empty,
                ConfigurationBuilderWrite,
                attributeManager,
                ConfigurationAttributeManager,
                ConfigEditorTitle,
                false,
                Language.GetLang("LANG_ARCHICAD_PARAMETER"),
                null,
                null,
                null,
                canSelectZones ? null : Language.GetLang("LANG_WARNING_ZONE_PROPERTIES_NOT_SHOWN"));

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(
                this,
                dialogViewModel);
            AttributeConfiguration configuration = dialogViewModel.SelectedAttributeConfiguration.Configuration;
            configuration.ReBuild(attributeManager);
            IAttributeConfigurationExtended returnedAttributeConfiguration;
            if (configuration.IsValid)
                returnedAttributeConfiguration = configuration;
            else
                returnedAttributeConfiguration = ConfigurationBuilderRead.GetLastUsedOrDefaultBaseConfigurations(ConfigurationBuilderRead.AllValidConfigurations(attributeManager).Where(config => config.HasApplicableToLimitation == false)).First();
            SelectedAttributeConfiguration = returnedAttributeConfiguration;
            OnPropertyChanged("AttributeConfigurationName");
            // The sync manager is rebuilt before UpdateLinkedDbItems, because matching uses it and
            // must follow the new configuration.
            SyncManager = GetNewSyncManager(SelectedAttributeConfiguration);
            UpdateLinkedDbItems();
            UpdateCurrentLinkInfo();
            RefreshDbItemList();
        }

        protected abstract ACSyncManager<TExternalItem, TDbItem> GetNewSyncManager(IAttributeConfigurationExtended currentConfig);

        /// <summary>
        /// Links every external item to the selected database item. With a read-only external key,
        /// database items that already hold the same key are resolved first so the key stays
        /// unique.
        /// </summary>
        protected void LinkExternalItem(bool createNewDbItem)
        {
            var linkingAttributes = SelectedAttributeConfiguration.AllGaltenixDbAttributes.ToList();
            if (SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly)
            {
                var dbKeyParam = SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition;
                // Reads the key from the first element only; LinkCommand allows this case only
                // when all elements share one key value.
                var archiCadKeyParamValue = ExternalItems[0].GetElementValue(SelectedAttributeConfiguration.ExternalAttributeKeyDefinition).Value;
                var existingWithSameKey =
                    GetItemsByFilter(linkingAttributes, new DbFilter(new DbFilterAttribute(dbKeyParam, "=", archiCadKeyParamValue)))
                        .ToList();
                if (existingWithSameKey.Count > 0)
                {
                    // Any duplicate the user cannot write aborts the whole link before anything is
                    // changed.
                    if (existingWithSameKey.Any(d => ((IPermissionCheck)d).IsReadOnly(ProjectBase.CurrentInstance.CurrentUser)))
                    {
                        MessageBox.Show("The item is currently linked to an item in galteNix you do not have write permission to and the key needs to be cleared to avoid duplicate items. The linking can not be completed.", "Duplicate keys", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                    // A single duplicate has its key cleared and saved without asking; with
                    // several, Cancel aborts, Yes clears all of them, and No links anyway and
                    // keeps the duplicates.
                    if (existingWithSameKey.Count == 1)
                    {
                        var itemWithSameKey = existingWithSameKey.First();
                        itemWithSameKey.SetValue(dbKeyParam, null);
                        var persister = new DbItemPersister<TDbItem>(null);
                        persister.Save(itemWithSameKey);
                    }
                    else
                    {
                        var result = MessageBox.Show("There are {0} {1}s with the same key in galteNix. Would you like to unlink these items first to avoid duplicate keys?".FormatWith(existingWithSameKey.Count,
                            DbItemName),
                            "Duplicate keys",
                            MessageBoxButton.YesNoCancel);
                        if (result == MessageBoxResult.Cancel)
                            return;
                        if (result == MessageBoxResult.Yes)
                        {
                            existingWithSameKey.ForEach(d =>
                            {
                                d.SetValue(dbKeyParam, null);
                                var persister = new DbItemPersister<TDbItem>(null);
                                persister.Save(d);
                            });
                        }
                    }
                }
            }
            TDbItem galtenixItem;
            galtenixItem = (TDbItem)SelectedDbItem;
            // Reload refreshes the same instance with the linking attributes, so galtenixItem and
            // SelectedDbItem remain one object and the setter re-evaluates LinkCommand.
            SelectedDbItem = (DbParametricItem)Reload(galtenixItem, linkingAttributes);
            // The work is passed to acContext.ExecuteOnNextContextEntry, and Close runs as soon as
            // that call returns.
            acContext.ExecuteOnNextContextEntry(
                () =>
                acTransaction.ExecuteInTransaction(Language.GetLang("LANG_LINK_TO_GALTENIX"),
                                                   () =>
                                                   {
                                                       // All stops at the first element whose Link returns
                                                       // false, and that false is returned to the
                                                       // transaction.
                                                       var success =
                                                           ExternalItems.All(
                                                               item =>
                                                               SyncManager.Link(galtenixItem, item, UpdateGaltenixData,
                                                                                isExternalItemNew, createNewDbItem));
                                                       if (success)
                                                       {
                                                           // Only the first external element goes into the
                                                           // published link record, even when several were
                                                           // linked.
                                                           var linkedItem = new LinkedItemBase<IExternalItem, IParametricItem>
                                                           {
                                                               State = LinkedItemStates.Linked,
                                                               GaltenixItem = galtenixItem,
                                                               ExternalElement = ExternalItems.First()
                                                           };
                                                           OnLinkedToExternalItem(linkedItem);
                                                       }
                                                       return success;
                                                   }));

            Close();
        }

        /// <summary>
        /// Replaces the mediator's ExternalSelection with a single entry for the new link; derived
        /// classes may override this.
        /// </summary>
        protected virtual void OnLinkedToExternalItem(LinkedItemBase<IExternalItem, IParametricItem> linkedItem)
        {
            var link = new ExternalSelection(linkedItem);
            scope.For<ExternalSelection>().Selection.Set(link);
        }

        protected bool Save(TDbItem item)
        {
            return new DbItemPersister<TDbItem>(null).Save(item);
        }

        /// <summary>
        /// Refreshes only the listed attributes on the given instance and returns that same
        /// instance, not a copy.
        /// </summary>
        protected TDbItem Reload(TDbItem dbItem,
                                 IReadOnlyCollection<AttributeDefinition> atts)
        {
            var builder = new DbItemBuilderFactory(new SqlExecuter(default(ErrorHandling)), ProjectBase.CurrentInstance, DbItemMapperFactory.Instance).Get<TDbItem>();
            builder.Reload(dbItem, atts);
            return dbItem;
        }

        /// <summary>
        /// Unlinks every external element from linkedDbItem inside a named transaction, then
        /// updates the published selection; the transaction callback always returns true.
        /// </summary>
        protected void UnlinkExternalItem()
        {
            acContext.ExecuteOnNextContextEntry(
                () =>
                    acTransaction.ExecuteInTransaction(
                        Language.GetLang("LANG_UNLINKED_FROM_GALTENIX", ExternalItemName),
                        () =>
                        {
                            foreach (var item in ExternalItems)
                            {
                                unlinkingService.Unlink(item, linkedDbItem, SelectedAttributeConfiguration);
                            }
                            OnUnlinked(ExternalItems, linkedDbItem);
                            return true;
                        }));

            Close();
        }

        /// <summary>
        /// Selection entries whose element is a TExternalItem with the Id of an unlinked element
        /// are replaced by NotLinked entries with no database item. All other entries are kept,
        /// placed after the replaced ones.
        /// </summary>
        protected virtual void OnUnlinked(IEnumerable<TExternalItem> externalItems, TDbItem dbItem)
        {
            var allElements = scope.For<ExternalSelection>().Selection.Get();
            var systemElements = allElements.Where(x => {
                var externalElement = x.Item.ExternalElement;
                var selectedElement = externalElement as TExternalItem;
                return selectedElement != null && externalItems.Any(unlinked => unlinked.Id == selectedElement.Id);
            }).ToList();
            var customElements = allElements.Except(systemElements).ToList();
            systemElements = systemElements
                .Select(x => new ExternalSelection(new LinkedItemBase<IExternalItem, IParametricItem> {
                    State = LinkedItemStates.NotLinked,
                    GaltenixItem = null,
                    ExternalElement = x.Item.ExternalElement
                }))
                .ToList();
            scope.For<ExternalSelection>().Selection.Set(systemElements.Concat(customElements));
        }

        /// <summary>
        /// Link info comes from the first external element only; all three commands are
        /// re-evaluated because their checks depend on linkedDbItem and the current selection.
        /// </summary>
        protected void UpdateCurrentLinkInfo()
        {
            linkedDbItem = GetLinkedItem(ExternalItems.First());
            CurrentLinkInformation = GetCurrentLinkInformation(linkedDbItem);
            OnPropertyChanged("CurrentLinkInformation");
            UnlinkCommand.RaiseCanExecuteChanged();
            LinkCommand.RaiseCanExecuteChanged();
            NewCommand.RaiseCanExecuteChanged();
        }

        protected abstract string GetCurrentLinkInformation(TDbItem dbItem);

        protected abstract TDbItem GetLinkedItem(TExternalItem externalItem);

        /// <summary>
        /// Loads every database item with only its key attribute, takes the model elements that
        /// have a key defined, and lets SyncManager match the two. The key strings of matched
        /// database items become LinkedDbItems.
        /// </summary>
        protected void UpdateLinkedDbItems()
        {
            var existingDbItems = GetItemsByFilter(new[] { SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition }, DbFilter.Empty).ToList();
            var possibleExternalElements =
                externalItemsBuilder.GetModelItems(OptionGetAllExternalItems, SelectedAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition)
                                    .Where(e => e.IsKeyParamDefined);
            var matchResult = SyncManager.Match(existingDbItems, possibleExternalElements, IsOneToManyLinkAllowed);
            LinkedDbItems =
                new HashSet<string>(
                    matchResult.Linked.Select(
                        e => ((DbParametricItem)e.GaltenixItem).GetAttribute(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue));
        }

        /// <summary>
        /// With the project root selected the list is refreshed directly; otherwise the selection
        /// only moves to the root, and this method does not call RefreshDbItemList itself.
        /// </summary>
        private void RefreshDbItemsSearch()
        {
            if (SelectedLevel is ProjectLevelViewModel)
                RefreshDbItemList();
            else
                SelectedLevel = Levels.First(l => l is ProjectLevelViewModel);
        }
    }
}
