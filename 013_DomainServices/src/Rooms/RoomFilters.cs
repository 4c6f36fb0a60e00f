/*
 * Static factories of DbFilter conditions that narrow room queries by group type, named group,
 * level subtree, classification entries, project or articles. Most bind their values as named
 * parameters in a ParamDictionary. The classification and article filters instead splice entity
 * ids straight into the SQL text. Most fragments refer to the room alias, so the outer query must
 * name its room table that way.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;

namespace Domain.Services.Rooms
{
    public static class RoomFilters
    {
        public static DbFilter FilterByRoomGroupType(string projectId, int groupTypeId)
        {
            // Matches rooms whose level is in the project's room_function_structure and which
            // zone_room_map_view lists under the given zone type.
            const string condition = @"room.id IN (SELECT r.id FROM room_function_structure rfs JOIN room r ON (rfs.id=r.level)
                INNER JOIN zone_room_map_view zm ON (zm.id = r.id AND zm.zone_type_id = :groupTypeId)
                WHERE rfs.project_id = :projectId)";
            var parameters = new ParamDictionary();
            parameters["groupTypeId"] = groupTypeId;
            parameters["projectId"] = projectId;
            return new DbFilter(condition, parameters);
        }

        public static DbFilter FilterByGroup(string projectId, string groupTypeName, string groupName)
        {
            // Group membership is decided by the database function rooms_in_zone, given the type
            // name, group name and project.
            const string condition = "room.id IN (SELECT rooms_in_zone(:groupType, :groupName, :projectId))";
            var parameters = new ParamDictionary();
            parameters["groupType"] = groupTypeName;
            parameters["groupName"] = groupName;
            parameters["projectId"] = projectId;
            return new DbFilter(condition, parameters);
        }

        public static DbFilter FilterByLevel(int levelId)
        {
            // The helper table lists child levels, so the OR adds the level itself. For example,
            // levelId 5 matches rooms on level 5 plus those on any child_id stored with parent_id
            // 5.
            const string condition = "room.level IN (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id=:parent) OR room.level=:parent";
            var parameters = new ParamDictionary();

            parameters["parent"] = levelId;
            return new DbFilter(condition, parameters);
        }

        public static DbFilter FilterByClassificationEntries(IEnumerable<ClassificationEntry> classificationEntries)
        {
            // For example, entries 3 and 8 give "3, 8", which replaces every {0} below.
            var entryIds = string.Join(", ", classificationEntries.Select(e => e.Id));
            // Unions two sources. The first is rooms classified directly with an entry or any of
            // its descendants. The second is rooms of rfp_type 2 or 3 whose standard room has such
            // an entry under a classification type that is a room classification and not a status.
            var query = string.Format(@"SELECT room_id FROM room_classification WHERE classification_entry_id IN ({0}) OR classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({0}))" +
                                      @"UNION select r.id from room r JOIN standard_room sr ON (r.rfp_standard_room = sr.id) WHERE (r.rfp_type = '2' OR r.rfp_type = '3') AND sr.id IN (select src.standard_room_id from standard_room_classification src JOIN classification_type t ON(src.classification_type_id = t.id) WHERE t.is_status IS FALSE AND t.is_room_classification IS TRUE AND (src.classification_entry_id IN({0}) OR src.classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({0}))))",
                                      entryIds);
            // The room ids from the union query become an IN subquery on Room.Id.
            return DbFilter.For<Room>(f => f.Where(o => o.Id).In(query));
        }

        public static DbFilter FilterByClassificationEntry(ClassificationEntry classificationEntry)
        {
            // Wraps the single entry so it follows the same path as the list form.
            return RoomFilters.FilterByClassificationEntries(new[] {classificationEntry});
        }

        public static DbFilter FilterByProject(string id)
        {
            // Selects rooms whose level belongs to the given project.
            var condition = "room.level IN (SELECT id FROM room_function_structure WHERE project_id=:pid)";
            var parameters = new ParamDictionary();

            parameters.Add("pid", id);
            return new DbFilter(condition, parameters);
        }

        public static DbFilter FilterByArticleOccurrsIn(IList<Article> articles)
        {
            // Matches rooms where an occurrence of any of the given articles is recorded; article
            // ids are spliced in unparameterized.
            return new DbFilter(string.Format("room.id IN (SELECT room_id FROM occurrence WHERE article_id IN ({0}))", string.Join(",", articles.Select(a => a.Id))));
        }
    }
}
