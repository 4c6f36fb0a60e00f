/*
 * Lets the user link a group of external model items to one database item picked from a level tree
 * and a filtered list. The constructor copies the external items, wires the commands and calls
 * InitializeView. InitializeView restores the search text, the filter attribute, the level and the
 * update flag from the registry, chooses an attribute configuration, builds a sync manager and the
 * level tree, then calls UpdateLinkedDbItems, UpdateCurrentLinkInfo and RefreshDbItemList in that
 * order. Changing the configuration or unlinking repeats the same three calls, and closing the
 * window writes the restored values back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using Npgsql;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Wpf.Controls;

namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
	public abstract partial class LinkViewModelBase<TDbItem, TDbLevelItem, TExternalItem, TLinkedItem> : Torvoza.Galtenix.ViewModel.LinkViewModelBase
		where TDbItem : DbItem, IIndexedItem, new()
		where TDbLevelItem : DbItem,  ILevelItem, new()
		where TExternalItem : class, IExternalItem
		where TLinkedItem : LinkedItemBase<TExternalItem>, new()
	{
		#region Fields

		protected readonly List<TExternalItem> ExternalItems;
		private readonly IModelMethodsProvider<TExternalItem> externalItemsBuilder;
		private readonly IExternalAttributeManager attributeManager;
		private readonly bool isExternalItemNew;


		private TDbItem linkedDbItem;
		private AttributeDefinitionGridListColumnBuilder listBuilder;
		private DbItem selectedDbItem;

		#endregion

		#region Properties

		public abstract string DialogTitle { get; }

		public AttributeConfiguration SelectedAttributeConfiguration { get; set; }

		public override DbItem SelectedDbItem
		{
			get { return selectedDbItem; }
			set
			{
				// Link's availability depends on this value, so the command is told to requery
				// whenever it changes.
				selectedDbItem = value;
				LinkCommand.RaiseCanExecuteChanged();
			}
		}

		public override string AttributeConfigurationName { get { return SelectedAttributeConfiguration.Name; } }

		public sealed override List<DbAttributeDefinition> DbItemAttributes
		{
			// Fetched from DbItemBuilder on every read rather than cached in a field.
			get { return DbItemBuilder.GetSearchAttributeDefinitions(); }
		}

		public abstract bool UserHasGaltenixWriteAccess { get; }

		protected IEnumerable<TExternalItem> ExternalItemsDistinctByKey { get { return ExternalItems.Distinct(item => item.GetElementValue(SelectedAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition)); } }
		protected IEnumerable<TExternalItem> ExternalItemsDistinctByLabel { get { return ExternalItems.Distinct(item => item.Label); } }

		protected HashSet<string> LinkedDbItems { get; set; }

		protected SyncManagerBase<SyncMatchResultBase<TLinkedItem, TExternalItem>, TLinkedItem, TExternalItem> SyncManager { get; set; }

		protected abstract Registry.IKey RegKeyDbItemsFilterAttribute { get; }
		protected abstract Registry.IKey RegKeyDbItemsFilterValue { get; }
		protected abstract Registry.IKey RegKeySelectedLevel { get; }
		protected abstract Registry.IKey RegKeyUpdateDbItemFlag { get; }
		protected abstract string RegKeyGridListSaver { get; }

		protected abstract DbItemBuilder<TDbItem> DbItemBuilder { get; }
		protected abstract DbItemBuilder<TDbLevelItem> DbLevelItemBuilder { get; }
		protected abstract AttributeConfigurationBuilder ConfigurationBuilder { get; }
		protected abstract IConvertible OptionGetAllExternalItems { get; }

		protected abstract string DbItemName { get; }
		protected abstract string ExternalToolName { get; }
		protected abstract string ConfigEditorTitle { get; }
		protected abstract string DbColumnNameAttributeId { get; }
		protected abstract bool IsOneToManyLinkAllowed { get; }
		protected abstract string DbLevelNameKey { get; }
		protected abstract Dictionary<string, int?> DefaultItemListColumns { get; }
		protected abstract DbFilter ToBeModeledItemsFilter { get; }

		protected abstract string GetDbItemFilterByLevelQuery(string paramName);

		#endregion

		#region Constructor

		protected LinkViewModelBase(IEnumerable<TExternalItem> externalItems, bool isExternalItemNew, IExternalAttributeManager attribManager, IModelMethodsProvider<TExternalItem> modelAgent)
		{
			// ToList snapshots the incoming sequence, so the later Distinct, First and ForEach
			// calls all work on the same items; a null sequence throws here.
			ExternalItems = externalItems.ToList();
			this.isExternalItemNew = isExternalItemNew;
			externalItemsBuilder = modelAgent;
			attributeManager = attribManager;

			// Link needs a selected item and configuration. If the external key attribute is
			// read-only, the item must also be editable and every external item must share one key
			// value: two items keyed "A" and "B" disable it.
			LinkCommand = new DelegateCommand(o => LinkExternalItem(false), o => SelectedDbItem != null && SelectedAttributeConfiguration != null && (!this.SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly || (SelectedDbItem.IsEditable && ExternalItemsDistinctByKey.Count() == 1)));
			// linkedDbItem is only set when the external items share a single key, so Unlink stays
			// disabled for mixed selections.
			UnlinkCommand = new DelegateCommand(o => UnlinkExternalItem(), o => linkedDbItem != null && SelectedAttributeConfiguration != null && (!this.SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly || this.linkedDbItem.IsEditable));
			// The project root's DataObject is not a TDbLevelItem, so a concrete level must be
			// selected. A single distinct label is required because the new item is later named
			// after the first external item.
			NewCommand = new DelegateCommand(o => CreateNewDbItem(), o => UserHasGaltenixWriteAccess && this.SelectedLevel != null && this.SelectedLevel.DataObject is TDbLevelItem && ExternalItemsDistinctByLabel.Count() == 1 && (!this.SelectedAttributeConfiguration.ExternalAttributeKeyDefinition.IsReadOnly || (UserHasGaltenixWriteAccess && ExternalItemsDistinctByKey.Count() == 1)));

			SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration());
			RefreshDbItemsCommand = new DelegateCommand(o => RefreshDbItemsSearch());
			BuildDbItemsOnSelectedLevelCommand = new DelegateCommand(o => RefreshDbItemList());

			ViewModelCloseCommand = new DelegateCommand(o => Close());
			WindowCloseCommand = new DelegateCommand(o => HandleWindowClosing());
			// Runs after the commands exist, because UpdateCurrentLinkInfo raises their
			// CanExecuteChanged.
			InitializeView();
		}

		protected abstract SyncManagerBase<SyncMatchResultBase<TLinkedItem, TExternalItem>, TLinkedItem, TExternalItem> GetNewSyncManager(AttributeConfiguration currentConfig);

		#endregion

		#region Overrides

		protected override void RefreshDbItemList()
		{
			// listBuilder is created late in InitializeView, so any refresh requested before that
			// point is skipped.
			if (SelectedAttributeConfiguration == null || listBuilder == null) return;
			DbFilter filter = null;
			if (SelectedDbItemsFilterAttribute != null && !string.IsNullOrEmpty(DbItemsFilter))
			{
				var dbItemFilteringAttribute = new DbFilterAttribute(SelectedDbItemsFilterAttribute) { Operator = "ILIKE" };
				if (DbItemsFilter.Contains("*"))
				{
					// A text containing "*" is treated as a pattern, with backslashes doubled for
					// ILIKE escaping: "wall*01" becomes "wall%01".
					dbItemFilteringAttribute.Value = DbItemsFilter.Trim().Replace("*", "%").Replace(@"\", @"\\");
				}
				else
				{
					// Without a wildcard the text matches anywhere: "wall" becomes "%wall%".
					dbItemFilteringAttribute.Value = string.Format("%{0}%", DbItemsFilter.Trim().Replace(@"\", @"\\"));
				}
				filter = new DbFilter(dbItemFilteringAttribute);
			}

			if (SelectedLevel != null && SelectedLevel.DataObject != null)
			{
				// The level's Id is passed as a query parameter; the subclass supplies the SQL
				// that uses it.
				var parameters = new Dictionary<string, object> { { ":parent_id", ((ILevelItem)SelectedLevel.DataObject).Id } };
				var levelFilter = new DbFilter(GetDbItemFilterByLevelQuery(":parent_id"), parameters);
				filter = DbFilter.And(filter, levelFilter);
			}
			else if (DbItemsFilter == null)
			{
				// With the project root selected and no search text at all, the list is emptied
				// instead of querying every item. An empty, non-null text still queries.
				DbItemsOnSelectedLevel.Clear();
				OnPropertyChanged("DbItemsOnSelectedLevel");
				return;
			}
			// Every query is further limited by the subclass's to-be-modeled filter.
			filter = DbFilter.And(filter, ToBeModeledItemsFilter);

			List<DbAttributeDefinition> currentAttributes = listBuilder.GetCurrentAttributes();

			// AddUnique and AddRangeUnique keep each column from being requested twice. The key
			// attribute must be loaded because the exclusion step below reads it.
			currentAttributes.AddRangeUnique(DbItemBuilder.GetDefaultAttributeDefinitions());
			currentAttributes.AddUnique(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition);
			currentAttributes.AddUnique(SelectedAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition(DbColumnNameAttributeId));

			DbItemsOnSelectedLevel = new List<DbItem>(DbItemBuilder.GetItems(currentAttributes, filter));

			if (DbItemsOnSelectedLevel.Count > 0 && LinkedDbItems != null && LinkedDbItems.Count > 0)
			{
				// Hides items whose key value is already matched to an external item, so an item
				// cannot be offered for linking twice.
				DbItemsOnSelectedLevel = DbItemsOnSelectedLevel.Where(r => !LinkedDbItems.Contains(r.GetAttribute(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue)).ToList();
			}

			OnPropertyChanged("DbItemsOnSelectedLevel");

			if (DbItemsOnSelectedLevel.Count > 0)
			{
				// Auto-selecting the first row goes through the setter and so also refreshes Link.
				SelectedDbItem = DbItemsOnSelectedLevel.First();
			}
		}

		protected override void HandleWindowClosing()
		{
			Registry.WriteString(RegKeyDbItemsFilterValue, DbItemsFilter);
			Registry.WriteString(RegKeyDbItemsFilterAttribute, SelectedDbItemsFilterAttribute != null ? SelectedDbItemsFilterAttribute.StringId : string.Empty);
			// Zero is stored for the project root; InitializeView treats any value of zero or less
			// as "select the root".
			Registry.WriteInt(RegKeySelectedLevel, SelectedLevel != null && SelectedLevel.DataObject != null ? ((ILevelItem)SelectedLevel.DataObject).Id : 0);
			Registry.WriteBoolean(RegKeyUpdateDbItemFlag, UpdateGaltenixData);
			base.HandleWindowClosing();
		}

		protected void InitializeView()
		{
			DbItemsFilter = Registry.ReadString(RegKeyDbItemsFilterValue);
			SelectedDbItemsFilterAttribute = DbItemAttributes.FirstOrDefault(filter => filter.StringId == Registry.ReadString(RegKeyDbItemsFilterAttribute));

			// The stored flag is honoured only when writing is expected and the user has write
			// access, so a stale true cannot enable updates.
			UpdateGaltenixData = IsWriteToGaltenixExpected && UserHasGaltenixWriteAccess && Registry.ReadBoolean(RegKeyUpdateDbItemFlag);
			OnPropertyChanged("UpdateGaltenixData");
			OnPropertyChanged("SelectedDbItemsFilterAttribute");
			List<AttributeConfiguration> allValidConfigs = ConfigurationBuilder.AllValidConfigurations(attributeManager);
			SelectedAttributeConfiguration = ConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(allValidConfigs);

			// The sync manager is bound to one configuration and must be rebuilt whenever the
			// configuration changes.
			SyncManager = GetNewSyncManager(SelectedAttributeConfiguration);

			IList<TDbLevelItem> levels = DbLevelItemBuilder.GetAllItems();
			var levelVms = new Dictionary<int, TreeViewItemViewModel>();
			// Dictionary.Add throws if two levels share an Id.
			levels.ForEach(l => levelVms.Add(l.Id, new DbLevelItemViewModel<TDbLevelItem>(l, DbLevelNameKey)));
			// Levels with ParentId 0 are roots. Any other ParentId must be present among the
			// loaded levels, or the indexer throws.
			foreach (var vm in levels.Where(level => level.ParentId != 0)) levelVms[vm.ParentId].AddChild(levelVms[vm.Id]);

			var topLevel = new ProjectLevelViewModel { IsExpanded = true };
			// Every node left without a parent hangs under one expanded project node.
			levelVms.Where(vm => vm.Value.Parent == null).ForEach(vm => topLevel.AddChild(vm.Value));
			Levels = new ObservableCollection<TreeViewItemViewModel> { topLevel };
			int selectedLevelId = Registry.ReadInt(RegKeySelectedLevel);
			if (selectedLevelId > 0 && levelVms.ContainsKey(selectedLevelId))
			{
				levelVms[selectedLevelId].IsExpanded = true;
				SelectedLevel = levelVms[selectedLevelId];
			}
			else SelectedLevel = topLevel;
			listBuilder = new AttributeDefinitionGridListColumnBuilder(DbItemBuilder);
			DefaultItemListColumns.ForEach(column => listBuilder.SetDefaultColumn(column.Key, column.Value));
			DbItemsListColumns = listBuilder.GetColumnDefinitions();
			GridListViewSaver = new GridListViewRegistrySaver(RegKeyGridListSaver, CSProject.CurrentInstance);
			// Default columns are set first, and the saved layout is then applied on top of them.
			GridListViewSaver.Load(DbItemsListColumns);
			// LinkedDbItems must be filled before RefreshDbItemList, which filters by it.
			UpdateLinkedDbItems();
			UpdateCurrentLinkInfo();
			RefreshDbItemList();

		}

		protected void SelectAttributeConfiguration()
		{
			List<AttributeConfiguration> allValidConfigs = ConfigurationBuilder.AllValidConfigurations(attributeManager);
			var editVm = new AttributeConfigurationEditViewModel(allValidConfigs, string.Empty, ConfigurationBuilder, attributeManager, DbItemBuilder, ConfigEditorTitle, false, ExternalToolName, true);
			DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationEditWindow>(this, editVm);
			// The edited configuration is rebuilt against the attribute manager. If it is then
			// invalid, the last used or default valid configuration is taken instead.
			editVm.SelectedAttributeConfiguration.ReBuild(attributeManager);
			SelectedAttributeConfiguration = editVm.SelectedAttributeConfiguration.IsValid ? editVm.SelectedAttributeConfiguration : ConfigurationBuilder.GetLastedUsedOrDefaultConfiguration(ConfigurationBuilder.AllValidConfigurations(attributeManager));

			OnPropertyChanged("AttributeConfigurationName");

			SyncManager = GetNewSyncManager(SelectedAttributeConfiguration);

			UpdateLinkedDbItems();
			UpdateCurrentLinkInfo();
			RefreshDbItemList();
		}

		protected virtual void CreateNewDbItem()
		{
			MessageBoxResult result = DialogServiceBase.CommonDialogService.ShowMessageBox(this,
				string.Format("This will create a new {1} in {0} and link it. Continue?", SelectedLevel.Label, DbItemName),
				string.Format("Create a new {0} in galteNix", DbItemName),
				MessageBoxButton.OKCancel,
				MessageBoxImage.Question);

			if (result != MessageBoxResult.OK) return;

			var newDbItem = DbItemBuilder.CreateNewItem();
			// The new item is placed under the selected level, which NewCommand guarantees is a
			// concrete level item.
			newDbItem.Level = (DbItem)SelectedLevel.DataObject;

			// It becomes the selection before it is saved and linked.
			SelectedDbItem = newDbItem;

			try
			{
				newDbItem.Save();
			}
			catch (NpgsqlException e)
			{
				DialogServiceBase.CommonDialogService.ShowMessageBox(this, e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
				// A failed save is reported, and nothing is linked.
				return;
			}

			LinkExternalItem(true);

			// If the item still has no name after linking, it takes the first external item's
			// label; NewCommand ensured all the labels are equal.
			if (string.IsNullOrEmpty(newDbItem.Name))
			{
				TExternalItem item = ExternalItems.First();
				newDbItem.Name = item.Label;
				newDbItem.Save();
			}
		}

		#endregion

		#region Link/Unlink/Create

		protected void UnlinkExternalItem()
		{
			// Each external item is unlinked from the current item, with UpdateGaltenixData passed
			// through to the sync manager.
			ExternalItems.ForEach(item => SyncManager.Unlink(linkedDbItem, item, UpdateGaltenixData));
			UpdateLinkedDbItems();
			UpdateCurrentLinkInfo();
			RefreshDbItemList();
		}

		#endregion

		#region Commands
		#region ViewModelClose

		private void RefreshDbItemsSearch()
		{
			// When the root is already selected the list is refreshed directly; otherwise the
			// root, which InitializeView always adds, becomes the selection.
			if (SelectedLevel is ProjectLevelViewModel) RefreshDbItemList();
			else SelectedLevel = Levels.First(l => l is ProjectLevelViewModel);
		}
		#endregion

		#endregion

		#region Methodes

		private void UpdateCurrentLinkInfo()
		{
			// A current link is only looked up when all external items share one key, for example
			// three items all keyed "K1". The first item then stands for the group.
			linkedDbItem = ExternalItemsDistinctByKey.Count() == 1 ? (TDbItem)SyncManager.GetLinkedItem(ExternalItems.First(), DbItemBuilder) : null;
			// Shown as "Number - Name", or empty when there is no link.
			CurrentLinkInformation = linkedDbItem != null ? string.Format("{0} - {1}", linkedDbItem.Number, linkedDbItem.Name) : string.Empty;
			OnPropertyChanged("CurrentLinkInformation");

			// All three commands depend on linkedDbItem or on the configuration, so each one is
			// requeried.
			UnlinkCommand.RaiseCanExecuteChanged();
			LinkCommand.RaiseCanExecuteChanged();
			NewCommand.RaiseCanExecuteChanged();
		}

		private void UpdateLinkedDbItems()
		{
			IList<TDbItem> dbItems = 
				DbItemBuilder.GetItems(new List<DbAttributeDefinition> {SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition});
			IEnumerable<TExternalItem> items =
				externalItemsBuilder.GetModelItems(OptionGetAllExternalItems, SelectedAttributeConfiguration.KeyAttributeDefinition.ExternalAttributeDefinition).Where(e => e.IsKeyParamDefined);

			SyncMatchResultBase<TLinkedItem, TExternalItem> matchResult = SyncManager.SyncMatch(dbItems, items, IsOneToManyLinkAllowed);
			// The key strings of matched database items become the set that RefreshDbItemList
			// excludes.
			LinkedDbItems = new HashSet<string>(matchResult.Linked.Select(e => e.GaltenixItem.GetAttribute(SelectedAttributeConfiguration.GaltenixAttributeKeyDefinition).StrValue));
		}

		#endregion
	}
}
