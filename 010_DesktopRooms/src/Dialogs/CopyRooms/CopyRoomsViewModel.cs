/*
 * Backs the copy-rooms dialog. It reads the rooms selected in the scope, reloads them with their
 * room levels, and presets the target level when all of them share one. The user can pick another
 * level through a request on the global messenger, whose callback sets SelectedRoomLevel and so
 * refreshes the bound level name. Ok and Cancel set DialogResult and close, and CopyRoomsDialog
 * reads Count and SelectedRoomLevel afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Desktop.Common;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Language = Languages.Language;

namespace Desktop.Rooms.Dialogs.CopyRooms
{
	public class CopyRoomsViewModel : ViewModelBase
	{
		private readonly IList<Room> selectedRooms;
		private RoomLevel selectedRoomLevel;
		private int count;

		public CopyRoomsViewModel(Mediator scope, DbItemBuilderFactory builderFactory)
		{
			OkCommand = new DelegateCommand(Ok);
			CancelCommand = new DelegateCommand(Cancel);
			SelectRoomLevelCommand = new DelegateCommand(OnSelectRoomLevel);

			selectedRooms = scope.For<Room>().Selection.Get();
			var builder = builderFactory.Get<Room>().Including<Room, RoomLevel>(r => r.RoomLevel);
			// The reload, which includes each room's RoomLevel, runs before the default is worked
			// out, because that step reads room.RoomLevel on every selected room.
			builder.Reload(selectedRooms);

			SetDefaultRoomLevelIfSameOnAllRooms();

			// If the user confirms without changing it, the dialog reports this value of 1.
			Count = 1;
		}

		public ICommand SelectRoomLevelCommand { get; private set; }

		public ICommand OkCommand { get; private set; }

		public ICommand CancelCommand { get; private set; }

		public int Count
		{
			get { return count; }
			set
			{
				count = value;
				Notify("Count");
			}
		}

		public RoomLevel SelectedRoomLevel
		{
			get { return selectedRoomLevel; }
			set
			{
				selectedRoomLevel = value;
				// A null level gives an empty display name.
				SelectedRoomLevelName = value == null ? string.Empty : value.NameAndNumber;
			}
		}

		private string selectedRoomLevelName;

		public string SelectedRoomLevelName
		{
			get { return selectedRoomLevelName; }
			private set
			{
				selectedRoomLevelName = value;
				Notify("SelectedRoomLevelName");
			}
		}

		private void OnSelectRoomLevel(object args)
		{
			selectedRooms.Select(room => room.RoomLevel)
				.ThrowIfNullOrEmpty("currentRoomLevels");

			var requestSelectRoomFunctionEvent = new Desktop.Common.Events.RequestSelectSingleRoomFunctionEvent(
				OnRoomLevelSelected,
				Language.GetLang("LANG_COPY_ROOMS_TO"));

			// The chosen level arrives later through OnRoomLevelSelected, not as a result of this
			// method.
			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(requestSelectRoomFunctionEvent);
		}

		private void OnRoomLevelSelected(RoomLevel selectedRoomLevel)
		{
			SelectedRoomLevel = selectedRoomLevel;
		}

		private void SetDefaultRoomLevelIfSameOnAllRooms()
		{
			// Distinct uses RoomLevel's default equality. For example, three rooms on one level
			// give one entry, which is preselected; rooms on two levels leave the selection unset.
			var roomLevels = selectedRooms.Select(room => room.RoomLevel).Distinct();
			if (roomLevels.Count() == 1)
			{
				SelectedRoomLevel = roomLevels.Single();
			}
		}

		private void Cancel(object args)
		{
			DialogResult = false;
			Close();
		}

		private void Ok(object args)
		{
			DialogResult = true;
			Close();
		}
	}
}
