/*
 * Runs the SQL behind the project status reports and maps each row onto a result class by column
 * alias. Every report except the user activity list is limited to the current project through the
 * projectId argument. The area report is turned from flat rows into a tree. The key/value summary
 * is put together from separate queries, and the equipment and system parts are left out when the
 * user lacks read rights for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services.Reports
{

    /// <summary>  
    /// Reports about the status of the project
    /// </summary>
    class SummaryReports : ISummaryReports
    {
        private readonly ISqlExecuter executer;

        private readonly IProject project;

        private readonly IUserPermission userPermission;

        public SummaryReports(ISqlExecuter executer, IProject project, IUserPermission userPermission)
        {
            this.executer = executer;
            this.project = project;
            this.userPermission = userPermission;
        }

        public IEnumerable<FunctionArea> AreaByFunction()
        {
            var query = @"
SELECT s.id AS Id, s.project_id AS ProjectId ,s.no AS Number, s.name AS Name, s.parent AS Parent, s.sum_programmed AS ProgrammedSumOfArea, s.sum_aqtual AS ActualSumOfArea, rfs.color AS Color, no_rooms AS NumberOfRooms 
FROM level_sqm_sum s 
INNER JOIN room_function_structure rfs ON s.id = rfs.id
AND s.project_id = :projectId";

            // Each row carries its Parent id, and rows are kept flat here until BuildTree nests
            // them.
            var flatList = this.executer.Query(query)
                .Arg("projectId", this.project.Id)
                .Read<FunctionArea>()
                .AsList();

            // Areas whose Parent is 0 form the top level of the tree.
            return this.BuildTree(flatList, 0);
        }

        public IEnumerable<KeyValuePair<string, decimal>> ProjectSummaryValues()
        {
            string query =
                "SELECT key, value FROM (" + this.GetClientSqlQuery() + ") keyValues WHERE value > 0";

            // The outer WHERE drops every pair whose value is zero or NULL. For example, the
            // gross/net factor, which is NULL when its divisor sums to 0, never reaches the
            // caller.
            return this.executer.Query(query)
                .Arg("projectId", this.project.Id)
                .Read<KeyValuePair<string, decimal>>()
                .AsList();
        }

        public IEnumerable<AreaAndRoomCountForGroup> AreaAndRoomCountByGroup()
        {
            var query = @"
SELECT COUNT(zm.*) AS NumberOfRooms, SUM(r.programmed_sqm) AS ProgrammedSumOfArea, zm.zone AS Group, zm.zone_type AS Grouping, z.color AS Color
FROM zone_room_map_view zm 
INNER JOIN zone z ON zm.zone = z.name AND zm.zone_type = z.zone_type
INNER JOIN room r ON r.id = zm.id AND r.deleted = false
INNER JOIN room_function_structure rfs ON r.level = rfs.id AND rfs.project_id = :projectId
GROUP BY zm.zone_type, zm.zone, z.color 
ORDER BY zm.zone_type, zm.zone";
            // Returns one row per zone type and zone. Each row counts the non-deleted rooms on a
            // level of this project and sums their programmed area, and rows are ordered by zone
            // type then zone.
            return this.executer.Query(query)
                .Arg("projectId", this.project.Id)
                .Read<AreaAndRoomCountForGroup>()
                .AsList();
        }

        /// <summary>
        /// Returns at most 15 non-group users that have a first or last name. Users with a session
        /// on the current database come first as Online, and the rest follow by latest login, with
        /// never-logged-in users last. This query takes no project argument.
        /// </summary>
        public IEnumerable<UserActivity> GetUserActivities()
        {
            var query = @"
SELECT DISTINCT u.username as Username, first_name as FirstName, last_name as LastName, pguser.usename is not null as Online, (SELECT max(login_time) FROM user_log l WHERE l.username=u.username ) as LastLogin 
FROM users u 
LEFT JOIN pg_stat_activity pguser ON (username = usename AND datname = current_database()) 
WHERE u.is_usergroup IS FALSE 
AND (u.first_name||u.last_name) IS NOT NULL 
ORDER BY Online desc, LastLogin DESC NULLS last 
LIMIT 15";
            return
                this.executer.Query(
                    query)
                    .Read<UserActivity>()
                    .AsList();
        }

        /// <summary>
        /// Login days are truncated to dates and counted per day and user. The logins are limited
        /// to the last numberOfDays days and this project, and each is joined to a day series that
        /// spans the last 30 days.
        /// </summary>
        public IEnumerable<UniqueLogin> GetUniqueLogins(int numberOfDays)
        {
            var query = @"
WITH last_30_days(day) AS (
    SELECT date_trunc('day', dd)::date
    FROM generate_series( (current_date - 30)::timestamp, current_date::timestamp, '1 day'::interval) dd
),
logins_last_30_days(project_id,username,client,login) AS (
    SELECT project_id, username, client, date_trunc('day', login_time)::date
    FROM user_log
    WHERE login_time > current_date - :numberOfDays 
        AND project_id = :projectId
)
SELECT d.day, l.username, count(login) as NumberOfLogins 
FROM logins_last_30_days l
LEFT OUTER JOIN last_30_days d ON l.login = d.day
GROUP BY d.day, username, login
ORDER BY d.day, username";
            return
                this.executer.Query(
                    query)
                    .Arg("numberOfDays", numberOfDays)
                    .Arg("projectId", this.project.Id)
                    .Read<UniqueLogin>()
                    .AsList();
        }

        /// <summary>
        /// Every root function level of the project is crossed with statuses 0 to 3, so each root
        /// always gets four rows. Each row counts the distinct non-deleted rooms of that rfp_type
        /// on the root or on a level under it through the tree helper. COALESCE turns a status with
        /// no rooms into 0.
        /// </summary>
        public IEnumerable<RdsStatusType> GetRdsStatusSummary()
        {
            var query = @"
WITH rds_types_cross_functions AS (
    WITH all_types as (
        SELECT * 
        FROM generate_series(0, 3) type_status
    ) 
    SELECT rfs.id AS root_function, full_room_level_no(rfs.id) AS full_no, rfs.*, type_status
    FROM all_types AS t, room_function_structure AS rfs
    WHERE rfs.parent IS null
        AND rfs.project_id = :projectId
),
rooms_count_pr_root_level_and_rds_type AS (
    SELECT r.rfp_type::int, fs.id as root_function, COUNT(DISTINCT r.id)
    FROM room r, room_function_structure fs 
    LEFT JOIN room_function_structure_tree_helper th ON (fs.id = th.parent_id) 
    WHERE (r.level = fs.id or r.level = th.child_id) 
        AND r.deleted IS false 
        AND fs.parent IS null
        AND fs.project_id = :projectId
    GROUP BY r.rfp_type::int, root_function
)
SELECT rds_types.full_no AS Id, rds_types.name AS Name, rds_types.color AS Color, rds_types.type_status AS Status, COALESCE(rc.count, 0) AS NumberOfRooms
FROM rds_types_cross_functions AS rds_types 
LEFT JOIN rooms_count_pr_root_level_and_rds_type rc ON (rc.rfp_type = rds_types.type_status AND rds_types.root_function = rc.root_function)
ORDER BY Id, Name, Status";

            return this.executer.Query(query)
                .Arg("projectId", this.project.Id)
                .Read<RdsStatusType>()
                .AsList();
        }

        /// <summary>
        /// Each root level is crossed with every equipment list type and statuses 0 to 3. Statuses
        /// 1 to 3 count the room_equipment_type rows of that type under the root. Status 0 is the
        /// root's room total minus all rows for that list, so 10 rooms with 4 rows for a list give
        /// 6.
        /// </summary>
        public IEnumerable<EquipmentListUsageStatus> GetEquipmentListUsageStatus()
        {
            var query = @"
WITH list_types_cross_type AS ( 
    WITH all_types AS ( 
        SELECT * 
        FROM Generate_series(0, 3) type_status
    ) 
    SELECT rfs.id  AS root_function, elt.id   AS elt_id, elt.NAME AS equipment_list_name, type_status 
    FROM   all_types t, equipment_list_type elt, room_function_structure rfs 
    WHERE  rfs.parent IS NULL
           AND rfs.project_id = :projectId
), 
rooms_with_root_level AS ( 
    SELECT DISTINCT r.id  AS room_id, fs.id AS root_function 
    FROM room r, room_function_structure fs 
    LEFT JOIN room_function_structure_tree_helper th ON ( fs.id = th.parent_id) 
    WHERE ( r.level = fs.id OR r.level = th.child_id) 
        AND r.deleted IS false 
        AND fs.parent IS NULL 
        AND fs.project_id = :projectId
), 
room_lists AS ( 
    SELECT   equipment_list_type_id, type, l.root_function, count(*) 
    FROM     room_equipment_type ret 
    JOIN     rooms_with_root_level l ON (l.room_id = ret.room_id) 
    GROUP BY equipment_list_type_id, type, l.root_function
), 
room_list_members AS ( 
    SELECT equipment_list_type_id, l.root_function, count(*) 
    FROM room_equipment_type ret 
    JOIN rooms_with_root_level l ON (l.room_id = ret.room_id) 
    GROUP BY equipment_list_type_id, l.root_function
), 
room_counts AS ( 
    SELECT root_function, count(*) AS total_rooms 
    FROM rooms_with_root_level 
    GROUP BY root_function 
) 
SELECT full_room_level_no(rfs.id) AS Id, 
       rfs.name                   AS Name, 
       rfs.color                  AS Color, 
       elt.equipment_list_name    AS EquipmentList, 
       elt.type_status            AS Status, 
       CASE 
            WHEN elt.type_status = 0 THEN COALESCE(c.total_rooms, 0) - COALESCE(ret_total.count, 0)
            ELSE COALESCE(ret.count,0) 
       END AS NumberOfRooms 
FROM   list_types_cross_type elt 
JOIN   room_function_structure rfs ON (rfs.id = elt.root_function) 
LEFT JOIN room_lists ret ON (elt.elt_id = ret.equipment_list_type_id 
                             AND elt.type_status = ret.type 
                             AND elt.root_function = ret.root_function) 
LEFT JOIN room_list_members ret_total ON (elt.elt_id = ret_total.equipment_list_type_id 
                                          AND elt.root_function = ret_total.root_function) 
LEFT JOIN room_counts c ON (c.root_function = elt.root_function) 
WHERE rfs.project_id = :projectId
ORDER BY Id, Name, EquipmentList, Status
"; 

            return this.executer.Query(query)
                .Arg("projectId", this.project.Id)
                .Read<EquipmentListUsageStatus>()
                .AsList();
        }


        /// <summary>
        /// Each call keeps the rows whose Parent equals the given id and then fills every kept
        /// row's Children from the remaining rows. For example, A(1, parent 0), B(2, parent 1) and
        /// C(3, parent 2) give [A], then A gets [B] and B gets [C].
        /// </summary>
        private List<FunctionArea> BuildTree(List<FunctionArea> flatList, int parent)
        {
            var ret = flatList.Where(x => x.Parent == parent).ToList();
            foreach (var functionArea in ret)
            {
                // A row that names itself as parent is not descended into, and its Children stay
                // unset.
                if (functionArea.Parent != functionArea.Id)
                {
                    // The rows taken at this level are removed before recursing, so they cannot be
                    // picked again lower down.
                    functionArea.Children = this.BuildTree(flatList.Except(ret).ToList(), functionArea.Id);
                }
            }

            return ret;
        }

        private string GetClientSqlQuery()
        {
            // The room part is always present. The equipment and system parts may come back empty
            // and are then dropped by JoinQueries.
            return this.JoinQueries(this.GetRoomAreasAndCountSql(), this.GetEquipmentCountSql(), this.GetSystemCountSql());
        }

        private string GetRoomAreasAndCountSql()
        {
            // The two parallel UNNEST arrays pair each language key with the value at the same
            // position. Only top-level rows of the project are summed. A factor is rounded to two
            // places, for example gross 1200 over net 1000 gives 1.20.
            return @"
SELECT
   UNNEST(ARRAY[
       'LANG_PROGRAMMED_AREAS_COLON_GROSS_AREA',
       'LANG_PROGRAMMED_AREAS_COLON_NET_AREA',
       'LANG_PROGRAMMED_AREAS_COLON_GROSS_NET_FACTOR',
       'LANG_DESIGNED_AREAS_COLON_GROSS_AREA',
       'LANG_DESIGNED_AREAS_COLON_NET_AREA',
       'LANG_DESIGNED_AREAS_COLON_GROSS_NET_FACTOR',
       'LANG_WEB_SUMMARY_ROOM_COUNT'
   ]) AS key,
   UNNEST(ARRAY[
       ROUND(SUM(gross_area)),
       ROUND(SUM(sum_programmed)),
       CASE WHEN SUM(sum_programmed) = 0 THEN NULL ELSE ROUND(SUM(gross_area) / SUM(sum_programmed), 2) END,
       ROUND(SUM(designed_gross_area) + SUM(sum_designed_gross_area)),
       ROUND(SUM(sum_aqtual)),
       CASE WHEN SUM(sum_aqtual) = 0 THEN NULL ELSE ROUND((SUM(designed_gross_area) + SUM(sum_designed_gross_area)) / SUM(sum_aqtual), 2) END,
       SUM(no_rooms)
   ]) AS value 
FROM level_sqm_sum WHERE parent IS null AND project_id = :projectId";
        }

        private string GetEquipmentCountSql()
        {
            // Without equipment read rights this part yields no rows at all rather than zero
            // counts.
            if (!this.userPermission.EquipmentRights.HasReadPermission())
            {
                return string.Empty;
            }

            return @" 
    SELECT 'LANG_WEB_SUMMARY_ARTICLE_COUNT' AS key,
    COUNT(*) AS value
    FROM article_table
UNION ALL
    SELECT 'LANG_WEB_SUMMARY_OCCURRENCE_COUNT' AS key,
    SUM(quantity) AS value
    FROM occurrence
    WHERE project_id = :projectId";
        }

        private string GetSystemCountSql()
        {
            // Without system read rights the system count is left out of the summary.
            if (!this.userPermission.SystemRights.HasReadPermission())
            {
                return string.Empty;
            }

            return @" 
SELECT 'LANG_WEB_SUMMARY_SYSTEM_COUNT' AS key,
COUNT(*) AS value
FROM system
WHERE project_id = :projectId";
        }

        private string JoinQueries(params string[] queries)
        {
            // Empty parts are filtered out before joining, so the result never holds an empty
            // branch around UNION ALL.
            return string.Join("\nUNION ALL\n", queries.Where(s => !s.IsNullOrEmpty()));
        }
    }

    /// <summary>
    /// Holds one row of the unique login report, filled by column alias.
    /// </summary>
    public class UniqueLogin
    {
        /// <summary>  
        /// type DATE
        /// </summary>
        public DateTime Day { get; internal set; }

        /// <summary>  
        /// type CHARACTER VARYING
        /// </summary>
        public string Username { get; internal set; }

        /// <summary>
        /// Holds the count of logins for this user on this day.
        /// </summary>
        public int NumberOfLogins { get; internal set; }
    }

    /// <summary>
    /// Holds one row of the user activity report. Online is true when the user has a session on the
    /// current database.
    /// </summary>
    public sealed class UserActivity
    {
        /// <summary>  
        /// type CHARACTER VARYING
        /// </summary>
        public string UserName { get; internal set; }

        /// <summary>  
        /// type CHARACTER VARYING
        /// </summary>
        public string FirstName { get; internal set; }

        /// <summary>  
        /// type CHARACTER VARYING
        /// </summary>
        public string LastName { get; internal set; }

        /// <summary>  
        /// type TIMESTAMP WITH TIME ZONE
        /// </summary>
        public DateTime? LastLogin { get; internal set; }

        /// <summary>  
        /// type BOOLEAN
        /// </summary>
        public bool Online { get; internal set; }
    }
}
