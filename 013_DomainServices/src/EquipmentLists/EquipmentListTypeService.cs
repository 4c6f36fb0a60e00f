/*
 * Chooses which equipment list type an article should be added to, and creates a unique equipment
 * list for one room. Both GetBestListToAddTo overloads feed cached list types into BestOutOf,
 * which prefers lists covering the article's responsibility. The room overload first drops lists
 * on which the room's status is Derived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.EquipmentLists
{
    public class EquipmentListTypeService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IItemCache itemCache;

        public EquipmentListTypeService(ISqlExecuter sqlExecuter, IItemPropertyMapperFactory itemPropertyMapperFactory, IItemCache itemCache)
        {
            this.sqlExecuter = sqlExecuter;
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.itemCache = itemCache;
        }

        [Obsolete("Presumably a better version exist. I added the attribute since the compiler understands it better than the comment version above (Please use EquipmentListService instead)")]
        public bool CreateUniqueEquipment(Room room, int type)
        {
            // The room needs a mapped property whose StringId is equipment_status_code_ followed
            // by the type, so type 3 needs equipment_status_code_3; without it the method returns
            // false and no SQL runs.
            var attr = itemPropertyMapperFactory.Get<Room>().GetAllDbProperties()
                .FirstOrDefault(x => x.StringId == string.Format("equipment_status_code_{0}", type));
            if (attr == null)
            {
                return false;
            }
            var result = sqlExecuter.ExecuteNonQuery("SELECT create_unique_equipment(:id, :type) AS success", new ParamDictionary
                                                                                      {
                                                                                          {"id", room.Id},
                                                                                          {"type", type}
                                                                                      });
            if (result)
            {
                // On success the room's loaded status for this list is set to Create, so the
                // in-memory room shows the new state.
                room.GetAttribute(attr).LoadValue(EquipmentStatus.Create);
            }
            return result;
        }

        public EquipmentListType GetBestListToAddTo(Room room, string articleResp)
        {
            var toConsider = itemCache.Items<EquipmentListType>()
                                      .Where(l => room.GetRoomEquipmentStatus(l) != EquipmentStatus.Derived)
                                      .ToList();
            return BestOutOf(toConsider, articleResp);
        }

        public EquipmentListType GetBestListToAddTo(RoomTemplate roomTemplate, string articleResp)
        {
            return BestOutOf(itemCache.Items<EquipmentListType>(), articleResp);
        }

        private static EquipmentListType BestOutOf(IEnumerable<EquipmentListType> allListTypes, string articleResp)
        {
            // Materialized because both queries enumerate it. Lists containing articleResp win,
            // fewest responsibilities first, then lowest Position: for EL, list A {EL, VVS} at
            // position 1 loses to B {EL} at position 2. Otherwise the first list with no
            // responsibilities is used, or null if none exists.
            allListTypes = allListTypes.AsList();
            var toReturn = allListTypes.Where(list => list.Responsibilities.Contains(articleResp))
                                       .OrderBy(list => list.Responsibilities.Count())
                                       .ThenBy(list => list.Position)
                                       .FirstOrDefault();
            if (toReturn == null)
            {
                toReturn = allListTypes.FirstOrDefault(l => !l.Responsibilities.Any());
            }
            return toReturn;
        }
    }
}
