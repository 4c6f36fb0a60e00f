/*
 * Holds room equipment logic shared by occurrence services. CreateUniqueEquipment calls a database
 * function for a room and an equipment type, and on success sets the room's matching status
 * attribute to CONNECTED. GetBestListToAddTo picks, from the cached equipment list types, the list
 * that best fits an article responsibility.
 */
namespace Services.Domain
{
    using EquipmentListType = global::Domain.EquipmentListType;
    using global::Domain;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;
    using Torvoza.Galtenix.Classes;
    using System.Collections.Generic;
    using System.Linq;
    using Room = global::Domain.Room;

    public class OccurrenceServiceCommonLogic
    {
        private readonly ISqlExecuter sqlExecuter;

        public OccurrenceServiceCommonLogic(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        public bool CreateUniqueEquipment(Room room, int type)
        {
            var allProperties = ItemPropertyMapperFactory.Create<Room>().GetAllDbProperties();

            // The type number selects the attribute: type 3 looks for the property with StringId
            // equipment_status_code_3. If no such property exists, the method returns false before
            // any database call.
            var attrDef = allProperties.FirstOrDefault(x => x.StringId == $"equipment_status_code_{type}");

            if (attrDef == null)
            {
                return false;
            }

            // Sends the room id and the type as named parameters; the boolean returned by the
            // executer becomes the method's result.
            var queryResult = sqlExecuter.ExecuteNoneQuery(
                @"SELECT create_unique_equipment(:id, :type) AS success",
                new Dictionary<string, object> {
                { "id", room.Id },
                { "type", (int)type }
        });


            if (queryResult)
            {
                // The attribute is changed only after the database call reports success.
                var attr = room.GetAttribute(attrDef);
                attr.LoadValue(EquipmentStatus.CONNECTED);

            }

            return queryResult;
        }

        public EquipmentListType GetBestListToAddTo(Room room, string articleResp)
        {
            // Lists for which the room's equipment type is STANDARD are dropped.
            var possibleLists =
                ProjectBase
                .CurrentInstance
                .Cache
                .Items<EquipmentListType>()
                .Where(
                    l => room.GetEquipmentType(l.Id) != Torvoza.Galtenix.Classes.Item.Room.Type.STANDARD
                )
                .ToList();


            // Among lists that name the responsibility, the one with the fewest responsibilities
            // wins, and ties go to the lowest Position. For example, if lists with 3 and 1
            // responsibilities both contain it, the list with 1 is picked. If no list names it,
            // the first list with no responsibilities is used, and otherwise null.
            var bestList = possibleLists
                .Where(list => list.Responsibilities.Contains(articleResp))
                .OrderBy(list => list.Responsibilities.Count())
                .ThenBy(list => list.Position)
                .FirstOrDefault() ??
            possibleLists.FirstOrDefault(l => l.Responsibilities.Any() == false);

            return bestList;
        }
    }
}
