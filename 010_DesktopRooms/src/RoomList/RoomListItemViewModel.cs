/*
 * Row view model for an external room in a list, showing a link icon when linked and red text for
 * deleted rooms.
 */
using Domain;
using Integration.Concepts.ExternalDataSources.Rooms;
using System.Windows.Media;
using Desktop.Common.Lists;

namespace Desktop.Rooms.RoomList
{
    public class RoomListItemViewModel : ExternalListItemViewModel<Room, IExternalRoom>
    {
        public RoomListItemViewModel()
        {
        }

        public RoomListItemViewModel(IExternalRoom externalItem) : base(externalItem)
        {
        }

        public override string LinkStatusIcon => IsLinked ? @"ModelAndGaltenixRoomIcon" : string.Empty;

        public override Brush TextColor
        {
            // A null Item counts as not deleted and gives black; the getter ignores whatever the
            // setter stored.
            get => Item?.Deleted ?? false ? Brushes.Red : Brushes.Black;
            set => base.TextColor = value;
        }
    }
}
