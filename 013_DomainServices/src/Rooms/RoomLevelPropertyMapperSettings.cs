/*
 * Supplies room level mapping settings from the shared item cache and the window cache provider.
 * RoomLevelNames keeps only the current project's cached names, ordered by Position. It rebuilds
 * that list on every read. Measurement fields come straight from the cache without a project
 * filter.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;

namespace Domain.Services.Rooms
{
    public class RoomLevelPropertyMapperSettings : IRoomLevelPropertyMapperSettings, IRoomLevelDisplayablePropertyMapperSettings
    {
        private readonly IItemCache itemCache;
        private readonly IProject project;
        private readonly IWindowCacheProvider windowCacheProvider;

        public RoomLevelPropertyMapperSettings(IItemCache itemCache, IProject project, IWindowCacheProvider windowCacheProvider)
        {
            this.itemCache = itemCache;
            this.project = project;
            this.windowCacheProvider = windowCacheProvider;
        }

        /// <summary>
        /// Room levels use the provider's function program window cache.
        /// </summary>
        public WindowCache RoomLevelWindowCache => windowCacheProvider.FunctionProgramWindowCache;

        public IEnumerable<RoomFunctionStructureName> RoomLevelNames
        {
            get
            {
                // ToList makes each read a snapshot that later enumerations do not re-query.
                return
                    itemCache.Items<RoomFunctionStructureName>()
                        .Where(x => x.ProjectId == project.Id)
                        .OrderBy(x => x.Position)
                        .ToList();
            }
        }

        /// <summary>
        /// Unlike RoomLevelNames, these are not narrowed to the current project.
        /// </summary>
        public IEnumerable<RoomMeasurementField> RoomMeasurementFields => itemCache.Items<RoomMeasurementField>();
    }
}
