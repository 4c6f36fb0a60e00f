/*
 * Reads and changes which equipment list types rooms carry, using the item cache for list types
 * and database functions for per-room changes. Each create, copy and delete method first
 * invalidates the rooms' cached RoomEquipmentTypes. It then runs one SELECT that calls a database
 * function once per listed room id, with the list type bound as a parameter. The template-grouped
 * CreateStandard overload splits rooms by template and delegates to the per-template overload.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services.EquipmentLists
{
    public sealed class EquipmentListService : IEquipmentListService
    {
        private readonly IItemCache itemCache;
        private readonly ISqlExecuter sqlExecuter;

        public EquipmentListService(IItemCache itemCache, ISqlExecuter sqlExecuter)
        {
            this.itemCache = itemCache;
            this.sqlExecuter = sqlExecuter;
        }

        /// <summary>
        /// ToList runs the permission check once per cached type at call time, not again on each
        /// later enumeration.
        /// </summary>
        public IEnumerable<EquipmentListType> GetAllForUser(IUserPermission user)
        {
            return itemCache.Items<EquipmentListType>()
                            .Where(eqType => user.CanEditList(eqType))
                            .ToList();
        }

        public bool RoomsHasAnyEquipmentLists(IEnumerable<Room> rooms)
        {
            // Room ids are joined straight into the SQL text. An empty room set has no lists,
            // so it returns false without a query.
            if (!rooms.Any())
            {
                return false;
            }
            var roomIds = string.Join(",", rooms.Select(r => r.Id));

            var i = sqlExecuter.ExecuteScalar<int>("select count(*) from room_equipment_type where room_id IN (" + roomIds + ");");

            // Any row for any of the rooms counts, whatever its list type.
            return i > 0;
        }

        /// <summary>
        /// The result is whatever ExecuteNonQuery reports for the whole statement, not a per-room
        /// outcome.
        /// </summary>
        public bool CreateUnique(IEnumerable<Room> rooms, EquipmentListType type)
        {
            InvalidateRoomEquipmentList(rooms);
            return sqlExecuter.ExecuteNonQuery(
                string.Format("SELECT create_unique_equipment(id, :type) FROM room WHERE id IN ({0})", string.Join(",", rooms.Select(i => i.Id))),
                new ParamDictionary
                {
                    {"type", type.Id}
                });
        }

        /// <summary>
        /// Every room in the set gets the same stdRoomId; the grouped overload further down
        /// supplies one id per template.
        /// </summary>
        public bool CreateStandard(int stdRoomId, EquipmentListType type, IEnumerable<Room> rooms)
        {
            InvalidateRoomEquipmentList(rooms);
            return sqlExecuter.ExecuteNonQuery(
                string.Format("SELECT create_inherited_equipment(id, :stdRoomId, :type) from room where id IN ({0})", string.Join(",", rooms.Select(i => i.Id))),
                new ParamDictionary
                {
                    {"stdRoomId", stdRoomId},
                    {"type", type.Id}
                });
        }

        /// <summary>
        /// Same shape as CreateStandard but calls create_dependent_equipment, again with one
        /// stdRoomId shared by all rooms.
        /// </summary>
        public bool CreateDerived(int stdRoomId, EquipmentListType type, IEnumerable<Room> rooms)
        {
            InvalidateRoomEquipmentList(rooms);
            return sqlExecuter.ExecuteNonQuery(
                string.Format("SELECT create_dependent_equipment(id, :stdRoomId, :type) from room where id IN ({0})", string.Join(",", rooms.Select(i => i.Id))),
                new ParamDictionary
                {
                    {"stdRoomId", stdRoomId},
                    {"type", type.Id}
                });
        }

        /// <summary>
        /// Each room's own standard_room_id comes from the join, and the equipment_list_type_id
        /// condition keeps only rooms that already have this list type; eid and type are both bound
        /// to type.Id.
        /// </summary>
        public bool CreateDerived(EquipmentListType type, IEnumerable<Room> rooms)
        {
            InvalidateRoomEquipmentList(rooms);
            return sqlExecuter.ExecuteNonQuery(
                string.Format("SELECT create_dependent_equipment(id, standard_room_id, :type) from room join room_equipment_type ON (room.id=room_equipment_type.room_id) WHERE equipment_list_type_id=:eid AND id IN ({0})", string.Join(",", rooms.Select(i => i.Id))),
                new ParamDictionary
                {
                    {"eid", type.Id},
                    {"type", type.Id}
                });
        }

        /// <summary>
        /// source.Id is the first argument and each target room id the second, so one source list
        /// is copied into every room in the set.
        /// </summary>
        public bool Copy(Room source, EquipmentListType type, IEnumerable<Room> rooms)
        {
            InvalidateRoomEquipmentList(rooms);
            return sqlExecuter.ExecuteNonQuery(
                string.Format("SELECT copy_equipment(:fromId, id, :type) from room where id IN ({0})", string.Join(",", rooms.Select(i => i.Id))),
                new ParamDictionary
                {
                    {"fromId", source.Id},
                    {"type", type.Id}
                });
        }

        public bool Delete(IEnumerable<Room> rooms, EquipmentListType type)
        {
            InvalidateRoomEquipmentList(rooms);
            return sqlExecuter.ExecuteNonQuery(
                string.Format("SELECT delete_equipment(id, :type) from room where id IN ({0})", string.Join(",", rooms.Select(i => i.Id))),
                new ParamDictionary
                {
                    {"type", type.Id}
                });
        }

        /// <summary>
        /// Only pairs that exist in room_equipment_type are deleted, so absent lists do not reach
        /// delete_equipment. Empty rooms or types give "IN (NULL)", which matches nothing.
        /// </summary>
        public bool DeleteIfExists(IEnumerable<Room> rooms, IEnumerable<EquipmentListType> types)
        {
            // Rooms are invalidated even when no matching pair exists and nothing is deleted.
            InvalidateRoomEquipmentList(rooms);
            var roomIds = string.Join(",", rooms.Select(i => i.Id.ToString()).DefaultIfEmpty("NULL"));
            var typesIds = string.Join(",", types.Select(i => i.Id.ToString()).DefaultIfEmpty("NULL"));
            return sqlExecuter.ExecuteNonQuery("SELECT delete_equipment(room_id, equipment_list_type_id) from room_equipment_type WHERE room_id IN (" + roomIds + ") AND equipment_list_type_id IN (" + typesIds + ")");
        }

        public bool CreateStandard(EquipmentListType type, IEnumerable<Room> rooms)
        {
            // Rooms are grouped by the RoomTemplateId of their entry for this list type; rooms A
            // and B on template 5 and C on template 7 lead to CreateStandard(5, type, [A, B]) and
            // CreateStandard(7, type, [C]).
            var group = from r in rooms
                        group r by r.GetRoomEquipmentType(type).RoomTemplateId;

            foreach (var i in group)
            {
                CreateStandard(i.Key, type, i);
            }

            // Per-group results are not combined; true comes back after the loop, also for an
            // empty room set.
            return true;
        }

        public IEnumerable<EquipmentListType> FilterApplicableEquipmentListTypes(IEnumerable<EquipmentListType> equipmentListTypes, IEnumerable<string> responsibilityCodes)
        {
            var all = new List<EquipmentListType>();
            var list = equipmentListTypes.AsList();
            if (list.Any())
            {
                // Types without responsibilities come first, then types sharing at least one code
                // with responsibilityCodes; types X {} and Y {EL} with codes [EL] give [X, Y].
                all.AddRange(list
                    .Where(type => type.Responsibilities.IsNullOrEmpty()));
                all.AddRange(list
                    .Where(type => type.Responsibilities.Intersect(responsibilityCodes).Any())
                    .AsList());
            }
            else
            {
                all.AddRange(list
                    .Where(type => type.Responsibilities.IsNullOrEmpty())
                    .AsList());
            }
            return all;
        }

        public int GetFirstEquipmentListsContainingArticle(int roomId, int articleId)
        {
            // Grouping by elt.id and ordering by the lowest position, LIMIT 1 picks the list
            // with the lowest position.
            const string sqlstm =
                "SELECT elt.id AS equipment_list_type_id, min(elt.position) " +
                "FROM occurrence o " +
                    "LEFT JOIN equipment_list_type elt ON (o.equipment_list_type_id = elt.id) " +
                "WHERE o.room_id = :room_id " +
                    "AND o.article_id = :article_id " +
                "GROUP BY elt.id " +
                "ORDER BY min(elt.position) " +
                "LIMIT 1;";
            var sqlArgs = new ParamDictionary { { "room_id", roomId }, { "article_id", articleId } };
            // A null scalar maps to -1, which callers receive when no list id comes back.
            return sqlExecuter.ExecuteScalar<int?>(sqlstm, sqlArgs) ?? -1;
        }

        /// <summary>
        /// Skips rooms whose RoomEquipmentTypes is null and invalidates the rest, so their cached
        /// lists are not read stale after the SQL that follows changes the rows.
        /// </summary>
        private void InvalidateRoomEquipmentList(IEnumerable<Room> rooms)
        {
            rooms.Where(r => r.RoomEquipmentTypes != null).ForEach(r => r.RoomEquipmentTypes.Invalidate());
        }
    }
}
