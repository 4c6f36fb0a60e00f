/*
 * Collects the distinct non-null ContainedIn rooms of the given instance groups, using the rooms'
 * default equality; the query runs lazily each time it is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Integration.Concepts.ExternalDataSources.Rooms
{
    public static class ExternalRoomExtensions
    {
        public static IEnumerable<IExternalRoom> GetNonNullDistinctRooms(this IEnumerable<IInstanceGroupedForType> instanceGroups)
        {
            return instanceGroups.Where(o => o.ContainedIn != null).Select(o => o.ContainedIn).Distinct();
        }

    }
}
