/*
 * Returns one project's room function structure names ordered by Position. The list index then
 * serves as the depth RoomLevelCache uses for tier labels.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;

using Domain.Services;
namespace Integration.Concepts.Import.RoomLevelImporter
{
    public static class RoomLevelImportUtils
    {
        public static IList<RoomFunctionStructureName> GetRoomFunctionStructureNames(IItemCache itemCache, string projectId)
        {
            return
                itemCache.Items<RoomFunctionStructureName>()
                    .Where(x => x.ProjectId == projectId)
                    .OrderBy(x => x.Position)
                    .ToList();
        }
    }
}
