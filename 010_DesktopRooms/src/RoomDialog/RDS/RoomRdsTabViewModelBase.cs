/*
 * Base contract for RDS tab view models over a parametric item type. Derived classes implement
 * Load, Save and HasChanges, and share the room, a status text, a ShowRDS flag that notifies on
 * every set, and a Created event carrying a Room.
 */
namespace Desktop.Rooms.RoomDialog.RDS
{
    using Domain;
    using Frontend.WPF.ViewModel;
    using Infrastructure.Notification;
    using Infrastructure.ORM;

    public abstract class RoomRdsTabViewModelBase<TRoom> : ViewModelBase
        where TRoom : DbParametricItem, new()
    {
        private bool showRDS;

        public abstract void Load(TRoom room);

        public abstract void Save();

        public abstract bool HasChanges();

        public TRoom Room { get; set; }

        public string RDSStatus { get; set; }

        public bool ShowRDS
        {
            get => this.showRDS;
            set
            {
                this.showRDS = value;
                this.Notify(nameof(this.ShowRDS));
            }
        }

        public WeakEvent<Room> Created { get; set; } = new WeakEvent<Room>();
    }
}
