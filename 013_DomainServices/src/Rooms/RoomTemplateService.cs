/*
 * Manages room templates. It copies them through the copy_standard_room SQL function and saves or
 * deletes them through persisters. It converts their TemplateType between null, "R" and "E", and
 * copies room data through copy_rfp. Conversion runs in three steps. GetConversionTypeOptions
 * offers targets. Convert first checks the first template with SelectedTypeIsConvertibleTo. It
 * then checks each untyped template with CanConvertStandardTo, which queries rooms and
 * RoomEquipmentType usage. Only when every template passes is the batch saved. "E" templates also
 * carry an EquipmentListTypeId, which is set or cleared together with the type.
 */
using System.Linq;
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
namespace Domain.Services.Rooms
{

    public class RoomTemplateService : IRoomTemplateService
    {
        private readonly IDbItemBuilder<RoomTemplate> roomTemplateReader;
        private readonly IMultiDbItemPersister<RoomTemplate> multiPersister;
        private readonly IDbItemPersister<RoomTemplate> persister;
        private readonly DbFilterBuilder<Room> roomFilterBuilder;
        private readonly IDbItemBuilder<Room> roomBuilder;
        private readonly ISqlExecuter executer;
        private readonly IItemCache itemCache;
        private readonly IDbItemBuilder<RoomEquipmentType> roomEquipmentBuilder;

        public RoomTemplateService(IDbItemBuilder<RoomTemplate> roomTemplateReader,
            IMultiDbItemPersister<RoomTemplate> multiPersister,
            IDbItemPersister<RoomTemplate> persister,
            DbFilterBuilder<Room> roomFilterBuilder,
            IDbItemBuilder<Room> roomBuilder,
            ISqlExecuter executer,
            IDbItemBuilder<RoomEquipmentType> roomEquipmentBuilder, IItemCache itemCache)
        {
            this.roomTemplateReader = roomTemplateReader;
            this.multiPersister = multiPersister;
            this.persister = persister;
            this.roomFilterBuilder = roomFilterBuilder;
            this.roomBuilder = roomBuilder;
            this.executer = executer;
            this.roomEquipmentBuilder = roomEquipmentBuilder;
            this.itemCache = itemCache;
        }

        public RoomTemplate Copy(RoomTemplate original)
        {
            return roomTemplateReader.GetItem(Copy(original.Id));
        }

        /// <summary>
        /// The database function creates the copy and returns the new template's id. The
        /// RoomTemplate overload reloads that id to return the copy.
        /// </summary>
        public int Copy(int roomTemplateId)
        {
            return executer.ExecuteScalar<int>("SELECT copy_standard_room(:id); ",
                new ParamDictionary
                {
                    {"id", roomTemplateId}
                });
        }

        public bool Delete(IEnumerable<RoomTemplate> roomTemplates)
        {
            return multiPersister.Delete(roomTemplates);
        }

        public bool Save(IEnumerable<RoomTemplate> roomTemplates)
        {
            return persister.Save(roomTemplates);
        }

        /// <summary>
        /// Returns false for a null or empty batch, for a first template whose type cannot move to
        /// the target, or for any template that fails its per-item check. Otherwise it returns the
        /// result of saving the whole batch.
        /// </summary>
        public bool Convert(IEnumerable<RoomTemplate> roomTemplates, IConversionTypeOption newConversionType)
        {
            string newTemplateType = newConversionType.TemplateType;

            if (roomTemplates.IsNullOrEmpty())
            {
                return false;
            }

            // Only the first template's current type is checked. The batch is assumed to share one
            // type.
            if (!SelectedTypeIsConvertibleTo(roomTemplates.First(), newTemplateType))
            {
                return false;
            }

            foreach (var room in roomTemplates)
            {
                // Example: an untyped template with no rooms whose RdsTemplateId is its own id,
                // and no list usage outside list 5, converts to "E" with EquipmentListTypeId 5.
                if (room.TemplateType == null && CanConvertStandardTo(room.Id, newConversionType))
                {
                    room.TemplateType = newTemplateType;

                    if (newTemplateType == "E")
                    {
                        room.EquipmentListTypeId = newConversionType.Id;
                    }
                }
                else if (newTemplateType == null)
                {
                    // Reverting to untyped clears the list id only when the old type was "E".
                    if (room.TemplateType == "E")
                    {
                        room.EquipmentListTypeId = 0;
                    }
                    room.TemplateType = null;
                }
                else
                {
                    // Returning here skips the save. Templates earlier in the loop keep their
                    // in-memory changes.
                    return false;
                }
            }
            return this.Save(roomTemplates);
        }

        public bool CopyRoomDataFromTemplateToTemplate(RoomTemplate sourceRoomTemplate, RoomTemplate targetRoomTemplate)
        {
            return IsValidTemplateWithRoomData(sourceRoomTemplate) && IsValidTemplateWithRoomData(targetRoomTemplate) &&
                CopyRoomData(sourceRoomTemplate.Id, targetRoomTemplate.Id);
        }

