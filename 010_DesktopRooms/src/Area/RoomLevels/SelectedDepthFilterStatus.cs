/*
 * Holds the currently selected depth filter and fires SelectedDepthFilterChanged on every
 * assignment, even when the same value is assigned again. Listeners subscribe through the
 * WeakEvent created in the constructor.
 */
using Domain;
using Infrastructure.Notification;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class SelectedDepthFilterStatus : ISelectedDepthFilterStatus
    {
        private RoomFunctionStructureName selectedDepthFilter;

        public SelectedDepthFilterStatus()
        {
            this.SelectedDepthFilterChanged = new WeakEvent();
        }
        public WeakEvent SelectedDepthFilterChanged { get; set; }
        public RoomFunctionStructureName SelectedDepthFilter
        {
            get { return this.selectedDepthFilter; }
            set 
            { 
                this.selectedDepthFilter = value;
                this.SelectedDepthFilterChanged.Fire();
            }
        }
    }
}
