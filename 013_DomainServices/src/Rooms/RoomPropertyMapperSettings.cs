/*
 * Supplies the lookup data used to map and display room properties. Nearly every property reads
 * the item cache anew on each access, then filters, sorts and returns a fresh list, so callers see
 * the cache as it is at that moment. The window cache and classification-entry lookups are
 * delegated to the injected provider and service. Apart from those dependencies the class keeps no
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.CompositeAttributes;
using Domain.DynGui;
using Infrastructure.Extensions;

namespace Domain.Services.Rooms
{
    public class RoomPropertyMapperSettings : IRoomPropertyMapperSettings, IRoomDisplayablePropertyMapperSettings
    {
        private readonly IProject project;
        private readonly IItemCache itemCache;
        private readonly IWindowCacheProvider windowCacheProvider;
        private readonly IClassificationService classificationService;

        public RoomPropertyMapperSettings(IItemCache itemCache, IProject project, IWindowCacheProvider windowCacheProvider,
            IClassificationService classificationService, IClassificationDepthHelper classificationDepthHelper)
        {
            this.windowCacheProvider = windowCacheProvider;
            this.classificationService = classificationService;
            this.project = project;
            this.itemCache = itemCache;
            ClassificationDepthHelper = classificationDepthHelper;
        }

        /// <summary>
        /// Sorted by Position so that fields come out in their configured order;
        /// RoomMeasurementFields does the same.
        /// </summary>
        public IEnumerable<RoomCoreField> RoomCoreFields
        {
            get { return itemCache.Items<RoomCoreField>().OrderBy(@field => @field.Position).ToList(); }
        }

        public IEnumerable<RoomMeasurementField> RoomMeasurementFields
        {
            get { return itemCache.Items<RoomMeasurementField>().OrderBy(@field => @field.Position).ToList(); }
        }

        public IList<RoomName> RoomNames
        {
            get { return itemCache.Items<RoomName>().ToList(); }
        }

        public IList<RoomNameDescription> RoomNameDescriptions
        {
            get { return itemCache.Items<RoomNameDescription>().ToList(); }
        }
        
        public IList<RoomDrawingName> RoomDrawingNames
        {
            get { return itemCache.Items<RoomDrawingName>().ToList(); }
        }

        public WindowCache RdsCache 
        { 
            // Passed through from the window cache provider on each access; nothing is stored
            // here.
            get { return windowCacheProvider.RdsWindowCache; }
        }

        public IEnumerable<EquipmentListType> EquipmentListTypes 
        { 
            get { return itemCache.Items<EquipmentListType>().AsList(); }
        }
        
        public IEnumerable<EquipmentListCategory> EquipmentListCategories 
        { 
            get { return itemCache.Items<EquipmentListCategory>().AsList(); }
        }

        public IEnumerable<RoomGroupType> RoomGroupTypes 
        { 
            get { return itemCache.Items<RoomGroupType>().OrderBy(gt => gt.Name).ToList(); }
        }
        
        public IEnumerable<RoomFunctionStructureName> RoomLevelNames 
        { 
            // Restricted to the current project's id, which is read at access time, and sorted by
            // Position.
            get { return itemCache.Items<RoomFunctionStructureName>().Where(x => x.ProjectId == project.Id).OrderBy(x => x.Position).ToList(); }
        }

        public IEnumerable<ClassificationType> ClassificationTypes 
        { 
            // Room classification types that are not statuses. StatusTypes below takes the ones
            // that are, so the two lists never overlap.
            get { return itemCache.Items<ClassificationType>().Where(t => t.IsRoomClassification && !t.IsStatus).ToList(); }
        }

        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public IClassificationDepthHelper ClassificationDepthHelper { get; }

        public IEnumerable<ClassificationType> StatusTypes
        {
            get { return itemCache.Items<ClassificationType>().Where(t => t.IsRoomClassification && t.IsStatus).ToList(); }
        }

        public IEnumerable<CompositeAttribute> CompositeAttributes
        {
            get
            {
                // Keeps only composite attributes whose TargetType matches, by TechnicalEquals,
                // the mapped name of the Room type, ordered by Position.
                return itemCache.Items<CompositeAttribute>()
                    .Where(compositeAttribute => compositeAttribute.TargetType.TechnicalEquals(Domain.NameToTypeMapping.GetNameForType<Room>()))
                    .OrderBy(compositeAttribute => compositeAttribute.Position).ToList();
            }
        }

        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<GenericRoom> selectedRooms, ClassificationType classificationType)
        {
            // Materialised once so that the All check and the Cast run over the same items.
            var items = selectedRooms.ToList();
            // An empty selection also passes All, so it goes to the Room overload. Otherwise every
            // item must be a RoomOrDeletedRoom, since Cast throws InvalidCastException for any
            // other element when enumerated.
            if (items.All(r => r is Room))
            {
                return classificationService.GetAvailableClassificationEntries(items.Cast<Room>(), classificationType).AsList();
            }

            return classificationService.GetAvailableClassificationEntries(items.Cast<RoomOrDeletedRoom>(), classificationType).AsList();
        }

        public IList<RoomGroup> GetRoomGroupsForType(RoomGroupType type)
        {
            // Matches groups by the type's Id rather than by object equality, and sorts them by
            // Name.
            return itemCache.Items<RoomGroup>().Where(x => x.GroupType.Id == type.Id).OrderBy(x => x.Name).ToList();
        }
    }
}
