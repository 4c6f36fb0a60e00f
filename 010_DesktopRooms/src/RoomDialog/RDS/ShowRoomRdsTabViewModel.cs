using Desktop.Rooms.RDS;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Commands;

namespace Desktop.Rooms.RoomDialog.RDS
{
    /// <summary>
    /// The room dialog's data-sheet tab once the room has a sheet: the sheet of the dialog's room,
    /// its status text and a save button.
    /// </summary>
    public class ShowRoomRdsTabViewModel : RoomRdsTabViewModelBase<Room>
    {
        private readonly IRoomService roomService;

        public ShowRoomRdsTabViewModel(RoomRdsViewModel roomRdsViewModel, IRoomService roomService)
        {
            this.roomService = roomService;
            RoomRdsViewModel = roomRdsViewModel;
            // Changing the view filter only redraws the sheet.
            RoomRdsViewModel.CurrentRdsViewFilterChanged += () => RoomRdsViewModel.RefreshView();
            SaveCommand = new DelegateCommand(o => Save(), o => !RoomRdsViewModel.IsReadOnly);
        }

        public RoomRdsViewModel RoomRdsViewModel { get; }
        public DelegateCommand SaveCommand { get; }

        public override void Load(Room room)
        {
            Room = room;
            ShowRDS = room != null && room.RdsType != Domain.RDSStatus.None;
            RDSStatus = ShowRDS ? roomService.ReloadRDSStatus(room) : string.Empty;
            Notify(() => RDSStatus);

            // The sheet reads the dialog scope's selected room.
            RoomRdsViewModel.Load();
            RoomRdsViewModel.RefreshView();
            SaveCommand.RaiseCanExecuteChanged();
        }

        public override void Save()
        {
            RoomRdsViewModel.Save();
        }

        public override bool HasChanges()
        {
            return RoomRdsViewModel.HasUnsavedChanges();
        }
    }
}
