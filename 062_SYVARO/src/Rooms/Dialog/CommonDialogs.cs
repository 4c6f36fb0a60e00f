using System.Collections.Generic;
using System.Windows;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;

namespace SYVARO.Rooms.Dialog
{
	/// <summary>
	/// Provides convenient ways to instantiate and show dialogs from different places in <see cref="GaltenixAppMIDAFEN" />.
	/// This is also a handy entry point if a method needs to be redirected or different dialogs have to be provided.
	/// </summary>
	public static class CommonDialogs
	{
		/// <summary>
		/// Opens the room search dialog.
		/// </summary>
		/// <param name="owner">The parent window.</param>
		/// <param name="callback">Called with the selection, if the user selects a room and hits OK.</param>
		/// <param name="fadeBackground">If true the parent window will be faded while this window is shown.</param>
		/// <param name="executer">An instance of execution handler to use while executing queries.</param>
		/// <param name="project">The current project configuration, providing access to the database and settings.</param>	
		/// <param name="responsibilities">This filters the available list types (dependent on the users responsibility).</param>
		public static void RoomSingleWithEquipmentListType(Window owner, System.Action<Room, EquipmentListType> callback, bool fadeBackground, ISqlExecuter executer, IProject project, IEnumerable<Responsibility> responsibilities)
		{
			// The callback is passed on to the dialog view model; the call blocks until the modal
			// dialog closes.
			var vm = new SearchSingleRoomDialogViewModel(new SearchRoomDialogView(owner), callback, executer, project, responsibilities);
            DialogHelper.ShowModal(vm.View, owner, fadeBackground);
		}

		/// <summary>
		/// Opens the room search dialog.
		/// </summary>
		/// <param name="owner">The parent window.</param>
		/// <param name="callback">Called with the selection, if the user selects a room and hits OK.</param>
		/// <param name="fadeBackground">If true the parent window will be faded while this window is shown.</param>
		/// <param name="executer">An instance of execution handler to use while executing queries.</param>
		/// <param name="project">The current project configuration, providing access to the database and settings.</param>
		/// <param name="responsibilities">This filters the available list types (dependent on the users responsibility).</param>
		public static void RoomMultipleWithEquipmentListType(Window owner, System.Action<IList<Room>, EquipmentListType> callback, bool fadeBackground, ISqlExecuter executer, IProject project, IEnumerable<Responsibility> responsibilities)
		{
			// Same as the single-room dialog, except the callback receives a list of rooms.
			var vm = new SearchMultipleRoomDialogViewModel(new SearchRoomDialogView(owner), callback, executer, project, responsibilities);
			DialogHelper.ShowModal(vm.View, owner, fadeBackground);
		}
	}
}
