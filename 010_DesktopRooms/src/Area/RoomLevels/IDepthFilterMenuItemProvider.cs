/*
 * A source of menu entries for the depth filter, held as plain objects.
 */
using System.Collections.Generic;

namespace Desktop.Rooms.Area.RoomLevels
{
    public interface IDepthFilterMenuItemProvider
    {
        IList<object> MenuItems { get; }
    }
}
