/*
 * Fetches a domain room by its planned room id.
 */
using Integration.Components.Concepts;

namespace Integration.Import
{
    public interface IPlannedRoomsManager
    {
        Domain.Room GetByID(PlannedRoomId internalId);
    }
}
