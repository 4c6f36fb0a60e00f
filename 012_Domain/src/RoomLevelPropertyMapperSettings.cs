/*
 * Serves room level settings from the shared item cache and window cache provider, for both the
 * room level mapper and the displayable mapper. Each property reads the caches on every access, so
 * it reflects their current contents.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Domain.Services;

namespace Domain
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
        public WindowCache RoomLevelWindowCache => windowCacheProvider.FunctionProgramWindowCache;
        
        /// <summary>
        /// Keeps only the current project's names, sorted by Position, and copies them into a list
        /// so callers get a fixed snapshot.
        /// </summary>
        public IEnumerable<RoomFunctionStructureName> RoomLevelNames
            => itemCache.Items<RoomFunctionStructureName>().Where(x => x.ProjectId == project.Id).OrderBy(x => x.Position).ToList();

        /// <summary>
        /// Not filtered by project, unlike RoomLevelNames.
        /// </summary>
        public IEnumerable<RoomMeasurementField> RoomMeasurementFields { get => itemCache.Items<RoomMeasurementField>(); }
    }
}
