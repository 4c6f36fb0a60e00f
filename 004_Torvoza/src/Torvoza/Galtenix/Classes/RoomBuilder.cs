/*
 * Builds the attribute catalogue for a project's rooms, together with the SQL FROM, WHERE and
 * ORDER BY pieces its base builder uses to load them. The constructor sets the filter and the sort
 * order. BuildAttributes then assembles the fixed room columns and adds one or more attributes per
 * row of several configuration tables (description fields, function-structure levels, zone types,
 * measurement types, RFP fields and finish flags) and per cached equipment list. As a side effect
 * it writes FromPart from the function-structure levels it finds. Status and equipment blocks are
 * added only when the current user's matching rights value is below 4, and AfterNewCreated zeroes
 * the measure fields of a new room.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Domain;
using Infrastructure.Preferences;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.Units;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Room-specific DbItemBuilder; instances come only from NewInstance because the constructor is
    /// private.
    /// </summary>
    public class RoomBuilder : DbItemBuilder<Classes.Item.Room>
    {
        /// <summary>
        /// Column aliases shared across the builder; ROOM_ATTRIBUTE_ID and NAME also serve as
        /// column keys when configuration rows are read below, so renaming them changes those
        /// lookups too.
        /// </summary>
        public const string ROOM_ATTRIBUTE_ID = "id";
        public const string ROOM_ATTRIBUTE_FULL_NAME = "full_name";
        public const string NAME = "name";
        public const string ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER = "room_func_no";
        public const string PROGRAMMED_AREA = "programmed_sqm";
        public const string GEO_ROOM_NO = "arcitect_no";
        /// <summary>
        /// Supplies the area and length unit types attached to the measure attributes in
        /// BuildAttributes.
        /// </summary>
        private readonly IPreferenceManager preferenceManager;

        ///<summary>
        /// Constructor
        /// Standard constructor
        ///
        /// <param name="project">Project</param>
        ///</summary>
        private RoomBuilder(ProjectBase project, IPreferenceManager preferenceManager)
            : base(project)
        {
            this.preferenceManager = preferenceManager;
            // The filter names the alias room_function_0, which exists only once BuildAttributes
            // has written FromPart from at least one function-structure level. It keeps rooms
            // whose top-level structure entry (parent IS NULL) has the bound project id and which
            // are not marked deleted.
            WherePart = " WHERE room_function_0.project_id=:pno AND room.deleted IS FALSE AND room_function_0.parent IS NULL";
            // Rows are sorted by the room function number attribute declared in BuildAttributes.
            OrderByAttributeId = ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER;
            // Binds :pno in WherePart to the number of ProjectBase.CurrentInstance.
            WhereParams.Add("pno", ProjectBase.CurrentInstance.Number);
        }

        /// <summary>
        /// Creates a new room factory.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="preferenceManager"></param>
        /// <returns></returns>
        public static RoomBuilder NewInstance(ProjectBase project, IPreferenceManager preferenceManager)
        {
            // The only way to obtain a builder, since the constructor is private.
            return new RoomBuilder(project, preferenceManager);
        }

        ///<summary>
        /// BuildAttributes
        ///
        ///<returns>List of DbAttributeDefinition</returns>
        ///</summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            // The order of additions matters: everything added before the group loop further down
            // lands in the names-and-numbers group, and every attribute added after it sets its
            // own group. The method also writes FromPart, which WherePart depends on, and throws
            // when no function levels exist.
            var attributes = new List<DbAttributeDefinition>();

            // Buildin attributes.
            DbAttributeDefinition dbDefinition = new DbSerialAttributeDefinition(Language.Language.GetLang("LANG_ROOM_ID"), "room", ROOM_ATTRIBUTE_ID);
            // Serial id column of the room table, the first entry in the list.
            attributes.Add(dbDefinition);

            // Room function number, the sort key set in the constructor, marked as a returning
            // attribute.
            dbDefinition = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ROOM_FUNC_NO"), "room", ROOM_ATTRIBUTE_ROOM_FUNCTION_NUMBER, true, false, new AttributeType(AttributeDataType.StringAttribute))
            {
                LabelDescription =
                    Language.Language.GetLang("LANG_UNIQUE_NUMBER_THAT_ALWAYS_HAS_A_VALUE_IN_GALTENIX"),
                IsReturningAttribute = true
            };
            attributes.Add(dbDefinition);

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), "room", GEO_ROOM_NO, false, true, new AttributeType(AttributeDataType.StringAttribute)));

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ROOMNAME"), "room", NAME, false, true, new AttributeType(AttributeDataType.StringAttribute)));

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ROOM_DESCRIPTION"), "room", "description", false, true, new AttributeType(AttributeDataType.StringAttribute)));

            // Name and description joined by a comma: name 'Office' with description 'North' gives
            // 'Office, North'. With a NULL description, ', '||NULL is NULL, so COALESCE turns it
            // into '' and the result is 'Office'.
            dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_ROOM_NAME_AND_DESCRIPTION"), "COALESCE(room.name,'')||COALESCE(', '||room.description,'')", ROOM_ATTRIBUTE_FULL_NAME, new AttributeType(AttributeDataType.StringAttribute))
            {
                LabelDescription =
                    Language.Language.GetLang("LANG_THE_ROOM_NAME_CONCATINATED_WITH_THE_ROOM_NAME_DESCRIPTION"),
                IsReturningAttribute = true,
                IsDefaultIncludedInLoad = true
            };
            attributes.Add(dbDefinition);

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_DRAWING_NAME"), "room", "drawing_name", false, true, new AttributeType(AttributeDataType.StringAttribute)));

            // Returns drawing_name when it holds text; when it is NULL or empty, falls back to the
            // name followed by ', description', as in full_name.
            dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_NAME_ON_DRAWING_OR_ROOM_NAME_AND_DESCRIPTION"), "CASE WHEN COALESCE(room.drawing_name,'')='' THEN room.name||COALESCE(', '||room.description,'') ELSE room.drawing_name END", "drawing_name_or_full_name", new AttributeType(AttributeDataType.StringAttribute))
            {
                LabelDescription =
                    Language.Language.GetLang("LANG_IF_THE_ROOM_HAS_A_VALUE_IN_NAME_ON_DRAWING_THIS_VALUE_IS_RETURNED"),
                IsReturningAttribute = true
            };
            attributes.Add(dbDefinition);

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_USERROOMNO"), "room", "user_room_no", false, true, new AttributeType(AttributeDataType.StringAttribute)));

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_DRAWING_NO_LONG"), "room", "drawing_no", false, true, new AttributeType(AttributeDataType.StringAttribute)));

            // Level holds the id of the room_function_structure entry the room sits under; the
            // FROM clause built below joins through it.
            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_LEVELID"), "room", "level", true, false, new AttributeType(AttributeDataType.IntegerAttribute)));

            // Every configurable room description field becomes one attribute, ordered by position
            // and then name. If the query fails, the loop is skipped and only the fixed attributes
            // remain in this section.
            var rsRoomDescriptionField = CSQLQuery.ExecuteQuery("SELECT * FROM room_description_field ORDER BY position,name", null, ExecuteMethod.ToTable, ErrorHandling.UI);

            if (rsRoomDescriptionField.Success)
            {
                foreach (DataRow row in rsRoomDescriptionField)
                {
                    string fieldName = row[NAME].ToString();
                    // The alias is built from the field's id, so id 7 gives room_description_7.
                    // The same alias names the joined room_description table and the bind
                    // parameter, and JoinParameters binds that parameter to the field name, so the
                    // join picks this room's row with that name.
                    string fieldAlias = "room_description_{0}".FormatWith(row[ROOM_ATTRIBUTE_ID].ToInt());
                    var roomDescription = new RoomDescriptionExternalAttributeDefinition(fieldName, fieldAlias, "value", (bool)row["read_only"], new AttributeType(AttributeDataType.StringAttribute))
                    {
                        RoomDescriptionName = fieldName,
                        FromPart = "room_description {0} ON ({0}.room=room.id AND {0}.name=:{0})".FormatWith(fieldAlias),
                        JoinParameters = new Dictionary<string, object> { { fieldAlias, fieldName } }
                    };

                    attributes.Add(roomDescription);
                }
            }
            // Closed whether or not the query succeeded.
            rsRoomDescriptionField.Close();

            attributes.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_NOTE"), "room", "room_note", false, true, new AttributeType(AttributeDataType.StringAttribute)));

            var roomLabelGroup = Language.Language.GetLang("LANG_NAMES_AND_NUMBERS");
            // Puts every attribute added so far, including the description fields, into one group.
            // Attributes added after this loop are not touched by it, which is why each of them
            // sets AttributeGroup itself.
            foreach (var attribute in attributes)
            {
                attribute.AttributeGroup = roomLabelGroup;
            }

            var roomFuncGroup = Language.Language.GetLang("LANG_FUNCTIONAL_LOCATION");
            // The function is applied to room_fs, the structure entry that the room's level points
            // at; it is joined in the FromPart built below.
            dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_FULL_FUNCTION_LOCATION"), "full_room_level_no_and_name(room_fs.id)", "full_room_level_no_and_name", new AttributeType(AttributeDataType.StringAttribute))
            {
                LabelDescription =
                    Language.Language.GetLang("LANG_NUMBERS_AND_NAMES_OF_THE_FUNCTIONS_THAT_THE_ROOM_BELONGS_TO")
            };
            attributes.Add(dbDefinition);
            dbDefinition.AttributeGroup = roomFuncGroup;

            // Reuses the variable for the project's function-structure level names, ordered by no.
            // Row order defines depth, so the first row becomes room_function_0.
            rsRoomDescriptionField = CSQLQuery.ExecuteQuery("SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no", new object[] { Project.Number });
            var currNo = 0;
            string joinClause = string.Empty, joinClauseSqlName = string.Empty;
            if (rsRoomDescriptionField.Success)
            {
                foreach (DataRow row in rsRoomDescriptionField)
                {
                    string fieldName = row[NAME].ToString();
                    // The alias follows the loop counter, not a row id, so depths 0, 1 and 2 get
                    // room_function_0, room_function_1 and room_function_2.
                    string fieldAlias = "room_function_{0}".FormatWith(currNo);
                    // Two attributes per level, its number and its name, both read from that
                    // level's alias.
                    var rfsName = new DbSelectAttributeDefinition("{0} - {1}".FormatWith(fieldName, Language.Language.GetLang("LANG_NUMBER")), "{0}.no".FormatWith(fieldAlias), "{0}_no".FormatWith(fieldAlias), new AttributeType(AttributeDataType.StringAttribute))
                    {
                        AttributeGroup = roomFuncGroup
                    };
                    attributes.Add(rfsName);
                    rfsName = new DbSelectAttributeDefinition("{0} - {1}".FormatWith(fieldName, Language.Language.GetLang("LANG_NAME")), "{0}.name".FormatWith(fieldAlias), "{0}_name".FormatWith(fieldAlias), new AttributeType(AttributeDataType.StringAttribute))
                    {
                        AttributeGroup = roomFuncGroup
                    };
                    attributes.Add(rfsName);

                    // The first level starts the join chain, each later level is left-joined as a
                    // child of the previous one, and the room may sit at any of them. With three
                    // levels the chain is room_function_0 LEFT JOIN room_function_1 ON
                    // room_function_0.id=room_function_1.parent LEFT JOIN room_function_2 ON
                    // room_function_1.id=room_function_2.parent. The condition is
                    // room.level=room_function_0.id OR room.level=room_function_1.id OR
                    // room.level=room_function_2.id.
                    if (currNo == 0)
                    {
                        joinClauseSqlName = "room_function_structure {0}".FormatWith(fieldAlias);
                        joinClause = "room.level={0}.id".FormatWith(fieldAlias);
                    }
                    else
                    {
                        string prevFieldAlias = "room_function_{0}".FormatWith(currNo - 1);
                        joinClauseSqlName += " LEFT JOIN room_function_structure {0} ON ({1}.id={0}.parent) ".FormatWith(fieldAlias, prevFieldAlias);
                        joinClause += " OR room.level={0}.id".FormatWith(fieldAlias);
                    }
                    // Advanced only after both branches, so the previous alias computed in the
                    // else branch is always the level just before.
                    currNo++;
                }
            }
            rsRoomDescriptionField.Close();

            if (!string.IsNullOrEmpty(joinClauseSqlName))
            {
                // Rooms join the level chain through the OR condition, and room_fs is joined again
                // on room.level for the full function location attribute above.
                FromPart = " FROM {0} JOIN room ON ({1}) JOIN room_function_structure room_fs ON (room_fs.id=room.level) ".FormatWith(joinClauseSqlName, joinClause);
            }
            else
            {
                // Without any level rows there is neither a room_function_0 alias for WherePart
                // nor a FROM clause, so the build stops here. A failed query ends the same way,
                // because it also leaves joinClauseSqlName empty.
                throw new GaltenixException(
                    "No room function types defined. Please define at least one room function depth in the administration module.");
            }

            // For each zone type, returns all zone names of that type as an array, plus two counts
            // used to decide whether the type has RFP data.
            var rs = CSQLQuery.ExecuteQuery(@"SELECT *, array(SELECT name FROM  zone where zone_type=zone_type.name) as zones, 
                (select count(*)::int FROM rfp_zone_view WHERE rfp_zone_view.type=zone_type.name) as rfp_fields,  
                (select count(*)::int FROM zone_std_room_map WHERE zone_std_room_map.zone_type=zone_type.name) as std_zones
                FROM zone_type ORDER BY name", null, ExecuteMethod.ToTable, ErrorHandling.UI);
            var zoneNameGroup = Language.Language.GetLang("LANG_ZONES");
            if (rs.Success)
            {
                foreach (DataRow row in rs)
                {
                    string fieldName = row[NAME].ToString();
                    // Aliases derive from the zone type's id, so id 4 gives room_zone_4,
                    // room_zone_4_room and room_zone_4_std_room.
                    string fieldAlias = "room_zone_{0}".FormatWith(row[ROOM_ATTRIBUTE_ID].ToInt());
                    string aliasStdRoom = "{0}_std_room".FormatWith(fieldAlias);
                    string aliasRoom = "{0}_room".FormatWith(fieldAlias);
                    // Prefers the zone mapped directly to the room and falls back to the zone
                    // mapped to the room's RFP standard room.
                    string col = "COALESCE({0}.zone, {1}.zone)".FormatWith(aliasRoom, aliasStdRoom);
                    // Both map tables are matched on zone type through one parameter named after
                    // the alias; JoinParameters below binds it to the type name.
                    string fromPart = "zone_std_room_map {1} ON ({1}.room=room.rfp_standard_room and {1}.zone_type = :{2}) LEFT JOIN zone_room_map {0} ON ({0}.room = room.id and {0}.zone_type = :{2})".FormatWith(aliasRoom, aliasStdRoom, fieldAlias);
                    // True when at least one RFP zone view row or standard room mapping exists for
                    // this type: counts 0 and 2 give true, 0 and 0 give false.
                    bool hasRfp = row["rfp_fields"].ToInt() > 0 || row["std_zones"].ToInt() > 0;
                    // The zones column must arrive as a string array, otherwise this cast throws.
                    var zone = new RoomZoneAttributeDefinition(fieldName, fieldAlias, col, hasRfp, ((string[])row["zones"]).ToList())
                    {
                        FromPart = fromPart,
                        JoinParameters = new Dictionary<string, object> { { fieldAlias, fieldName } },
                        AttributeGroup = zoneNameGroup
                    };
                    attributes.Add(zone);
                }
            }
            rs.Close();

            var areaGroup = Language.Language.GetLang("LANG_SQMS_AND_MEASURES");
            // Area attributes carry the unit currently chosen in the preference manager.
            DbAttributeDefinition area = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_PROG_SQM_LONG"), "room", PROGRAMMED_AREA, false, false, new AttributeType(AttributeDataType.FloatAttribute, preferenceManager.GetCurrentAreaUnitType()))
            {
                AttributeGroup = areaGroup
            };
            attributes.Add(area);

            area = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_ACTUAL_SQM"), "room", "actual_sqm", false, false, new AttributeType(AttributeDataType.FloatAttribute, preferenceManager.GetCurrentAreaUnitType()))
            {
                AttributeGroup = areaGroup
            };
            attributes.Add(area);

            // Positive when the designed area exceeds the programmed area, e.g. 110 - 100 = 10.
            area = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_DESIGNED_DASH_PROGRAMMED"), "(actual_sqm - programmed_sqm)", "diff_designed_programmed", new AttributeType(AttributeDataType.FloatAttribute, preferenceManager.GetCurrentAreaUnitType()))
            {
                AttributeGroup = areaGroup
            };
            attributes.Add(area);

            // Percent deviation: 110 actual against 100 programmed gives ((110/100)-1)*100 = 10. A
            // zero on either side yields 0 rather than a division by zero.
            area = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_DESIGNED_DASH_PROGRAMMED_PERCENT"), "(CASE WHEN programmed_sqm = 0 OR actual_sqm = 0 THEN 0 ELSE ((actual_sqm / programmed_sqm) -1) * 100 END)", "diff_designed_programmed_pst", new AttributeType(AttributeDataType.PercentageAttribute))
            {
                AttributeGroup = areaGroup
            };
            attributes.Add(area);

            // Height and circumference use the current length unit instead of the area unit.
            var height = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_TREATMENT_HEIGHT"), "room", "treatment_height", false, false, new AttributeType(AttributeDataType.HeightLengthAttribute, preferenceManager.GetCurrentLengthUnitType()))
            {
                AttributeGroup = areaGroup
            };
            attributes.Add(height);

            var perimeter = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_CIRCUMFERENCE"), "room", "treatment_circumference", false, false, new AttributeType(AttributeDataType.HeightLengthAttribute, preferenceManager.GetCurrentLengthUnitType()))
            {
                AttributeGroup = areaGroup
            };
            attributes.Add(perimeter);

            // One attribute per room measurement type, ordered by position and then name.
            rs = CSQLQuery.ExecuteQuery("SELECT name, id, read_only FROM room_measurement_type ORDER BY position, name", null, ExecuteMethod.ToTable, ErrorHandling.UI);
            if (rs.Success)
            {
                foreach (DataRow row in rs)
                {
                    string fieldName = row[NAME].ToString();
                    string field = row[ROOM_ATTRIBUTE_ID].ToString();
                    // An alias such as measurement3 names the joined room_measurement row and its
                    // type parameter, which is bound to the integer type id.
                    string fieldAlias = $"measurement{field}";

                    string fromPart = $"room_measurement {fieldAlias} ON ({fieldAlias}.room_id = room.id AND {fieldAlias}.type=:{fieldAlias})";
                    var area_t = new RoomMeasurementAttributeDefinition(fieldName, fieldAlias, (bool)row["read_only"])
                    {
                        FromPart = fromPart,
                        RoomMeasurementType = (int)row[ROOM_ATTRIBUTE_ID],
                        JoinParameters = new Dictionary<string, object> { { fieldAlias, row[ROOM_ATTRIBUTE_ID].ToInt() } },
                        AttributeGroup = areaGroup
                    };
                    attributes.Add(area_t);
                }
            }
            rs.Close();

            var logGroup = Language.Language.GetLang("LANG_STATUSES_AND_LOG");
            // Creation timestamp, followed by its date part through a ::date cast.
            DbAttributeDefinition att = new DbValueAttributeDefinition("created", Language.Language.GetLang("LANG_ROOM_CREATED_DATE_AND_TIME"), "room", "created", true, false, new AttributeType(AttributeDataType.DateTimeAttribute))
            {
                AttributeGroup = logGroup
            };
            attributes.Add(att);

            att = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_ROOM_CREATED_DATE"), "room.created::date", "created_date", new AttributeType(AttributeDataType.DateAttribute))
            {
                AttributeGroup = logGroup
            };
            attributes.Add(att);

            // Time of the latest log_room entry for the room, or NULL when it has no log rows; the
            // next attribute gives the same value as a date.
            dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_LAST_CHANGED_COLON_ROOM_CORE_DATE_AND_TIME"), "(SELECT MAX(time) FROM log_room WHERE room=room.id)", "last_changed_room_core", new AttributeType(AttributeDataType.DateTimeAttribute))
            {
                AttributeGroup = logGroup
            };
            attributes.Add(dbDefinition);

            dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_LAST_CHANGED_COLON_ROOM_CORE_DATE"), "(SELECT MAX(time::date) FROM log_room WHERE room=room.id)", "last_changed_room_core_date", new AttributeType(AttributeDataType.DateAttribute))
            {
                AttributeGroup = logGroup
            };
            attributes.Add(dbDefinition);

            // The RFP status block is offered only when the user's RoomRights value is below 4.
            if (ProjectBase.CurrentInstance.CurrentUser.RoomRights < 4)
            {
                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_RFP_STATUS"),
                    "room_rfp_type(room.id)", "room_rfp_type", new AttributeType(AttributeDataType.StringAttribute))
                {
                    AttributeGroup = logGroup,
                    IsDefaultIncludedInLoad = true
                };
                attributes.Add(dbDefinition);

                // Maps the stored code to a label. Codes 1 and 4 both read 'Unique', and any other
                // code, NULL included, yields NULL because the CASE has no ELSE.
                var statusShort = @"CASE WHEN room.rfp_type = '0' THEN 'Not created' WHEN room.rfp_type = '1' THEN 'Unique' WHEN room.rfp_type = '2' THEN 'From template' WHEN room.rfp_type='3' THEN 'Derived from template' WHEN room.rfp_type='4' THEN 'Unique' END";
                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_RFP_STATUS_SHORT"), statusShort, "room_rfp_type_short", new AttributeType(AttributeDataType.StringAttribute))
                {
                    LabelDescription =
                        Language.Language.GetLang("LANG_THE_RDS_STATUS_WITHOUT_INFORMATION_ABOUT_WHAT_TEMPLATE_ITS_CONNECTED_TO"),
                    AttributeGroup = logGroup
                };
                attributes.Add(dbDefinition);

                // Latest change time taken from get_rfp_room_log for the room, then its date part
                // in the next attribute.
                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_LAST_CHANGED_COLON_RDS_DATE_AND_TIME"), "(SELECT MAX(time) FROM get_rfp_room_log(room.id))", "last_changed_rfp", new AttributeType(AttributeDataType.DateTimeAttribute))
                {
                    AttributeGroup = logGroup
                };
                attributes.Add(dbDefinition);

                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_LAST_CHANGED_COLON_RDS_DATE"), "(SELECT MAX(time::date) FROM get_rfp_room_log(room.id))", "last_changed_rfp_date", new AttributeType(AttributeDataType.DateAttribute))
                {
                    AttributeGroup = logGroup
                };
                attributes.Add(dbDefinition);
            }

            // Finishes
            if (ProjectBase.CurrentInstance.CurrentUser.RoomSurfaceTreatmentRights < 4)
            {
                // Same pattern as the RFP block, gated on RoomSurfaceTreatmentRights and reading
                // the surface treatment column and log function.
                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_COVERING_STATUS"),
                    "room_surface_treatment_type(room.id)", "room_surface_treatment_type",
                    new AttributeType(AttributeDataType.StringAttribute))
                {
                    AttributeGroup = logGroup,
                    IsDefaultIncludedInLoad = true
                };
                attributes.Add(dbDefinition);

                // Same code-to-label mapping as the RFP short status, applied to
                // room_surface_treatment_type.
                var statusShort = @"CASE WHEN room.room_surface_treatment_type = '0' THEN 'Not created' WHEN room.room_surface_treatment_type = '1' THEN 'Unique' WHEN room.room_surface_treatment_type = '2' THEN 'From template' WHEN room.room_surface_treatment_type='3' THEN 'Derived from template' WHEN room.room_surface_treatment_type='4' THEN 'Unique' END";
                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_STATUS_SHORT"), statusShort, "room_surface_treatment_type_short", new AttributeType(AttributeDataType.StringAttribute))
                {
                    LabelDescription = "The Finishes status without information about what template its connected to",
                    AttributeGroup = logGroup
                };
                attributes.Add(dbDefinition);

                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_LAST_CHANGED_COLON_FINISHES_DATE_AND_TIME"), "(SELECT MAX(time) FROM get_room_surface_treatment_room_log(room.id))", "last_changed_room_surface_treatment", new AttributeType(AttributeDataType.DateTimeAttribute))
                {
                    AttributeGroup = logGroup
                };
                attributes.Add(dbDefinition);

                dbDefinition = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_LAST_CHANGED_COLON_FINISHES_DATE"), "(SELECT MAX(time::date) FROM get_room_surface_treatment_room_log(room.id))", "last_changed_room_surface_treatment_date", new AttributeType(AttributeDataType.DateAttribute))
                {
                    AttributeGroup = logGroup
                };
                attributes.Add(dbDefinition);
            }

            // Equipment attributes come from the cached equipment list types rather than a query,
            // so the set of lists follows what the cache holds.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights < 4)
            {
                var equipmentListGroup = Language.Language.GetLang("LANG_EQUIPMENT_LISTS");
                // The project number is written straight into SQL literals below, so single quotes
                // are doubled; a null conversion becomes an empty string.
                var escapedProjectNumber = (Convert.ToString(Project.Number) ?? string.Empty).Replace("'", "''");

                // Each list gets four status attributes, then item listings whose shape depends on
                // whether the list has categories.
                foreach (var equipmentList in ProjectBase.CurrentInstance.Cache.Items<EquipmentListType>())
                {
                    // The non-breaking space keeps the status label and the list name from being
                    // split across lines when displayed.
                    dbDefinition = new DbSelectAttributeDefinition(
                        "{0}:\u00A0{1}".FormatWith(Language.Language.GetLang("LANG_STATUS"), equipmentList.Name),
                        "room_equipment_type(room.id, {0})".FormatWith(equipmentList.Id),
                        "equipment_status_{0}".FormatWith(equipmentList.Id), new AttributeType(AttributeDataType.StringAttribute)
                            )
                    {
                        AttributeGroup = logGroup,
                        IsDefaultIncludedInLoad = true
                    };
                    attributes.Add(dbDefinition);

                    // Raw type code from room_equipment_type for this room and list, or NULL when
                    // no row exists.
                    dbDefinition = new DbSelectAttributeDefinition(
                        Language.Language.GetLang("LANG_EQUIPMENT_STATUS_CODE_COLON_X").FormatWith(equipmentList.Name),
                        "(SELECT type FROM room_equipment_type WHERE room_id=room.id AND equipment_list_type_id={0})".FormatWith(equipmentList.Id),
                        "equipment_type_{0}".FormatWith(equipmentList.Id), new AttributeType(AttributeDataType.IntegerAttribute)
                        )
                    {
                        AttributeGroup = logGroup,
                        IsDefaultIncludedInLoad = true
                    };
                    attributes.Add(dbDefinition);

                    // Codes 1 to 3 become labels. When the room has no row for the list the
                    // subquery is NULL, and COALESCE gives 'Not Created'.
                    var statusShort = "COALESCE((SELECT CASE WHEN type = '1' THEN 'Unique' WHEN type = '2' THEN 'From template' WHEN type='3' THEN 'Derived from template' END FROM room_equipment_type WHERE room_id=room.id AND equipment_list_type_id={0}), 'Not Created')".FormatWith(equipmentList.Id);
                    dbDefinition = new DbSelectAttributeDefinition(
                        Language.Language.GetLang("LANG_STATUS_SHORT_COLON_X").FormatWith(equipmentList.Name), statusShort,
                        "room_equipment_type_short_{0}".FormatWith(equipmentList.Id), new AttributeType(AttributeDataType.StringAttribute)
                            )
                    {
                        LabelDescription =
                            Language.Language.GetLang("LANG_THE_STATUS_FOR_X_WITHOUT_INFORMATION_ABOUT_WHAT_TEMPLATE_ITS_CONNECTED_TO").FormatWith(equipmentList.Name),
                        AttributeGroup = logGroup
                    };
                    attributes.Add(dbDefinition);

                    // Latest version_start of the room's article quantities for this list, falling
                    // back to the creation time of the room_equipment_type row; the result is
                    // typed as a string attribute.
                    dbDefinition = new DbSelectAttributeDefinition(
                        Language.Language.GetLang("LANG_LAST_CHANGED_COLON_X").FormatWith(equipmentList.Name),
                        "(SELECT COALESCE(modified, created) as modified FROM (SELECT created, (select max(version_start) FROM article_room_quantity_version where room_id=room.id AND equipment_list_type_id={0}) as modified FROM room_equipment_type where room_id=room.id and equipment_list_type_id={0}) as foo)".FormatWith(equipmentList.Id),
                        "last_changed_equipment_{0}".FormatWith(equipmentList.Id), new AttributeType(AttributeDataType.StringAttribute)
                            )
                    {
                        AttributeGroup = logGroup,
                    };
                    attributes.Add(dbDefinition);

                    // Categorised lists get three attributes per category, read from occurrence
                    // rows. Uncategorised lists get three attributes read from
                    // purchase_occurrence, with quantities.
                    if (equipmentList.HasCategories)
                    {
                        // Categories are taken from the cache and filtered to this list's id.
                        var categories =
                            ProjectBase.CurrentInstance.Cache.Items<EquipmentListCategory>().Where(c => c.EquipmentListType.Id == equipmentList.Id);

                        foreach (var category in categories)
                        {
                            // Shared FROM/WHERE tail for the three category subqueries; it selects
                            // the room's occurrences of articles in this category and list.
                            var fromPart = "FROM occurrence o JOIN article using (article_id) WHERE room_id=room.id AND category_id={0} AND equipment_list_type_id={1}".FormatWith(category.Id, equipmentList.Id);
                            // Names are sorted and comma-joined, e.g. 'Chair, Desk'. A room with
                            // none gives an empty string, because array_to_string of an empty
                            // array is ''.
                            var definitionWithItemName = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_X_DASH_X_WITH_ITEM_NAME").FormatWith(equipmentList.Name, category.Name), "(SELECT array_to_string(array(SELECT name {0} ORDER BY 1),', '))".FormatWith(fromPart), "equipment_list_{0}_category_{1}_with_name".FormatWith(equipmentList.Id, category.Id),
                                new AttributeType(AttributeDataType.StringAttribute))
                            {
                                AttributeGroup = equipmentListGroup,
                                LabelDescription =
                                    Language.Language.GetLang("LANG_LIST_ALL_X_ITEMS_IN_THE_ROOM_WITH_NAME_SEPARATED_BY_COMMA").FormatWith(category.Name)
                            };
                            attributes.Add(definitionWithItemName);

                            // Missing BIM ids show as '?' so each occurrence still takes a place
                            // in the list.
                            var definitionWithBimId = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_X_DASH_X_WITH_ITEM_BIM_ID").FormatWith(equipmentList.Name, category.Name), "(SELECT array_to_string(array(SELECT COALESCE(bim_id,'?') {0} ORDER BY 1),', '))".FormatWith(fromPart), "equipment_list_{0}_category_{1}_with_bimid".FormatWith(equipmentList.Id, category.Id),
                                new AttributeType(AttributeDataType.StringAttribute))
                            {
                                AttributeGroup = equipmentListGroup,
                                LabelDescription =
                                    Language.Language.GetLang("LANG_LIST_ALL_X_ITEMS_IN_THE_ROOM_WITH_BIM_ID_SEPARATED_BY_COMMA").FormatWith(category.Name)
                            };
                            attributes.Add(definitionWithBimId);

                            // Each entry is the article function number, ' - ', then the name,
                            // sorted on that combined text.
                            var definitionWithNameAndNumber = new DbSelectAttributeDefinition(Language.Language.GetLang("LANG_X_DASH_X_WITH_ITEM_NUMBER_AND_NAME").FormatWith(equipmentList.Name, category.Name), "(SELECT array_to_string(array(SELECT article_func_no || ' - ' || name {0} ORDER BY 1),', '))".FormatWith(fromPart), "equipment_list_{0}_category_{1}_with_number_name".FormatWith(equipmentList.Id, category.Id),
                                new AttributeType(AttributeDataType.StringAttribute))
                            {
                                AttributeGroup = equipmentListGroup,
                                LabelDescription =
                                    Language.Language.GetLang("LANG_LIST_ALL_X_ITEMS_IN_THE_ROOM_WITH_NUMBER__NAME_SEPARATED_BY_COMMA").FormatWith(category.Name)
                            };
                            attributes.Add(definitionWithNameAndNumber);
                        }
                    }
                    else
                    {
                        // The \n escape in the C# string puts a real line break into the SQL
                        // literal, so string_agg yields lines such as 'Chair x 2' and 'Desk x 1'.
                        // With no rows, string_agg returns NULL.
                        var definitionWithItemNameNoCategory = new DbSelectAttributeDefinition(equipmentList.Name + Language.Language.GetLang("LANG_WITH_ITEM_NAME"), "(select string_agg(name || ' x ' || gross_quantity,'\n') from (SELECT article.name, gross_quantity FROM purchase_occurrence('room', room.id, {0}, '{1}') join article using (article_id) ORDER BY 1) AS foo)".FormatWith(equipmentList.Id, escapedProjectNumber), "equipment_list_{0}_with_name".FormatWith(equipmentList.Id),
                            new AttributeType(AttributeDataType.StringAttribute))
                        {
                            AttributeGroup = equipmentListGroup,
                            LabelDescription = Language.Language.GetLang("LANG_LIST_ALL_THE_ITEMS_IN_THE_ROOM_WITH_NAME_AND_COUNT_SEPARATED_BY_LINE_BREAK")
                        };
                        attributes.Add(definitionWithItemNameNoCategory);

                        // Same as above, with the article function number prefixed to each line.
                        var definitionWithNameAndNumberNoCategory = new DbSelectAttributeDefinition(equipmentList.Name + Language.Language.GetLang("LANG_WITH_ITEM_NUMBER_AND_NAME"), "(select string_agg(article_func_no || ' - ' || name || ' x ' || gross_quantity,'\n') FROM (SELECT article_func_no, article.name, gross_quantity from purchase_occurrence('room', room.id, {0}, '{1}') join article using (article_id) ORDER BY 1) AS foo)".FormatWith(equipmentList.Id, escapedProjectNumber), "equipment_list_{0}_with_number_name".FormatWith(equipmentList.Id),
                            new AttributeType(AttributeDataType.StringAttribute))
                        {
                            AttributeGroup = equipmentListGroup,
                            LabelDescription = Language.Language.GetLang("LANG_LIST_ALL_THE_ITEMS_IN_THE_ROOM_WITH_NUMBER__NAME_AND_COUNT_SEPARATED_BY_LINE_BREAK")
                        };
                        attributes.Add(definitionWithNameAndNumberNoCategory);

                        // Same line format keyed by BIM id, with '?' where none is set.
                        var definitionWithItemBimIdNoCategory = new DbSelectAttributeDefinition(equipmentList.Name + Language.Language.GetLang("LANG_WITH_BIM_ID"), "(select string_agg(COALESCE(bim_id,'?') || ' x ' || gross_quantity,'\n') from (SELECT bim_id, gross_quantity FROM purchase_occurrence('room', room.id, {0}, '{1}') join article using (article_id) ORDER BY 1) AS FOO)".FormatWith(equipmentList.Id, escapedProjectNumber), "equipment_list_{0}_with_bimid".FormatWith(equipmentList.Id),
                            new AttributeType(AttributeDataType.StringAttribute))
                        {
                            AttributeGroup = equipmentListGroup,
                            LabelDescription = Language.Language.GetLang("LANG_LIST_ALL_THE_ITEMS_IN_THE_ROOM_WITH_BIM_ID_AND_COUNT_SEPARATED_BY_LINE_BREAK")
                        };
                        attributes.Add(definitionWithItemBimIdNoCategory);
                    }
                }
            }

            // RFPs
            rs = CSQLQuery.ExecuteQuery(@"SELECT *, rfp_flag.name as rfp_flag_name, get_rfp_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS fieldgroup_name FROM rfp_field NATURAL JOIN rfp_group NATURAL JOIN rfp_group_element NATURAL JOIN rfp_flag WHERE is_gui IS FALSE AND type != 'B' ORDER BY flag_position, pos_column, pos_row, group_element_position, field_position", ExecuteMethod.ToReader);
            // One group name per RFP flag; key and value are the same string, so every field of a
            // flag shares that group text.
            var rFlags = new Dictionary<string, string>();
            if (rs.Success)
            {
                // The reader is disposed by the using block when reading ends.
                using (var rfpFieldsReader = rs.Reader)
                {
                    while (rfpFieldsReader.Read())
                    {
                        // The field's data_type is used as a unit only when it is a defined
                        // UnitTypes value; any other number means no unit.
                        var unitType = UnitTypes.NoUnit;
                        var dataT = rfpFieldsReader["data_type"].ToInt();
                        if (Enum.IsDefined(typeof(UnitTypes), dataT))
                        {
                            unitType = (UnitTypes)dataT;
                        }
                        // The direct string casts require type and the four number columns to be
                        // non-null text.
                        var attr = new RfpAttributeDefinition(rfpFieldsReader["fieldgroup_name"].ToString(), (string)rfpFieldsReader["type"], (string)rfpFieldsReader["flag_no"], (string)rfpFieldsReader["group_no"], (string)rfpFieldsReader["group_element_no"], (string)rfpFieldsReader["field_no"], Project.Number, unitType);
                        // Group text is the localized RFP label followed by the flag name.
                        var flag = $"{Language.Language.GetLang("LANG_RFP")}: {rfpFieldsReader["rfp_flag_name"]}";
                        if (!rFlags.ContainsKey(flag))
                        {
                            rFlags.Add(flag, flag);
                        }
                        attr.AttributeGroup = rFlags[flag];
                        attributes.Add(attr);
                    }
                }
            }

            // One finishes attribute per surface treatment flag, offered under the same rights
            // check as the finishes status block.
            if (ProjectBase.CurrentInstance.CurrentUser.RoomSurfaceTreatmentRights < 4)
            {
                rs = CSQLQuery.ExecuteQuery("SELECT name, flag_no from room_surface_treatment_flag ORDER BY flag_position", ExecuteMethod.ToReader);
                using (var rstff = rs.Reader)
                {
                    while (rstff.Read())
                    {
                        var flagNo = DBUtil.ToString(rstff["flag_no"]);
                        // The flag number is inlined into a SQL literal, so single quotes are
                        // doubled; a null value becomes an empty string.
                        var escapedFlagNo = (flagNo ?? string.Empty).Replace("'", "''");
                        // Returns NULL while the room's treatment type is '0'; otherwise it
                        // concatenates the distinct group element labels of the room's treatments
                        // under this flag.
                        var d = new DbSelectAttributeDefinition(rstff[NAME].ToString(), "CASE WHEN room_surface_treatment_type <> '0' THEN (SELECT concat(distinct group_element_label) from get_room_surface_treatment(room.id) JOIN room_surface_treatment_group_element USING (flag_no, group_no, group_element_no) WHERE flag_no='{0}' ORDER BY 1) ELSE NULL END".FormatWith(escapedFlagNo), "finish_{0}".FormatWith(flagNo), new AttributeType(AttributeDataType.StringAttribute))
                        {
                            AttributeGroup = "Finishes"
                        };
                        attributes.Add(d);
                    }
                }
            }
            // Returned in insertion order, which follows the sections above.
            return attributes;
        }

        ///<summary>
        /// AfterNewCreated
        ///
        ///<param name="newRoom">The newly created room</param>
        ///</summary>
        protected override void AfterNewCreated(Classes.Item.Room newRoom)
        {
            // New rooms start at zero for programmed area, actual area, treatment height and
            // circumference, rather than leaving these measures unset.
            newRoom.SetValue(PROGRAMMED_AREA, 0);
            newRoom.SetValue("actual_sqm", 0);
            newRoom.SetValue("treatment_height", 0);
            newRoom.SetValue("treatment_circumference", 0);
        }

    }
}
