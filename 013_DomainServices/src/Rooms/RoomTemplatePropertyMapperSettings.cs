/*
 * Supplies the room template property mappers with lookup data from the item cache, the window
 * cache provider and the classification service. Each property queries again on every read and
 * returns a materialised list. Callers therefore get a snapshot of the cache at the time of the
 * call, not a live view.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.Extensions;

namespace Domain.Services.Rooms
{
    public class RoomTemplatePropertyMapperSettings : IRoomTemplatePropertyMapperSettings, IRoomTemplateDisplayablePropertyMapperSettings
    {
        private readonly IItemCache itemCache;
        private readonly IWindowCacheProvider windowCacheProvider;
        private readonly IClassificationService classificationService;

        public RoomTemplatePropertyMapperSettings(IItemCache itemCache, IWindowCacheProvider windowCacheProvider, IClassificationService classificationService)
        {
            this.itemCache = itemCache;
            this.windowCacheProvider = windowCacheProvider;
            this.classificationService = classificationService;
        }

        public IEnumerable<RoomGroupType> RoomGroupTypes
        {
            get { return itemCache.Items<RoomGroupType>().AsList(); }
        }

        public WindowCache RdsCache
        {
            get { return windowCacheProvider.RdsWindowCache; }
        }

        public IEnumerable<RoomTemplateCoreField> CoreFields
        {
            // Core fields are returned in ascending Position order.
            get { return itemCache.Items<RoomTemplateCoreField>().OrderBy(@field => @field.Position).ToList(); }
        }

        /// <summary>
        /// Room classification types marked IsStatus.
        /// </summary>
        public IEnumerable<ClassificationType> StatusTypes
        {
            get
            {
                return itemCache.Items<ClassificationType>()
                    .Where(t => t.IsRoomClassification && t.IsStatus)
                    .ToList();
            }
        }

        /// <summary>
        /// The remaining room classification types, so StatusTypes and ClassificationTypes split
        /// them with no overlap.
        /// </summary>
        public IEnumerable<ClassificationType> ClassificationTypes
        {
            get
            {
                return itemCache.Items<ClassificationType>()
                    .Where(t => t.IsRoomClassification && !t.IsStatus)
                    .ToList();
            }
        }

        public IEnumerable<EquipmentListType> EquipmentListTypes
        {
            get { return this.itemCache.Items<EquipmentListType>().AsList(); }
        }

        public IEnumerable<RoomGroup> GetRoomGroupsForRoomGroupType(RoomGroupType groupType)
        {
            // Null entries are skipped, and the groups of the given type are sorted by name.
            return this.itemCache.Items<RoomGroup>().Where(rg => rg != null && rg.GroupType.Equals(groupType)).OrderBy(rg => rg.Name).ToList();
        }

        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<RoomTemplate> selectedRoomTemplates, ClassificationType classificationType)
        {
            // Hands the work to the classification service and materialises the result.
            return this.classificationService.GetAvailableClassificationEntries(selectedRoomTemplates, classificationType).AsList();
        }
    }
}
