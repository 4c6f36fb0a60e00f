/*
 * Builds a Revit view model that lists planned equipment from galteNix next to the equipment
 * modelled in Revit, room by room. A refresh first matches galteNix rooms against the spatial
 * elements that a subclass returns from GetModelItems. It then queues one task per linked room,
 * which loads that room's occurrences and Revit equipment and merges them into the shared
 * Equipment collection. Grid columns are assembled from room and article attribute definitions
 * plus fixed columns, and the chosen filters are stored in the registry. Selection changes rebuild
 * the context menu, and every queued task is registered under this instance so it can be
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	/// <summary>
	/// Subclasses decide which spatial elements are scanned by implementing GetModelItems; the rest
	/// of the load, merge and command flow lives here.
	/// </summary>
	public abstract class ModelEquipmentListViewModel : EquipmentListViewModel<ModelEquipmentViewModel>, ISharedListCommandsProvider
	{
		/// <summary>
		/// Article column definitions; the attributes behind the currently chosen columns also
		/// decide what PlannedArticleStorage loads.
		/// </summary>
		private readonly AttributeDefinitionGridListColumnBuilder articleListbuilder;
		/// <summary>
		/// Room column definitions; Run loads the attributes behind the currently chosen columns
		/// for every galteNix room.
		/// </summary>
		private readonly AttributeDefinitionGridListColumnBuilder roomListbuilder;
		/// <summary>
		/// Used on every read of PlannedArticleStorage, so each read yields a new storage proxy.
		/// </summary>
		private readonly PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory;

		/// <summary>
		/// Run casts SelectedModelObjectFilter.Index to the filter type before calling this, so
		/// filter indexes must line up with that enum.
		/// </summary>
		public abstract IEnumerable<SpatialElement> GetModelItems(RevitObjectFilter.RevitObjectFilterType roomFilter, IRevitCommandData data, Selection selection);

		protected ModelEquipmentListViewModel(
			IRevitCommandData data,
			GaltenixRevitPlugin plugin,
			global::Torvoza.Galtenix.Addins.Classes.IAttributeConfigurationPersisted articleAttributeConfiguration,
			IDefaultAttributeConfigurationProvider defaultAttributeConfigurationProvider,
			IOccurrenceCategoryAttributeConfigurationProvider categoryAttributeConfigurationProvider,
			IOccurrenceAttributeConfigurationRepository occurrenceAttributeConfigurationRepository,
			PlannedArticleStorageProxyFactory plannedArticleStorageProxyFactory)
			: base(data, articleAttributeConfiguration, defaultAttributeConfigurationProvider, categoryAttributeConfigurationProvider, occurrenceAttributeConfigurationRepository)
		{
			this.plannedArticleStorageProxyFactory = plannedArticleStorageProxyFactory;

			// Rows are sorted by link status, then by article label; MergeEquipmentList also
			// pre-orders each batch the same way before adding it.
			ICollectionView view = CollectionViewSource.GetDefaultView(Equipment);
			view.SortDescriptions.Add(new SortDescription("LinkSortStatus", ListSortDirection.Ascending));
			view.SortDescriptions.Add(new SortDescription("GaltenixArticleLable", ListSortDirection.Ascending));

			this.roomListbuilder = AttributeDefinitionGridListColumnBuilder.Create();
			// All five room attribute groups share the "GaltenixRoom" group key, so they appear
			// under a single galteNix room heading.
			this.roomListbuilder.AddAvailableColumns(Project.CurrentInstance.RoomBuilder.GetAttributeDefinitions(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAMES_AND_NUMBERS")), "GaltenixRoom", Torvoza.Galtenix.Language.Language.GetLang("LANG_GALTENIX_ROOM"), null, null, null, null, true);
			this.roomListbuilder.AddAvailableColumns(Project.CurrentInstance.RoomBuilder.GetAttributeDefinitions(Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTIONAL_LOCATION")), "GaltenixRoom", Torvoza.Galtenix.Language.Language.GetLang("LANG_GALTENIX_ROOM"), null, null, null, null, true);
			this.roomListbuilder.AddAvailableColumns(Project.CurrentInstance.RoomBuilder.GetAttributeDefinitions(Torvoza.Galtenix.Language.Language.GetLang("LANG_SQMS_AND_MEASURES")), "GaltenixRoom", Torvoza.Galtenix.Language.Language.GetLang("LANG_GALTENIX_ROOM"), null, null, null, null, true);
			this.roomListbuilder.AddAvailableColumns(Project.CurrentInstance.RoomBuilder.GetAttributeDefinitions(Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONES")), "GaltenixRoom", Torvoza.Galtenix.Language.Language.GetLang("LANG_GALTENIX_ROOM"), null, null, null, null, true);
			this.roomListbuilder.AddAvailableColumns(Project.CurrentInstance.RoomBuilder.GetAttributeDefinitions(Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUSES")), "GaltenixRoom", Torvoza.Galtenix.Language.Language.GetLang("LANG_GALTENIX_ROOM"), null, null, null, null, true);

			GridListViewColumnDefinitionsManager manager = new GridListViewColumnDefinitionsManager("EquipmentReport");
			// AddRangeUnique is used because the room and article builders can offer overlapping
			// definitions.
			manager.AddRangeUnique(this.roomListbuilder.ColumnDefinitions);

			this.articleListbuilder = AttributeDefinitionGridListColumnBuilder.Create();
			this.articleListbuilder.AddAvailableColumns(global::Infrastructure.ORM.ItemPropertyMapperQueryPropertyExtentions.GetAllDbProperties(global::Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory.Create<global::Domain.Article>()), "Article", Torvoza.Galtenix.Language.Language.GetLang("LANG_GALTENIX_ITEM"), null, null, null, null, true);
			manager.AddRangeUnique(this.articleListbuilder.ColumnDefinitions);
			manager.Add(new GridListColumnDefinition("ModelRoomNumber", Torvoza.Galtenix.Language.Language.GetLang("LANG_REVIT_ROOM_NUMBER")) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_REVIT_ROOM") });
			manager.Add(new GridListColumnDefinition("ModelRoomName", Torvoza.Galtenix.Language.Language.GetLang("LANG_REVIT_ROOM_NAME")) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_REVIT_ROOM") });
			manager.Add(new GridListColumnDefinition("RevitFamilyLable", Torvoza.Galtenix.Language.Language.GetLang("LANG_FAMILY")) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_REVIT_FAMILY") });
			manager.Add(new GridListColumnDefinition("RevitTypeLable", Torvoza.Galtenix.Language.Language.GetLang("LANG_TYPE")) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_REVIT_FAMILY") });

			// The count columns are opt-in integer columns 40 wide; DiffGrossModeledCount shows
			// the difference between planned and designed counts.
			manager.Add(new GridListColumnDefinition("GrossCount", Torvoza.Galtenix.Language.Language.GetLang("LANG_PLANNED"), ListViewColumnDataFormat.Integer, 40, ListViewColumnIncludeOption.OptIn) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE") });
			manager.Add(new GridListColumnDefinition("GaltenixOccurrencesComments", Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENTS")) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE"), HelpText = "List of comments on the ocurrences in galteNix." });
			manager.Add(new GridListColumnDefinition("GaltenixOccurrencePriorities", Torvoza.Galtenix.Language.Language.GetLang("LANG_PRIORITIES")) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE"), HelpText = Torvoza.Galtenix.Language.Language.GetLang("LANG_LIST_OF_PRIORITIES_ON_THE_OCCURRENCES_IN_GALTENIX") });
			manager.Add(new GridListColumnDefinition("ModelCountTotal", Torvoza.Galtenix.Language.Language.GetLang("LANG_DESIGNED"), ListViewColumnDataFormat.Integer, 40, ListViewColumnIncludeOption.OptIn) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE") });
			manager.Add(new GridListColumnDefinition("DiffGrossModeledCount", Torvoza.Galtenix.Language.Language.GetLang("LANG_DIFFERENCE"), ListViewColumnDataFormat.Integer, 40, ListViewColumnIncludeOption.OptIn) { GroupName = Torvoza.Galtenix.Language.Language.GetLang("LANG_OCCURRENCE"), HelpText = Torvoza.Galtenix.Language.Language.GetLang("LANG_DIFFERENCE_BETWEEN_PLAN_AND_DESIGN") });
			// Load is called only after every definition has been registered, so it sees the
			// complete column set.
			manager.Load();
			this.Columns = manager;
			// The indexer lookup depends on "ModelRoomNumber" having been added above.
			this.CurrentSortColumn = this.Columns["ModelRoomNumber"];

			this.ModelFilters = RevitObjectFilter.All;
			this.ItemFilters = ItemFilter.All;
			// Restores the saved item filter by comparing its Type text, falling back to the first
			// filter when nothing matches or nothing was saved.
			this.SelectedItemFilter = this.ItemFilters.FirstOrDefault(f => f.Type.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentItemFilter)) ?? this.ItemFilters[0];
			// The model filter is restored by Index, and the fallback is the third entry of
			// RevitObjectFilter.All. Assigning through the setter writes the value back to the
			// registry straight away.
			this.SelectedModelObjectFilter = this.ModelFilters.FirstOrDefault(f => f.Index.ToString() == Registry.ReadString(Registry.Key.ModelEquipmentRevitFilter)) ?? this.ModelFilters[2];

			this.SelectedItems = new ObservableCollection<ModelEquipmentViewModel>();
			// A change in the multi-selection can add or remove the bulk menu entries, so the menu
			// binding is refreshed.
			this.SelectedItems.CollectionChanged += (sender, args) => this.OnPropertyChanged("ContextMenuItems");

			this.RefreshCommand = new RevitDelegateCommand(p =>
				{
					// Pending tasks are cancelled before the list is cleared; otherwise per-room
					// tasks from an earlier run would append stale rows to the emptied list.
					GaltenixRevitPlugin.CancelAllTasks(this);
					this.Equipment.Clear();
					// Run executes later as a queued task with the active document and selection
					// at that time, not those captured at construction.
					Action<UIApplication> action = o => this.Run(new RevitIdelingCommandData(o.ActiveUIDocument.Document), o.ActiveUIDocument.Selection);
					GaltenixRevitPlugin.EnqueueOneTimeTask(action, this, Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATING"));
				});

			// The handler is kept in a variable so the same delegate instance can be unsubscribed
			// when the window closes. That release lets the plugin stop holding this view model.
			System.EventHandler loginHandler = (sender, args) => this.Close();
			plugin.CloseProject += loginHandler;
			this.WindowCloseCommand = new RevitDelegateCommand(o =>
			{
				GaltenixRevitPlugin.CancelAllTasks(this);
				plugin.CloseProject -= loginHandler;
			});

			this.UpdateGaltenixSelectedItemsCommand = new RevitDelegateCommand(o => UpdateAllGaltenix(this.SelectedItems));
			// The Revit update pairs rows, places missing equipment and fills parameters on newly
			// placed equipment. SolveAmbiguity is added only when the flag is set, because a zero
			// value leaves the combined modes unchanged.
			this.UpdateRevitSelectedItemsCommand = new RevitDelegateCommand(
				obj => this.SyncEquipment(
					this.SelectedItems,
					SyncOccurrencesModes.Pairing |
					SyncOccurrencesModes.PlaceMissingEquipment |
					SyncOccurrencesModes.UpdateNewEquipmentParameters |
					(this.SolveAmbiguityOnDataSync ? SyncOccurrencesModes.SolveAmbiguity : 0),
					Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATE_GALTENIX_EQUIPMENT")));
		}

		public DelegateCommand UpdateRevitSelectedItemsCommand { get; set; }
		public DelegateCommand UpdateGaltenixSelectedItemsCommand { get; set; }
		public ObservableCollection<ModelEquipmentViewModel> SelectedItems { get; set; }
		public GridListViewColumnDefinitionsManager Columns { get; set; }
		public IGridListViewColumnDefinition CurrentSortColumn { get; set; }
		public string WindowTitle
		{
			get { return Torvoza.Galtenix.Language.Language.GetLang("LANG_PLANNED_VS_DESIGNED_EQUIPMENT"); }
		}

		private RevitObjectFilter selectedModelObjectFilter;
		public RevitObjectFilter SelectedModelObjectFilter
		{
			get
			{
				return this.selectedModelObjectFilter;
			}
			set
			{
				var oldValue = this.selectedModelObjectFilter;
				this.selectedModelObjectFilter = value;
				// Every assignment, including the restore in the constructor, persists the index;
				// value must be non-null because Index is read without a check.
				Registry.WriteString(Registry.Key.ModelEquipmentRevitFilter, value.Index.ToString());

				// Force the view model to reload
				if (oldValue != null)
				{
					this.RefreshCommand.Execute(null);
				}

				this.OnPropertyChanged("SelectedModelObjectFilter");
			}
		}

		public ObservableCollection<RevitObjectFilter> ModelFilters
		{
			get;
			private set;
		}

		/// <summary>
		/// Each missing configuration shows a dialog and ends the load before anything is fetched.
		/// Only a missing article key definition is repaired, by creating type shared parameters in
		/// the document.
		/// </summary>
		private void Run(IRevitCommandData data, Selection selection)
		{
			if (this.UniqueRoomAttributeConfiguration == null)
			{
				TaskDialog.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION_INSTRUCTION"));
				return;
			}

			if (this.ArticleAttributeConfiguration == null)
			{
				TaskDialog.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_ITEM_CONFIGURATION_TITLE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_ITEM_CONFIGURATION_INSTRUCTION"));
				return;
			}

			if (this.UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
			{
				TaskDialog.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_ROOM_CONFIGURATION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_KEY_ATTRIBUTE_TO_FIND_ROOMS_DOES_NOT_EXIST"));
				return;
			}

			if (this.InstanceAttributeConfiguration == null)
			{
				TaskDialog.Show(Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_TITLE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_INVALID_INSTANCES_CONFIGURATION_INSTRUCTION"));
				return;
			}

			if (this.ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
			{
				this.ArticleAttributeConfiguration.CreateTypeSharedParameters(null, data.Document);
			}

			// Room attributes to load are the chosen room columns, the builder defaults, the
			// galteNix key attribute and "id"; the Unique adds keep each attribute to one entry.
			var roomAttributesToLoad = this.roomListbuilder.GetCurrentDbAttributes();
			roomAttributesToLoad.AddRangeUnique(Project.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions());
			roomAttributesToLoad.AddUnique(this.UniqueRoomAttributeConfiguration.GaltenixAttributeKeyDefinition);
			roomAttributesToLoad.AddUnique(this.UniqueRoomAttributeConfiguration.GaltenixAttributeManager.GetAttributeDefinition("id"));

			this.ProgressText = Torvoza.Galtenix.Language.Language.GetLang("LANG_GETTING_ROOM_FROM_GALTENIX");
			var galtenixRooms = Project.CurrentInstance.RoomBuilder.GetItems(roomAttributesToLoad);

			this.ProgressText = Torvoza.Galtenix.Language.Language.GetLang("LANG_GETTING_ROOM_SPACES_FROM_REVIT");
			var modelRooms = this.GetModelItems((RevitObjectFilter.RevitObjectFilterType)this.SelectedModelObjectFilter.Index, data, selection);

			// Only rooms present on both sides are kept; galteNix rooms or model elements that
			// fail to match produce no rows.
			var spatialMatchManager = new RevitSpatialElementSyncManager<Room>(this.UniqueRoomAttributeConfiguration, false);
			var matchResult = spatialMatchManager.SyncMatch(galtenixRooms, modelRooms, data, false);
			var rooms = matchResult.Linked;

			// Example: with both hide flags set, options is ExcludeNotForModel | ExcludeSub; with
			// neither set it is 0, and no occurrences are excluded.
			var options = (this.HideNotToBeModeled ? LoadOccurrencesFilter.ExcludeNotForModel : 0) | (this.HideSubFFE ? LoadOccurrencesFilter.ExcludeSub : 0);
			var occurrenceBuilder = Project.CurrentInstance.RoomArticleOccurrenceBuilder;
			var roomOcrnAttbs = occurrenceBuilder.GetAllAttributeDefinitions().ToList();
			// Configuration attributes are mapped to the occurrence builder's own definitions by
			// StringId. Those the builder does not know become null and are dropped before the
			// builder defaults are added.
			var occurrenceAttributesToLoad = this.GetConfigurationToUse(data).AllGaltenixDbAttributes.Select(attb => roomOcrnAttbs.FirstOrDefault(roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId)).IgnoreNulls().Union(occurrenceBuilder.GetDefaultAttributeDefinitions()).ToList();
			// Each linked room gets its own queued task, so rows appear room by room and a refresh
			// can cancel the rooms not yet processed.
			rooms.Each((room, idx) =>
			{
				var action = new Action<UIApplication>(o =>
				{
					this.ProgressText = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_GETTING_EQUIPMENT_ROOM"), idx, rooms.Count);
					var abstractRoom = room.GaltenixItem;
					var occurrences = occurrenceBuilder.GetRoomArticleOccurrences(abstractRoom, options, occurrenceAttributesToLoad);
					// The document is read from the application passed to the task, not from the
					// data captured when Run started.
					var document = o.ActiveUIDocument.Document;
					var revitData = new RevitIdelingCommandData(document);
					var revitEquipment = this.GetRevitEquipment(room.ExternalElement.RevitElement, revitData);

					// When no equipment we have no reason to fetch articles
					if (revitEquipment == null)
					{
						return;
					}

					// A room with neither modelled equipment nor planned occurrences has nothing
					// to compare, so the article lookup and merge are skipped.
					if (!revitEquipment.Any() && !occurrences.Any())
					{
						return;
					}

					var articles = this.GetGaltenixArticles(revitEquipment, occurrences);
					this.MergeEquipmentList(data, revitEquipment, occurrences, articles, abstractRoom, room.ExternalElement.RevitElement);

					// Equipment has just grown, so the bulk commands re-check whether they can
					// run.
					this.UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
					this.UpdateAllModelCommand.RaiseCanExecuteChanged();
					this.SyncAllDataCommand.RaiseCanExecuteChanged();
				});
				GaltenixRevitPlugin.EnqueueOneTimeTask(action, this);
			});
		}

		/// <summary>
		/// The item is removed from the shared list only; nothing is changed in Revit or galteNix
		/// here.
		/// </summary>
		public override void RemoveItemFromEquipmentList(Frontend.WPF.ViewModel.ViewModelBase item)
		{
			this.Equipment.Remove(item);
		}

		private ModelEquipmentViewModel selected;
		public ModelEquipmentViewModel Selected
		{
			get
			{
				return this.selected;
			}

			set
			{
				this.selected = value;
				this.OnPropertyChanged("ContextMenuItems");
			}
		}

		public IEnumerable<ContextMenuItemViewModel> ContextMenuItems
		{
			get
			{
				// With several rows selected, each bulk entry is offered only if every selected
				// row supports that direction of update. With one row selected the row supplies
				// its own menu, and with none the menu is empty.
				if (this.SelectedItems.Count > 1)
				{
					if (this.SelectedItems.All(vm => vm.CanAddMissingEquipment || vm.CanDeleteFromRevit))
					{
						yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_UPDATE_REVIT"), this.UpdateRevitSelectedItemsCommand);
					}
					
					if (this.SelectedItems.All(vm => vm.CanDeleteFromGaltenix || vm.CanAddToGaltenix || vm.CanUpdateGaltenix))
					{
						yield return new ContextMenuItemViewModel(Language.Language.GetLang("LANG_UPDATE_GALTENIX"), this.UpdateGaltenixSelectedItemsCommand);
					}
				}
				else if (this.Selected != null)
				{
					// When exactly one row is in SelectedItems, this branch still uses Selected,
					// so the two selection properties must be kept in step by the view.
					foreach (var menuItem in this.Selected.ContextMenuItems)
					{
						yield return menuItem;
					}
				}
			}
		}

		/// <summary>
		/// Always true; the model update is never disabled through this property.
		/// </summary>
		public bool IsUpdateModelEnabled
		{
			get
			{
				return true;
			}
		}

		#region equipment conversion

		/// <summary>
		/// Rows call this through their Updated callback after they change, so the menu reflects
		/// their new state.
		/// </summary>
		public override void RefreshContextMenu()
		{
			this.OnPropertyChanged("ContextMenuItems");
		}

		protected void MergeEquipmentList(IRevitCommandData data, IEnumerable<RevitEquipmentListEntry> revitEquipment, IEnumerable<RoomArticleOccurrence> occurrences, IEnumerable<IAmPlannedArticleInAddOn> articles, AbstractRoom room, SpatialElement revitRoom)
		{
			// The Revit room's values are preserved once and shared by every row created for this
			// room.
			var modelRoomRead = RoomRead.Preserve(revitRoom);

			// The model proxy and type info provider are built for each merge, so the linked-model
			// setting in force at that moment applies.
			var model = ModelProxy.Create(data, this.LookForFamiliesInLinkedModels);
			var typeInfoProvider = new TypeInfoProvider(model, this.ArticleAttributeConfiguration);
			// The factory lambda creates a fresh row for every merged entry, each bound to the
			// same room and wired to refresh the context menu when it updates.
			var getMergedEquipmentImpl = new GetMergedEquipmentImpl(
				() => new ModelEquipmentViewModel(this, room, modelRoomRead, typeInfoProvider.GetKeyValue, typeInfoProvider.GetPreviewImage)
				{
					Updated = row => this.RefreshContextMenu()
				},
				this.ArticleAttributeConfiguration, 
				RegKeyArticleResponsibility, 
				typeInfoProvider);
			var mergedEquipment = getMergedEquipmentImpl.GetMergedEquipment(data, revitEquipment, occurrences, articles);

			// Only ModelEquipmentViewModel rows are kept, ordered by link status and article
			// label, and rows already in the list are not added again.
			this.Equipment.AddRangeUnique(mergedEquipment
				.OfType<ModelEquipmentViewModel>()
				.OrderBy(e => e.LinkSortStatus)
				.ThenBy(e => e.GaltenixArticleLable));
		}

		#endregion

		protected override PlannedArticleStorageProxy PlannedArticleStorage
		{
			get
			{
				// The storage loads the attributes behind the chosen article columns together with
				// all configured galteNix attributes, merged without duplicates.
				var attributes = this.articleListbuilder.GetCurrentDbAttributes().Union(this.ArticleAttributeConfiguration.AllGaltenixDbAttributes);
				// The saved article responsibility list from the registry is passed along as the
				// add-in properties.
				var addinProperties = Registry.ReadStringArray(RegKeyArticleResponsibility);
				return this.plannedArticleStorageProxyFactory.Create(
					this.ArticleAttributeConfiguration.GaltenixAttributeKeyDefinition,
					attributes,
					addinProperties);
			}
		}

		# region Implement ISharedListCommandsProvider, since this class does not extend ListViewModel
		/// <summary>
		/// These explicit implementations only forward the commands inherited from the base class,
		/// so callers reach the same command instances through the interface.
		/// </summary>
		Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand
		{
			get { return this.SelectEquipmentCommand; }
		}

		Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand
		{
			get { return this.OpenEquipmentListInGaltenixCommand; }
		}

		Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand
		{
			get { return this.DeleteFromGaltenixCommand; }
		}

		Frontend.Infrastructure.Commands.DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand
		{
			get { return this.AddToGaltenixCommand; }
		}
		#endregion
	}
}
