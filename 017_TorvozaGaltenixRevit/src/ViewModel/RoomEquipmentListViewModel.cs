/*
 * Shows the equipment list for the Revit room or space currently selected, merging the Revit
 * elements found in that room with the galteNix occurrences of its linked room or room template.
 * At construction UpdateSelectedRoom is handed to the plugin through EnqueueTask. It tracks
 * whether a family document is active and calls Init when a different SpatialElement is selected.
 * Init resolves and checks the attribute configurations, finds the linked Room or StandardRoom,
 * loads occurrences and Revit equipment, and merges them into Equipment. Link mode, entered by
 * DisableListItems and left by EnableListItems or Esc, greys out the other rows and disables the
 * bulk commands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using Torvoza.Galtenix.Revit;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Lighting;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.MVVM;
using System.Windows;

namespace Torvoza.Galtenix.Revit.ViewModel
{
	public class RoomEquipmentListViewModel : EquipmentListViewModel<RoomEquipmentViewModel>, IListMethodsProvider, ISharedListCommandsProvider
	{
		/// <summary>
		/// Integer id of the Revit element last passed to Init, or null when nothing is selected or
		/// Refresh no longer finds the element; WindowTitle and RefreshCommand's can-execute read
		/// it.
		/// </summary>
		private int? currentRevitRoomId;
		/// <summary>
		/// Kept in a field so the same delegate instance is given to EnqueueTask here and to
		/// DequeueTask when the window closes.
		/// </summary>
		private readonly Action<UIApplication> updater;

		public RoomEquipmentListViewModel(IRevitCommandData data, AttributeConfiguration articleAttributeConfiguration)
			: base(data, articleAttributeConfiguration)
		{
			updater = UpdateSelectedRoom;
			// Held in a local so the close command can unsubscribe exactly this handler; closing
			// the Revit project closes the window.
			EventHandler loginHandler = (sender, args) => Close();
			GaltenixRevitPlugin.Plugin.CloseProject += loginHandler;
			// On close the updater is removed, tasks owned by this view model are cancelled and
			// the project handler is detached, so the plugin stops calling into a closed window.
			WindowCloseCommand = new DelegateCommand(o =>
			{
				GaltenixRevitPlugin.DequeueTask(updater);
				GaltenixRevitPlugin.CancelAllTasks(this);
				GaltenixRevitPlugin.Plugin.CloseProject -= loginHandler;
			});
			// The bulk commands are unavailable while linking rows or while a family document is
			// active.
			ToggleOptionsCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
			UpdateAllGaltenixCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
			UpdateAllModelCommand.AddCondition(o =>  !IsInLinkMode && !isInFamilyDocumentMode);
			SyncAllDataCommand.AddCondition(o => !IsInLinkMode && !isInFamilyDocumentMode);
			
			GaltenixRevitPlugin.EnqueueTask(updater, this);

			// Runs once on the plugin's task queue with "Loading..." shown, resolving the stored
			// id against the now active document; if that id is no longer a SpatialElement the
			// list and id are cleared so the title returns to the selection prompt.
			RefreshCommand = new DelegateCommand(obj => GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
			{
				SpatialElement room = null;
				var data = new RevitIdelingCommandData(o.ActiveUIDocument.Document);

				if (currentRevitRoomId.HasValue)
					room = data.Document.GetElement(new ElementId(currentRevitRoomId.Value)) as SpatialElement;

				if (room != null)
				{
					Init(data, room);
					return;
				}

				Equipment.Clear();
				currentRevitRoomId = null; 

				OnPropertyChanged("WindowTitle");
			}, this, "Loading..."), o => currentRevitRoomId.HasValue && !IsInLinkMode);

			// Raised once after the conditions above are attached so bound buttons pick up their
			// initial state.
			UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
			UpdateAllModelCommand.RaiseCanExecuteChanged();
			SyncAllDataCommand.RaiseCanExecuteChanged();
		}

		protected bool IsInLinkMode
		{
			get { return isInLinkMode; }
			// Every gated command reads this flag in its condition, so each one must be
			// re-evaluated when it changes.
			set
			{
				isInLinkMode = value;
				ToggleOptionsCommand.RaiseCanExecuteChanged();
				UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
				UpdateAllModelCommand.RaiseCanExecuteChanged();
				SyncAllDataCommand.RaiseCanExecuteChanged();
				RefreshCommand.RaiseCanExecuteChanged();
			}
		}

		public ViewModelBase Selected
		{
			get { return selectedListItem; }
			// Selecting a row that implements IEquipmentListItem runs its OnItemSelectedCommand;
			// null or other types only raise the property change.
			set
			{
				selectedListItem = value;
				OnPropertyChanged("Selected");
				var item = selectedListItem as IEquipmentListItem;
				if (item != null)
					item.OnItemSelectedCommand.Execute(null);
			}
		}

		public Room CurrentUniqueRoom { get; private set; }
		public StandardRoom CurrentStandardRoom { get; private set; }

		public int? CurrentRevitRoomId { get { return currentRevitRoomId; } }

		/// <summary>
		/// Looks up the unique Room linked to the element first and only tries a StandardRoom when
		/// none is found, so at most one of the two is set; returns true if either was found.
		/// </summary>
		private bool SetCurrentRoom(IRevitCommandData data, SpatialElement room)
		{
			CurrentUniqueRoom = null;
			CurrentStandardRoom = null;

			var roomElement = new RevitSpatialElement(room, data);

			CurrentUniqueRoom = new RevitSpatialElementSyncManager<Room>(UniqueRoomAttributeConfiguration, false).GetLinkedItem<Room>(roomElement, CSProject.CurrentInstance.RoomBuilder);

			if (CurrentUniqueRoom == null)
				CurrentStandardRoom = new RevitSpatialElementSyncManager<StandardRoom>(StandardRoomAttributeConfiguration, false).GetLinkedItem<StandardRoom>(roomElement, CSProject.CurrentInstance.StandardRoomBuilder);

			OnPropertyChanged("WindowTitle");

			return CurrentUniqueRoom != null || CurrentStandardRoom != null;
		}

		/// <summary>
		/// Clears the list and records the new id before any check, so even when a later check
		/// aborts the title reflects the new selection rather than the previous room.
		/// </summary>
		public void Init(IRevitCommandData data,SpatialElement room)
		{
			if (data == null) throw new ArgumentNullException("data");
			if (room == null) throw new ArgumentNullException("room");

			currentRevitRoomId = null;
			Equipment.Clear();

			currentRevitRoomId = room.Id.IntegerValue;
			CurrentUniqueRoom = null;
			CurrentStandardRoom = null;
			OnPropertyChanged("WindowTitle");

			if (!SetRoomConfigurations(data, room)) return;

			// With either room configuration missing the list stays empty and no message is shown.
			if (UniqueRoomAttributeConfiguration == null || StandardRoomAttributeConfiguration == null) return;

			if (UniqueRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
			{
				TaskDialog.Show("Invalid room configuration", "Key attribute to find rooms that is linked to galteNix does not exist. Please synchronize the rooms using the '{0}' configuration or change the current configuration".FormatWith(UniqueRoomAttributeConfiguration.Name));
				return;
			}

			if (StandardRoomAttributeConfiguration.ExternalAttributeKeyDefinition == null)
			{
				TaskDialog.Show("Invalid room template configuration", "Key attribute to find templates that is linked to galteNix does not exist. Please synchronize using the '{0}' configuration or change the current configuration".FormatWith(StandardRoomAttributeConfiguration.Name));
				return;
			}

			if (ArticleAttributeConfiguration == null)
			{
				MessageBox.Show("Invalid article configuration is selected. Please make sure that a valid configuration exists and is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			var instanceattributeconfiguration = InstanceAttributeConfiguration;

			if (instanceattributeconfiguration == null)
			{
				MessageBox.Show("Invalid instances configuration is selected. Please make sure that a valid configuration exists and is selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			// When the article configuration has no key attribute, a type shared parameter is
			// created in the room's document before loading continues.
			if (ArticleAttributeConfiguration.ExternalAttributeKeyDefinition == null)
			{
				RevitUtils.CreateTypeSharedParameter(ArticleAttributeConfiguration, null, new RevitExternalArticleAttributeManager(data), room.Document);
			}

			// The id stays set, so WindowTitle reports the element as not linked to galteNix.
			if (!SetCurrentRoom(data, room))
			{
				ProgressText = string.Empty;
				return;
			}

			// The cast gives both operands of ?? the common AbstractRoom type; State is Exists
			// because the Revit element was just read from the document.
			var roomLink = new LinkedItemBase<RevitSpatialElement, AbstractRoom> { GaltenixItem = CurrentUniqueRoom ?? (AbstractRoom)CurrentStandardRoom, ExternalElement = new RevitSpatialElement(room, data), State = LinkedItemStates.Exists };

			ProgressText = "Loading...";

			// Flags are OR-ed, so with both options on the filter carries HideNotToBeModeled and
			// HideSubFFE together, and with both off it is None.
			var filter = (HideNotToBeModeled ? LoadOccurrencesFilter.HideNotToBeModeled : LoadOccurrencesFilter.None) |
						 (HideSubFFE ? LoadOccurrencesFilter.HideSubFFE : LoadOccurrencesFilter.None);

			IEnumerable<RoomArticleOccurrence> occurrences;

			if (CurrentUniqueRoom != null)
			{
				var roomOcrnAttbs = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder.GetAllAttributeDefinitions().ToList();
				// Each instance-configuration attribute is mapped to the occurrence attribute
				// definition with the same StringId, unmatched ones are dropped, and the builder's
				// default definitions are unioned in so they are always requested.
				var attbs = instanceattributeconfiguration.AllGaltenixAttributes.Select(attb => roomOcrnAttbs.FirstOrDefault(roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId)).IgnoreNulls().Union(CSProject.CurrentInstance.RoomArticleOccurrenceBuilder.GetDefaultAttributeDefinitions()).ToList();
				occurrences = CSProject.CurrentInstance.RoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(CurrentUniqueRoom, filter, attbs, null);
			}
			else
			{
				var stdRoomOcrnAttbs = CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder.GetAllAttributeDefinitions().ToList();
				var attbs = instanceattributeconfiguration.AllGaltenixAttributes.Select(attb => stdRoomOcrnAttbs.FirstOrDefault(stdRoomOcrnAttb => attb.StringId == stdRoomOcrnAttb.StringId)).IgnoreNulls().Union(CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder.GetDefaultAttributeDefinitions()).ToList();
				occurrences = CSProject.CurrentInstance.StandardRoomArticleOccurrenceBuilder.GetRoomArticleOccurrences(CurrentStandardRoom, filter, attbs, null);
			}

			// A null result means the room is not enclosed, which differs from an empty collection
			// meaning no equipment was found.
			var equipment = GetRevitEquipment(room, data);

			if (equipment == null)
			{
				TaskDialog.Show("Unenclosed room", "Room/Space has to be enclosed to use this command");
				ProgressText = string.Empty;
				return;
			}

			// Nothing in Revit and nothing in galteNix leaves the list empty without a message.
			if (!equipment.Any() && !occurrences.Any())
			{
				ProgressText = string.Empty;
				return;
			}

			// Only the key and the listed article attributes are fetched for the merge and the
			// family lookups.
			var articleattributeconfiguration = ArticleAttributeConfiguration.GetDbAttributesWithKey("article_id", "name", "article_func_no", "to_be_drawn", "revitfamilyfile", "responsibility", "parent_children_ids", "article_permission");

			var articles = GetGaltenixArticles(equipment, occurrences, articleattributeconfiguration);

			MergeEquipmentList(data, equipment, occurrences, articles, roomLink.GaltenixItem, roomLink.ExternalElement.RevitElement);
			// Runs after the merge because it works on the rows MergeEquipmentList just put into
			// Equipment.
			GetMissingFamilySymbols(this.Equipment.Cast<RoomEquipmentViewModel>(), articles, data);

			UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
			UpdateAllModelCommand.RaiseCanExecuteChanged();
			SyncAllDataCommand.RaiseCanExecuteChanged();
			ProgressText = string.Empty;
			RefreshCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Entering a family document clears the list once; leaving one only resets the flag, and
		/// the next room selection reloads.
		/// </summary>
		public void UpdateSelectedRoom(UIApplication app)
		{
			if (app.ActiveUIDocument == null) return;

			if (!isInFamilyDocumentMode && app.ActiveUIDocument.Document.IsFamilyDocument)
			{
				Equipment.Clear();
				currentRevitRoomId = null;

				OnPropertyChanged("WindowTitle");
				isInFamilyDocumentMode = true;
				SyncAllDataCommand.RaiseCanExecuteChanged();
				UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
				UpdateAllModelCommand.RaiseCanExecuteChanged();
				ToggleOptionsCommand.RaiseCanExecuteChanged();
			}
			else if (isInFamilyDocumentMode && !app.ActiveUIDocument.Document.IsFamilyDocument)
			{
				isInFamilyDocumentMode = false;
				SyncAllDataCommand.RaiseCanExecuteChanged();
				UpdateAllGaltenixCommand.RaiseCanExecuteChanged();
				UpdateAllModelCommand.RaiseCanExecuteChanged();
				ToggleOptionsCommand.RaiseCanExecuteChanged();
			}

			// Only the first selected SpatialElement is used; other selected elements are ignored.
			var selectedSpatialElement = app.ActiveUIDocument.Selection.Elements.OfType<SpatialElement>().FirstOrDefault();

			// Reloads only when the selection changes: with 501 current, reselecting 501 does
			// nothing, while selecting 502 calls Init.
			if (selectedSpatialElement != null && (selectedSpatialElement.Id.IntegerValue != currentRevitRoomId || !currentRevitRoomId.HasValue))
				Init(new RevitIdelingCommandData(app.ActiveUIDocument.Document), selectedSpatialElement);
		}

		public string WindowTitle
		{
			get
			{
				string title;

				// Covers four cases: no selection, not linked, a unique room, or a room template.
				if (CurrentRevitRoomId == null) title = "Please select a room or a space";
				else if (CurrentUniqueRoom == null && CurrentStandardRoom == null) title = "Selected room or space is not linked to galteNix";
				else if (CurrentUniqueRoom != null)
				{
					// The geographical number is shown only when non-empty, e.g. number 1.01,
					// geographical G12 and name Office give "Room Equipment list: 1.01 / G12 -
					// Office".
					if (CurrentUniqueRoom.GeographicalRoomNo.Length > 0)
						title = "Room Equipment list: {0} / {1} - {2}".FormatWith(CurrentUniqueRoom.Number, CurrentUniqueRoom.GeographicalRoomNo, CurrentUniqueRoom.Name);
					else
						title = "Room Equipment list: {0} - {1}".FormatWith(CurrentUniqueRoom.Number, CurrentUniqueRoom.Name);
				}
				else
					title = "Room Template Equipment list: {0} - {1}".FormatWith(CurrentStandardRoom.Number, CurrentStandardRoom.Name);

				return title;
			}
		}

		private bool SetRoomConfigurations(IRevitCommandData data, SpatialElement room)
		{
			// Spaces and rooms use separate configuration pairs from the plugin; both properties
			// raise change notifications.
			if (room is Space)
			{
				UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceAttributeConfiguration(data);
				StandardRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentSpaceStandardRoomAttributeConfiguration(data);
			}
			else
			{
				UniqueRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
				StandardRoomAttributeConfiguration = GaltenixRevitPlugin.Plugin.GetCurrentStandardRoomAttributeConfiguration(data);
			}

			OnPropertyChanged("UniqueRoomAttributeConfiguration");
			OnPropertyChanged("StandardRoomAttributeConfiguration");

			return true;
		}

		private DelegateCommand onEscButtonPressed;
		private bool isInLinkMode;
		private bool isInFamilyDocumentMode;
		private ViewModelBase selectedListItem;

		public DelegateCommand OnEscButtonPressed
		{
			get
			{
				// Created lazily on first access; outside link mode Esc does nothing, inside it
				// re-enables every row and finishes the link operation on each room row.
				return onEscButtonPressed ?? (onEscButtonPressed = new DelegateCommand(o =>
				{
					if (IsInLinkMode)
					{
						EnableListItems();
						Equipment.OfType<RoomEquipmentViewModel>().ForEach(g => g.FinishLinkOperation());
					}
				}));
			}
		}

		public override Func<IRevitCommandData, AbstractRoom, SpatialElement, RoomEquipmentViewModel> EquipmentVMFactory
		{
			get
			{
				// Each row's link callbacks are wired back to this list, and a row is removed when
				// it reports no more inner items.
				return (data, room, modelRoom) => new RoomEquipmentViewModel(this, room, modelRoom)
				{
					OnLinkOperationInitialized = DisableListItems,
					OnLinkOperationCompleted = EnableListItems,
					OnNoMoreInnerItems = row => RemoveItemFromEquipmentList(row),
				};
			}
		}

		public void AddItemToList(ViewModelBase insertAfter, OccurrenceRowViewModel item, int relativePosition = 0)
		{
			// Inserts after insertAfter, or at the end when it is not in the list, shifted by
			// relativePosition: insertAfter at index 3 gives index 4 + relativePosition; absent
			// from a list of 10 gives 10 + relativePosition.
			var index = (Equipment.Contains(insertAfter) ? Equipment.IndexOf(insertAfter) + 1 : Equipment.Count);
			Equipment.Insert(index + relativePosition, item);
		}

		public void HideInnerItem(OccurrenceRowViewModel item)
		{
			// Removing an item that is not present is a no-op.
			if (Equipment.Contains(item)) Equipment.Remove(item);
		}

		/// <summary>
		/// Clears the selection, materializes the sequence once since it is enumerated twice,
		/// enables linking on the given rows and disables every other row before entering link
		/// mode.
		/// </summary>
		protected void DisableListItems(IEnumerable<OccurrenceRowMatchedViewModel> toBeDisabledItems)
		{
			Selected = null;
			var itemsToBeDisabled = toBeDisabledItems as IList<OccurrenceRowMatchedViewModel> ?? toBeDisabledItems.ToList();

			itemsToBeDisabled.ForEach(i => i.EnableLinking());
			Equipment.OfType<IEquipmentListItem>().Except(itemsToBeDisabled).ForEach(i => i.IsEnabled = false);
			IsInLinkMode = true;
		}

		protected void EnableListItems()
		{
			Equipment.OfType<IEquipmentListItem>().ForEach(i => i.IsEnabled = true);
			IsInLinkMode = false;
		}

		public override void RemoveItemFromEquipmentList(ViewModelBase item)
		{
			// The cast throws for items that are not RoomEquipmentViewModel; inner rows of an
			// expanded row are removed first so they are not left in the list without their
			// parent.
			var row = (RoomEquipmentViewModel)item;
			if (row.IsExpanded)
			{
				row.InnerItems.ForEach(HideInnerItem);
			}

			Equipment.Remove(item);
		}

		/// <summary>
		/// Explicit implementations expose the base class commands through the shared list
		/// interface.
		/// </summary>
		DelegateCommand ISharedListCommandsProvider.SelectEquipmentCommand { get { return SelectEquipmentCommand; } }
		DelegateCommand ISharedListCommandsProvider.OpenEquipmentListInGaltenixCommand { get { return OpenEquipmentListInGaltenixCommand; } }
		DelegateCommand ISharedListCommandsProvider.DeleteFromGaltenixCommand { get { return DeleteFromGaltenixCommand; } }
		DelegateCommand ISharedListCommandsProvider.AddToGaltenixCommand { get { return AddToGaltenixCommand; } }
	}
}
