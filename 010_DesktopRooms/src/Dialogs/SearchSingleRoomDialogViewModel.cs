/*
 * Drives a dialog for choosing one room from a room tree and passing it, with an equipment list
 * type, to a callback supplied by the caller. The type comes from an embedded picker or from the
 * options, and each type change rebuilds the tree and search and clears the selection. A room is
 * confirmed either with the OK button or through the search's confirmation event, which finishes
 * at once if OK would be allowed. The title shows the selected room.
 */
using System;
using System.Collections.Generic;
using Desktop.Common;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Search;
using Desktop.Rooms.RoomSearchDialog;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Language = Languages.Language;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Dialogs
{
	public class SearchSingleRoomDialogViewModel : ViewModelBase<SearchRoomDialogView>
	{
		private readonly Action<Room, EquipmentListType> callback;
		private readonly ISqlExecuter executer;
		private readonly IProject project;
		private readonly IUserPreferenceService preferenceService;
		private readonly DbItemBuilder<Room> roomBuilder;
		private readonly DbItemBuilder<RoomLevel> roomLevelBuilder;
		private readonly SelectRoomDialogOptions options;
		private readonly IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory;
		private readonly IItemPropertyMapperFactory propertyMapperFactory;
		private readonly IListExporter listExporter;
		private Room selectedRoom;

		public SearchSingleRoomDialogViewModel(
			SearchRoomDialogView view,
			Action<Room, EquipmentListType> callback,
			ISqlExecuter executer,
			IProject project,
			IEnumerable<Responsibility> responsibilities,
			IUserPreferenceService preferenceService,
			IItemCache cache,
			DbItemBuilder<Room> roomBuilder,
			DbItemBuilder<RoomLevel> roomLevelBuilder,
			SelectRoomDialogOptions options,
			IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory,
			IItemPropertyMapperFactory propertyMapperFactory,
			IEquipmentListService equipmentListService,
			IListExporter listExporter)
			: base(view)
		{
			this.callback = callback;
			this.executer = executer;
			this.project = project;
			this.preferenceService = preferenceService;
			this.roomBuilder = roomBuilder;
			this.roomLevelBuilder = roomLevelBuilder;
			this.options = options;
			this.columnBuilderFactory = columnBuilderFactory;
			this.propertyMapperFactory = propertyMapperFactory;
			this.listExporter = listExporter;
			// Unlike the multiple-room dialog, the flag is exposed as a property, and CanOk, OnOk
			// and OnAddToList read it.
			ShowEquipmentListPicker = options.ShowEquipmentListPicker;

			View.OK += OnOk;
			View.Cancel += () => View.Close();

			if (ShowEquipmentListPicker)
			{
				EquipmentLists = new EquipmentListTypeSelectorViewModel(
					new EquipmentListTypeSelectorView(),
					responsibilities,
					cache,
					preferenceService,
					equipmentListService);
				EquipmentLists.TypeChanged += OnTreeOptionsChanged;
				// The self-assignment is the only path in this branch that can trigger
				// OnTreeOptionsChanged and so create Search.
				EquipmentLists.SelectedEquipmentListType = EquipmentLists.SelectedEquipmentListType;
			}
			else
			{
				OnTreeOptionsChanged(options.EquipmentListTypeToUse.Value);
			}
		}

		public string Title
		{
			get
			{
				// For example, with no custom title and a room selected, the title is the
				// LANG_CHOOSE_ROOM text followed by ": " and the room's FunctionNumberAndName.
				var title = options.Title ?? Language.GetLang("LANG_CHOOSE_ROOM");

				if (selectedRoom != null)
				{
					title += ": " + selectedRoom.FunctionNumberAndName;
				}

				return title;
			}
		}

		public bool ShowEquipmentListPicker { get; }

		public EquipmentListTypeSelectorViewModel EquipmentLists { get; }

		public SingleSearchViewModel<RoomLevel, Room> Search { get; private set; }

		public bool CanOk => ShowEquipmentListPicker
								  ? EquipmentLists.SelectedEquipmentListType != null && selectedRoom != null
								  : selectedRoom != null;

		private void OnOk()
		{
			// The type comes from the picker when it is shown, and otherwise from the options.
			callback(selectedRoom, ShowEquipmentListPicker ? EquipmentLists.SelectedEquipmentListType : options.EquipmentListTypeToUse.Value);
			View.Close();
		}

		private void OnTreeOptionsChanged(EquipmentListType type)
		{
			var options =
				new RoomTreeOptions(type, executer, project, roomBuilder, roomLevelBuilder, this.options.RoomToIgnore)
					.UpdateTreeOptions();

			Search = new SingleSearchViewModel<RoomLevel, Room>(
				new SingleSearchView(),
				options,
				columnBuilderFactory,
				propertyMapperFactory,
				preferenceService,
				listExporter);

			// A selection change only updates state, while a confirmation also tries to finish the
			// dialog.
			Search.TEntitySelectionChanged += OnRoomSelectionChanged;
			Search.TEntitySelectionConfirmed += OnAddToList;
			// The new search starts with no selection, so OK is disabled and the title falls back
			// to the plain text.
			selectedRoom = null;

			Notify(() => Search);
			Notify(() => CanOk);
			Notify(() => Title);
		}

		private void OnAddToList(Room room)
		{
			OnRoomSelectionChanged(room);

			// The callback runs only when CanOk holds. For example, with the picker shown but no
			// type chosen, the room is just selected and the dialog stays open.
			if (CanOk)
			{
				callback(selectedRoom, ShowEquipmentListPicker ? EquipmentLists.SelectedEquipmentListType : options.EquipmentListTypeToUse.Value);
				View.Close();
			}
		}

		private void OnRoomSelectionChanged(Room room)
		{
			// Each change refreshes CanOk and the title, which includes the room's name.
			selectedRoom = room;

			Notify(() => CanOk);
			Notify(() => Title);
		}
	}
}
