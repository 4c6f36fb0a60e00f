/*
 * A planned room as the import sees it: only an id and a description.
 */
using Integration.Components.Concepts;

namespace Integration.Import
{
    public class PlannedRoom : IAmPlannedRoom
    {
        public PlannedRoomId Id { get; set; }
        public string Description { get; set; }
    }
}
