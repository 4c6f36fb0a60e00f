/*
 * Supplies the project attribute mapper with the data that varies per project: structure level
 * names, the main level's name, measurement fields, room group types that have areas enabled, and
 * the function-program window cache. Each property reads its source again on every access, and the
 * level-name lookups are limited to the injected project.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using Domain.DynGui;
using Domain.Services;

namespace Domain
{
    public class ProjectEntityPropertyMapperSettings : IProjectEntityPropertyMapperSettings, IProjectEntityDisplayablePropertyMapperSettings
    {
        private readonly IItemCache itemCache;
        private readonly IProject project;
        private readonly IWindowCacheProvider cacheProvider;
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapperFactory mapperFactory;

        public ProjectEntityPropertyMapperSettings(IItemCache itemCache, IProject project, IWindowCacheProvider cacheProvider, IDbItemBuilderFactory builderFactory, IItemPropertyMapperFactory mapperFactory)
        {
            this.itemCache = itemCache;
            this.project = project;
            this.cacheProvider = cacheProvider;
            this.builderFactory = builderFactory;
            this.mapperFactory = mapperFactory;
        }

        public WindowCache FunctionProgramCache => cacheProvider.FunctionProgramWindowCache;

        /// <summary>
        /// Ordered by Position and materialised, so callers can iterate it more than once; each
        /// read queries the item cache again.
        /// </summary>
        public IEnumerable<RoomFunctionStructureName> RoomFunctionStructureNames =>
            itemCache.Items<RoomFunctionStructureName>()
                .Where(x => x.ProjectId == project.Id)
                .OrderBy(x => x.Position)
                .ToList();

        public string GetMainRoomFunctionStructureName
        {
            get
            {
                // This lookup is filtered by project, like RoomFunctionStructureNames.
                var mainFunctionStructureName = itemCache.Items<RoomFunctionStructureName>().FirstOrDefault(n => n.ProjectId == project.Id && n.Position == 1);

                // Falls back to the LANG_ROOM_LEVEL text when the project has no level with
                // Position 1.
                return mainFunctionStructureName == null ? Language.GetLang("LANG_ROOM_LEVEL") : mainFunctionStructureName.Name;
            }
        }

        /// <summary>
        /// Returns every measurement field in the item cache, with no project filter.
        /// </summary>
        public IEnumerable<RoomMeasurementField> RoomMeasurementFields => itemCache.Items<RoomMeasurementField>();

        /// <summary>
        /// Runs a builder query for types whose EnableAreas is true and loads every RoomGroupType
        /// property mapped by the factory, then materialises the result so the caller's ForEach
        /// works on a List.
        /// </summary>
        public IEnumerable<RoomGroupType> RoomGroupTypesWithAreasEnabled =>
            builderFactory.Get<RoomGroupType>()
                .Filter(f => f.Where(groupType => groupType.EnableAreas).IsTrue())
                .WithAttributes(mapperFactory.Get<RoomGroupType>().GetAllProperties())
                .Get()
                .ToList();
    }
}
