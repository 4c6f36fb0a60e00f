namespace Desktop.Common.CommonDialogs
{
	using Domain;
	using Infrastructure.ORM;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using Domain.DynGui;

	/// <summary>
	/// Provides common dialogs for room operations
	/// </summary>
	public interface ICommonRoomDialogs
	{
		/// <summary>
		/// Selects a single room and and the type of values to be used (core values or equipment list values)
		/// </summary>
		/// <param name="callback">Callback when a room is selected</param>
		/// <param name="responsibilities">Responsibilies which should be preset when the dialog is shown</param>
		void RoomSingleWithEquipmentListType(Action<Room, EquipmentListType> callback, IEnumerable<Responsibility> responsibilities, SelectRoomDialogOptions options);

		/// <summary>
		/// Selects multiple rooms and and the type of values to be used (core values or equipment list values)
		/// </summary>
		/// <param name="callback">Callback when rooms are selected</param>
		/// <param name="responsibilities">Responsibilies which should be preset when the dialog is shown</param>
		void RoomMultipleWithEquipmentListType(Action<IList<Room>, EquipmentListType> callback, IEnumerable<Responsibility> responsibilities, SelectRoomDialogOptions options);

		/// <summary>
		/// Selects a single room and and the type of values to be used (core values or equipment list values)
		/// </summary>
		/// <param name="options">The options to configure the behaviour of the Dialog</param>
		Room SelectSingleRoom(SelectRoomDialogOptions options);

		/// <summary>
		/// Opens the dialog to select a single room.
		/// </summary>
		/// <param name="owner">The owner of the window (used to center the dialog) - this can be null.</param>
		/// <param name="limitTo">The (optional) list of rooms to limit the selectable items to..</param>
		/// <param name="optionalRoomFilter">the (optional) furhter filter to apply to the rooms that be shown </param>
		Room SelectSingle(Window owner, IEnumerable<Room> limitTo = null, DbFilter optionalRoomFilter = null);
		/// <summary>
		/// Lets the user pick RDS fields, with the dialog owned by the given window.
		/// </summary>
		IEnumerable<IFieldKey> SelectRdsFields(Window owner, string title);
		/// <summary>
		/// Edits the passed view filter and returns the result.
		/// </summary>
		IViewFilter EditRoomGroupTypeRdsViewFilter(string title, IViewFilter viewFilter);

		/// <summary>
		/// Opens a dialog for selecting the columns to display in the room lister.
		/// </summary>
		/// <param name="defaultSelection">Columns which should be preselected</param>
		/// <returns>Selected report fields</returns>
		IEnumerable<IReportField> SelectRoomListColumns(IEnumerable<IReportField> defaultSelection);
	}
}
