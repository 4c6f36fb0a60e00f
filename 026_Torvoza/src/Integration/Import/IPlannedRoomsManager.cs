/*
 * Fetches a planned-model room by its internal id.
 */
using Domain;
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IPlannedRoomsManager
    {
        Room GetByID(PlannedRoomId internalId);
    }
}
