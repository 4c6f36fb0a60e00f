/*
 * Drives a dialog for picking several rooms from a room tree and passing them, with an equipment
 * list type, to a callback supplied by the caller. The type comes either from an embedded picker
 * or from the options. Each time the type is set, a new tree and search view model are built and
 * the selection is cleared. Selection changes from the search gate CanOk, and OK calls the
 * callback and then closes the view.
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
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Language = Languages.Language;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.Dialogs
{
	public class SearchMultipleRoomDialogViewModel : ViewModelBase<SearchRoomDialogView>
	{
		private readonly Action<IList<Room>, EquipmentListType> callback;
		private readonly ISqlExecuter executer;
		private readonly IProject project;
		private readonly IUserPreferenceService userPreferenceService;
		private readonly DbItemBuilder<Room> roomBuilder;
		private readonly DbItemBuilder<RoomLevel> roomLevelBuilder;
		private readonly SelectRoomDialogOptions options;
		private readonly IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory;
		private readonly IItemPropertyMapperFactory propertyMapperFactory;
		private readonly IInjectionFactory<IListExporter> listExporterFactory;
		private IList<Room> selectedRooms;

		public SearchMultipleRoomDialogViewModel(
			SearchRoomDialogView view,
			Action<IList<Room>, EquipmentListType> callback,
			ISqlExecuter executer,
			IProject project,
			IEnumerable<Responsibility> responsibilities,
			IUserPreferenceService userPreferenceService,
			DbItemBuilder<Room> roomBuilder,
			DbItemBuilder<RoomLevel> roomLevelBuilder,
			IItemCache cache,
			SelectRoomDialogOptions options,
			IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory,
			IItemPropertyMapperFactory propertyMapperFactory,
			IEquipmentListService equipmentListService,
			IInjectionFactory<IListExporter> listExporterFactory)
			: base(view)
		{
			this.callback = callback;
			this.executer = executer;
			this.project = project;
			this.userPreferenceService = userPreferenceService;
			this.roomBuilder = roomBuilder;
			this.roomLevelBuilder = roomLevelBuilder;
			this.options = options;
			this.columnBuilderFactory = columnBuilderFactory;
			this.propertyMapperFactory = propertyMapperFactory;
			this.listExporterFactory = listExporterFactory;

			// Cancel only closes the view, so this view model never calls the callback on cancel.
			View.OK += OnOk;
			View.Cancel += () => View.Close();

			if (this.options.ShowEquipmentListPicker)
			{
				EquipmentLists = new EquipmentListTypeSelectorViewModel(
					new EquipmentListTypeSelectorView(),
					responsibilities,
					cache,
					this.userPreferenceService,
					equipmentListService);
				EquipmentLists.TypeChanged += OnTreeOptionsChanged;
				// The self-assignment goes through the property setter. In this branch nothing
				// else here calls OnTreeOptionsChanged, so Search is only created if TypeChanged
				// fires.
				EquipmentLists.SelectedEquipmentListType = EquipmentLists.SelectedEquipmentListType;
			}
			else
			{
				// Without the picker, EquipmentListTypeToUse must be set, because its Value is
				// read here and in OnOk.
				OnTreeOptionsChanged(options.EquipmentListTypeToUse.Value);
			}
		}

		public EquipmentListTypeSelectorViewModel EquipmentLists { get; }

		public MultipleSearchViewModel<RoomLevel, Room> Search { get; private set; }

		/// <summary>
		/// With the picker shown, OK also needs a chosen type. In both cases at least one room must
		/// be selected, and after a rebuild selectedRooms is null until the search reports rooms.
		/// </summary>
		public bool CanOk => options.ShowEquipmentListPicker
								  ? EquipmentLists.SelectedEquipmentListType != null && !selectedRooms.IsNullOrEmpty()
								  : !selectedRooms.IsNullOrEmpty();

		public string Title => options.Title ?? Language.GetLang("LANG_SELECT_ROOMS");

		private void OnOk()
		{
			if (options.ShowEquipmentListPicker)
			{
				callback(selectedRooms, EquipmentLists.SelectedEquipmentListType);
			}
			else
			{
				callback(selectedRooms, options.EquipmentListTypeToUse.Value);
			}

			View.Close();
		}

		private void OnTreeOptionsChanged(EquipmentListType type)
		{
			// This local options shadows the field. Maybe<Room>.Nothing fills the slot where the
			// single-room dialog passes its RoomToIgnore.
			var options = new RoomTreeOptions(type,
											  executer,
											  project,
											  roomBuilder,
											  roomLevelBuilder,
											  Maybe<Room>.Nothing)
				.UpdateTreeOptions();

			Search = new MultipleSearchViewModel<RoomLevel, Room>(new MultipleSearchView(),
																options,
																new List<Room>(),
																userPreferenceService,
																columnBuilderFactory,
																propertyMapperFactory,
																listExporterFactory);

			Search.EntitiesSelected += OnRoomsSelectionChanged;
			// The old search's selection no longer applies to the new tree, so it is dropped here.
			selectedRooms = null;

			// These notifications make the view bind to the new search and re-evaluate OK, which
			// stays off until rooms are selected.
			Notify(() => Search);
			Notify(() => CanOk);
		}

		private void OnRoomsSelectionChanged(IList<Room> rooms)
		{
			// The list from the search is stored as it is and handed to the callback on OK.
			selectedRooms = rooms;

			Notify(() => CanOk);
		}
	}
}
