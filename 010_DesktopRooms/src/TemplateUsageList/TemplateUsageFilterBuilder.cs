/*
 * Builds a database filter that selects rooms belonging to the given room templates, for use in
 * listing where templates are used. A room matches if its RdsTemplateId is one of the template
 * ids. If the user may read equipment, a room also matches when any of its equipment-type rows
 * points to one of those templates for a known equipment list type.
 */
using System.Collections.Generic;
using System.Linq;

using Domain;

using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.Extensions;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Rooms.TemplateUsageList
{
    /// <summary>
    /// Specifies filter for TemplateUsage (room and room during construction) based on permissions of given user
    /// </summary>
    public class TemplateUsageFilterBuilder : ITemplateUsageFilterBuilder
    {
        public TemplateUsageFilterBuilder(IUserPermission userPermission, IItemCache itemCache)
        {
            this.userPermission = userPermission;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Creates filter for room templates and construction room templates
        /// </summary>
        public DbFilter CreateFilter(IEnumerable<RoomTemplate> roomTemplates)
        {
            // The ids are joined into one comma-separated text, for example templates 4 and 7 give
            // "4, 7". That text is used both in the IN clause and inside each subquery.
            var roomTemplateIds = string.Join(", ", roomTemplates.Select(rt => rt.Id));
            var filter = new DbFilterBuilder<Room>();

            filter.Where(room => room.RdsTemplateId).In(roomTemplateIds);

            // Each cached equipment list type adds its own OR clause with the same template ids,
            // so the filter grows by one subquery per type.
            if (userPermission.EquipmentRights.HasReadPermission())
            {
                foreach (var equipmentListType in itemCache.Items<EquipmentListType>())
                {
                    filter.Or(room => room.Id).In("SELECT ret.room_id FROM room_equipment_type ret "
                        + "WHERE ret.standard_room_id IN ({0}) AND ret.equipment_list_type_id = {1}".FormatWith(roomTemplateIds, equipmentListType.Id));
                }
            }

            return filter.GetFilter();
        }

        private readonly IUserPermission userPermission;
        private readonly IItemCache itemCache;
    }
}
