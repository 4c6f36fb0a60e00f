/*
 * Applies a room template to a set of rooms in three permission-gated stages, always in this
 * order. First, with room write rights, it fills and saves each room's name and program area.
 * Second, with limited rights, it replaces room RDS data unless the template is "E" or CopyRDS is
 * off. Third, for list types the user may edit and the template allows, it deletes and recreates
 * equipment lists. Only a failed RDS deletion returns false, after any room saves have already
 * happened.
 */
using Domain.Services.EquipmentLists;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Rooms
{
    class SwitchTemplateService : ISwitchTemplateService
    {
        private readonly IUserPermission userPermission;
        private readonly IRoomRDSService rdsService;
        private readonly IEquipmentListService equipmentListService;
        private readonly IItemCache itemCache;
        private readonly IDbItemPersister<Room> persister;

        public SwitchTemplateService(IUserPermission permission, IRoomRDSService rdsService, IEquipmentListService equipmentListService, IItemCache itemCache, IDbItemPersister<Room> persister)
        {
            this.userPermission = permission;
            this.rdsService = rdsService;
            this.equipmentListService = equipmentListService;
            this.itemCache = itemCache;
            this.persister = persister;
        }

        public bool SwitchTemplate(IEnumerable<Room> rooms, RoomTemplate template)
        {
            // The default switch copies RDS and every cached list type. Name and area are then
            // filled only where they are empty or zero.
            var options = new SwitchTemplateOptions
            {
                CopyRDS = true
            };

            return SwitchTemplate(rooms, template, options);
        }

        public bool SwitchTemplate(IEnumerable<Room> rooms, RoomTemplate template, SwitchTemplateOptions options)
        {
            rooms.ThrowIfNull("rooms");

            if (userPermission.RoomRights.HasWritePermission())
            {
                foreach (var room in rooms)
                {
                    // An existing name or a nonzero area is kept unless the options ask to
                    // overwrite it.
                    if (room.Name.IsNullOrEmpty() || options.CopyName)
                    {
                        room.Name = template.Name;
                    }
                    if (room.ProgramArea == 0 || options.CopyArea)
                    {
                        room.ProgramArea = template.ProgramArea;
                    }
                    persister.Save(room);
                }
            }

            if (userPermission.RoomRights.HasLimitedPermission() && template.TemplateType != "E" && options.CopyRDS)
            {
                // Only rooms that already have RDS data are passed for deletion. If nothing needs
                // deleting, creation goes ahead directly.
                if (rooms.Any(r => r.RdsType != RDSStatus.None))
                {
                    bool allRDSDeleted = rdsService.DeleteRDS(rooms.Where(r => r.RdsType != RDSStatus.None));
                    // A partial deletion stops the switch before any RDS or list creation. Room
                    // saves made earlier are not undone.
                    if (!allRDSDeleted)
                    {
                        return false;
                    }
                }

                rdsService.CreateStandardRDS(template.Id, rooms);
            }

            var equipmentlistsToCopy = options.EquipmentListsToCopy ?? itemCache.Items<EquipmentListType>();

            // An untyped template allows every editable list. An "E" template allows only its own
            // list, so list 7 for an "E" template with EquipmentListTypeId 7. An "R" template
            // allows none. The query is lazy and is evaluated again each time it is enumerated
            // below.
            var equipmentlists = equipmentlistsToCopy.Where(t => userPermission.CanEditList(t) && 
                (template.TemplateType.IsNullOrEmpty() || (template.TemplateType == "E" && template.EquipmentListTypeId == t.Id)));

            if (equipmentlists.Any())
            {
                // Existing lists of the chosen types are removed from the rooms first, so each
                // CreateStandard call starts from an empty list.
                equipmentListService.DeleteIfExists(rooms, equipmentlists);
                foreach (var eqlist in equipmentlists)
                {
                    equipmentListService.CreateStandard(template.Id, eqlist, rooms);
                }
            }

            return true;
        }
    }
}
