/*
 * Combines the create and show RDS view models for one Room. A Created event from either child
 * reloads both children with the reported room and recomputes ShowRDS from its RdsType, so a newly
 * created sheet appears at once. Saving and change tracking are delegated only to the show view
 * model.
 */
using Domain;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RoomDialog.RDS
{
    public class CreateOrShowRoomRdsTabViewModel : ViewModelBase
    {
        public CreateOrShowRoomRdsTabViewModel(CreateRoomRdsTabViewModel createRoomRdsViewModel, ShowRoomRdsTabViewModel showRoomRdsTabViewModel)
        {
            this.CreateRoomRdsViewModel = createRoomRdsViewModel;
            this.CreateRoomRdsViewModel.Created += o => this.Load(o);

            this.ShowRoomRdsTabViewModel = showRoomRdsTabViewModel;
            this.ShowRoomRdsTabViewModel.Created += o => this.Load(o);
        }

        public CreateRoomRdsTabViewModel CreateRoomRdsViewModel { get; }

        public ShowRoomRdsTabViewModel ShowRoomRdsTabViewModel { get; }

        public bool ShowRDS { get; set; }

        public void Load(Room roomToLoad)
        {
            this.ShowRDS = roomToLoad.RdsType != RDSStatus.None;
            this.Notify(() => this.ShowRDS);

            this.CreateRoomRdsViewModel.Load(roomToLoad);
            this.ShowRoomRdsTabViewModel.Load(roomToLoad);
        }

        public void Save()
        {
            // Nothing is saved while the loaded room had no RDS.
            if (this.ShowRDS)
            {
                this.ShowRoomRdsTabViewModel.Save();
            }
        }

        public bool HasChanges()
        {
            return this.ShowRoomRdsTabViewModel.HasChanges();
        }
    }
}
