/*
 * Carries what the room sync dialog should offer: the selected rooms, the selected level, and the
 * configured attributes with the configuration name.
 */
using Infrastructure;
using Infrastructure.ORM.Attribute;
using System.Collections.Generic;

namespace Desktop.Ifc.Dialogs
{
    public class SynchronizeRoomWithIfcOptions
    {
        public bool ShowSelectedRooms { get; set; }
        public List<int> SelectedRoomsIds { get; set; }
        public bool ShowSelectedRoomLevel { get; set; }
        public int RoomLevelId { get; set; }
        public ReadOnlyList<DbAttributeDefinition> AttributesToSync { get; set; }
        public string ConfigName { get; set; }
    }
}