        public bool CopyRoomDataFromRoomToTemplate(Room sourceRoom, RoomTemplate targetRoomTemplate)
        {
            return IsValidRoomDataRoom(sourceRoom) && IsValidTemplateWithRoomData(targetRoomTemplate) &&
                CopyRoomData(sourceRoom.Id, targetRoomTemplate.Id);
        }

        /// <summary>
        /// Room data can only be copied to or from a template that is untyped or "R".
        /// </summary>
        private bool IsValidTemplateWithRoomData(RoomTemplate template)
        {
            return template != null && (template.TemplateType == null || template.TemplateType == "R");
        }

        private bool IsValidRoomDataRoom(Room room)
        {
            // A source room qualifies only with a positive RdsType.
            return room != null && room.RdsType > 0;
        }

        private bool CopyRoomData(int sourceId, int targetId)
        {
            return executer.Query("SELECT copy_rfp(:fromRoomId, :toRoomId);").
                Arg("fromRoomId", sourceId).Arg("toRoomId", targetId).ExecuteNonQuery();
        }

        public IEnumerable<IConversionTypeOption> GetConversionTypeOptions(RoomTemplate roomTemplate)
        {
            var templateType = roomTemplate.TemplateType;

            // An untyped template may become "R" through RdsTypeOption, or "E" for any cached
            // equipment list type, one option each. Typed templates may only return to untyped.
            // Any other type gets no options.
            if (templateType == null)
            {
                var equipmentListTypeOptions = PossibleEquipmentListTypes()
                    .Select(template => new EquipmentListTypeOption(template));

                return new IConversionTypeOption[] { new RdsTypeOption() }.Concat(equipmentListTypeOptions);
            }

            if (templateType == "R" || templateType == "E")
            {
                return new IConversionTypeOption[] { new RoomTemplateTypeOption() };
            }

            return Enumerable.Empty<IConversionTypeOption>();
        }

        private bool CanConvertStandardTo(int roomTemplateId, IConversionTypeOption newType)
        {
            var newTemplateType = newType.TemplateType;

            switch (newTemplateType)
            {
                case "R":
                    // Becoming "R" requires that no RoomEquipmentType rows refer to this template.
                    return GetEquipmentListUsage(roomTemplateId).Count == 0;

                case "E":
                    // Becoming "E" requires that no room uses this template through RdsTemplateId,
                    // and that existing list usage fits the target list.
                    var filter = this.roomFilterBuilder
                        .Where(room => room.RdsTemplateId).In(new List<int> { roomTemplateId }).GetFilter();

                    if (this.roomBuilder.GetCount(filter) > 0)
                    {
                        return false;
                    }

                    return CanConvertToTargetEquipmentList(roomTemplateId, newType);
            }

            // A null or unknown target type never converts an untyped template. In Convert, a null
            // target then falls through to the revert branch.
            return false;
        }

        private IList<RoomEquipmentType> GetEquipmentListUsage(int roomTemplateId)
        {
            DbFilter filter = new DbFilterBuilder<RoomEquipmentType>()
                .Where(r => r.RoomTemplateId).In(new List<int> { roomTemplateId }).GetFilter();

            return roomEquipmentBuilder.GetItems(filter);
        }

        private bool SelectedTypeIsConvertibleTo(RoomTemplate roomTemplate, string newType)
        {
            var templateType = roomTemplate.TemplateType;

            // Direct moves between "R" and "E" are refused. Every other pair, including no change,
            // passes.
            if (templateType == "R" && newType == "E" ||
                templateType == "E" && newType == "R")
            {
                return false;
            }

            return true;
        }

        private IReadOnlyCollection<EquipmentListType> PossibleEquipmentListTypes()
        {
            return itemCache.Items<EquipmentListType>();
        }

        /// <summary>
        /// With no usage the answer is true. Otherwise all usage rows must share exactly one list
        /// type id, and it must equal the target option's Id. For example, ids {3,3} with target 3
        /// give true, while {3,4} or {3} with target 4 give false.
        /// </summary>
        private bool CanConvertToTargetEquipmentList(int roomTemplateId, IConversionTypeOption conversionType)
        {
            var equipmentList = GetEquipmentListUsage(roomTemplateId);
            if (equipmentList.Count == 0)
            {
                return true;
            }

            var listTypeIds = equipmentList.Select(template => template.EquipmentListTypeId).Distinct().AsList();

            bool allInSameList = listTypeIds.Count() == 1;
            bool allAreToSameListAsConversionType = listTypeIds.All(equipmentListId => equipmentListId == conversionType.Id);

            return allInSameList && allAreToSameListAsConversionType;
        }
    }
}
