/*
 * Compares the equipment planned per room in the project database with the elements of an IFC
 * model read through an EDMI model server connection, and it writes IFC property values into
 * dynamic fields. _DoCheckEquipment reads occurrences from the database with
 * _GetDbIfcEquipmentInRoom and from the model with _GetIfcEquipmentInRoom. It joins them with
 * _MergeIfcArticleOccurrences and turns each mismatch into an IfcEquipmentCheckResult with a
 * severity. The property import path must call BuildIfcPropertyNameFieldCacheMap first, because
 * GetFieldCache, which _ImportDynData uses, throws while that map is null. The project and the
 * EDMI connection are taken once in the constructor and shared by every method.
 */
using System;
using System.Collections;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Library;
using System.Text;
using Library;
using Vo.Library;
using System.Windows.Forms;
using System.Collections.Generic;
using soltaDex.edmiCOM;
using Domain;
using Domain.DynGui;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    using Language = Torvoza.Galtenix.Language.Language;
    using Room = Torvoza.Galtenix.Classes.Room;
    using Article = Torvoza.Galtenix.Classes.Article;
    /// <summary>Base class for the IFC readers</summary>
    public class IfcReader
    {
        /// <summary>
        /// Project given to the constructor; it supplies the SQL connection, the project number and
        /// name, the room preferences and the EDMI connection.
        /// </summary>
        protected Project oProject;
        /// <summary>
        /// EDMI model server connection copied from oProject.EDM at construction; only
        /// GetAttributeValues uses this field, while _GetIfcEquipmentInRoom reads oProject.EDM
        /// again.
        /// </summary>
        protected EDMIConnection oConnection;
        /// <summary>
        /// Maps "pset_name###property_name" keys to data field ids; it stays null until
        /// BuildIfcPropertyNameFieldCacheMap runs, and GetFieldCache throws while it is null.
        /// </summary>
        private Dictionary<string, DynFieldIdData> oIfcPropertyNameFieldCacheMap;

        /// <summary>
        /// Uses the Clipper calling convention, so the project arrives as the first element of a
        /// variable argument array rather than as a typed parameter.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject" })]
        public IfcReader(params __Usual[] aArgs)
        {
            // Starts as a default usual so that a call with no arguments still reaches the cast
            // below.
            __Usual uProject = default(__Usual);
            if (aArgs != null && aArgs.Length > 0)
            {
                uProject = aArgs[0];
            }
            // The first argument must hold a Project; the cast and the EDM read below depend on
            // it.
            oProject = (Project)__Usual.ToObject(uProject);
            oConnection = oProject.EDM;
        }

        /// <summary>Builds the ifc property name field cache from the data model</summary>
        /// <param name="cSpecTablePrefix">Either "article" or "rfp"</param>
        protected virtual void BuildIfcPropertyNameFieldCacheMap(string cSpecTablePrefix)
        {
                        /*
                [[0]] = flag_no
                [[1]] = group_no
                [[2]] = group_element_no
                [[3]] = field_no
                [[4]] = pset_name
                [[5]] = ifd_guid
                [[6]] = property_name
            */
            oIfcPropertyNameFieldCacheMap = new Dictionary<string, DynFieldIdData>();
            // Only the two data model prefixes are accepted, because the prefix is pasted directly
            // into the table names below; any other value throws before a query is built.
            if (cSpecTablePrefix != "rfp" && cSpecTablePrefix != "article")
            {
                throw new ApplicationException("Unsupported cSpecTablePrefix: " + cSpecTablePrefix);
            }
            // Suffix added to generated property names: ' - ' plus the field label, or ' (' plus
            // the field type plus ')' when the label is NULL, since SQL concatenation with NULL
            // gives NULL and COALESCE then takes the second form.
            string cSql = " COALESCE(' - ' || field.field_label, ' (' || field.type || ')')";
            // Pset name: when no ifc_property_name is set, the configured property set name is
            // used, or else 'Pset_galteNix_' plus the flag name with spaces turned to underscores,
            // so flag 'Fire Safety' gives 'Pset_galteNix_Fire_Safety'. Property name: the explicit
            // IFC name first, then group and element labels, then the group label, then the flag
            // name, each followed by the cSql suffix. Example: group 'Door', element 'Width',
            // field label 'W' gives 'Door - Width - W'.
            string cSQLDynGroupsForImport = "SELECT flag_no, group_no, group_element_no, field_no, " +
                    "CASE WHEN ifc_property_name IS NULL THEN COALESCE (ifc_propertyset_name, 'Pset_galteNix_' || replace(flag.name, ' ', '_')) ELSE ifc_propertyset_name END AS pset_name, " +
			        "field.guid as ifd_guid, " +
                    " CASE WHEN ifc_property_name IS NOT NULL THEN ifc_property_name " +
                    "       WHEN length(trim(element.group_element_label)) > 0 THEN COALESCE(g.group_label||' - ','') || element.group_element_label || " + cSql +
                    "      WHEN length(trim(g.group_label)) > 0 THEN g.group_label || " + cSql +
                    "      ELSE flag.name || " + cSql + " END as property_name " +
				    " FROM XXX_flag flag" +
                    " JOIN XXX_group g USING (flag_no)" +
                    " JOIN XXX_group_element element USING (flag_no, group_no)" +
                    " JOIN XXX_field field USING (flag_no, group_no, group_element_no)";
            // Turns the XXX placeholders into real table names, for example XXX_field becomes
            // rfp_field or article_field.
            cSQLDynGroupsForImport = cSQLDynGroupsForImport.Replace("XXX", cSpecTablePrefix);
            // The query takes no parameters; the final false is passed through to SQLQuery
            // unchanged.
            SQLQuery oRes = new SQLQuery(oProject.Connection, cSQLDynGroupsForImport, new __Array(), false);
            // When the query fails the map stays empty rather than null, so GetFieldCache does not
            // throw afterwards but returns null for every name lookup.
            if (!oRes.Success)
            {
                return;
            }
            while (!oRes.EOF)
            {
                // Key format must match the one built in GetFieldCache: pset name, "###", property
                // name.
                string cKey = oRes.FieldGetStringByName("pset_name") + "###" + oRes.FieldGetStringByName("property_name");
                DynFieldIdData oData = new DynFieldIdData(oRes.FieldGetStringByName("pset_name"),
                      oRes.FieldGetStringByName("property_name"),
                      oRes.FieldGetStringByName("flag_no"),
                      oRes.FieldGetStringByName("group_no"),
                      oRes.FieldGetStringByName("group_element_no"),
                      oRes.FieldGetStringByName("field_no")
                      );
                // When two fields produce the same pset and property name, the first row read
                // keeps the key and later rows are dropped.
                if (!oIfcPropertyNameFieldCacheMap.ContainsKey(cKey))
                {
                    oIfcPropertyNameFieldCacheMap.Add(cKey, oData);
                }
                oRes.Skip(1);
            }
        }

        /// <summary>Checks the equipment merging the BIM elements with the galteNix equipment and returning an array of IfcEquipmentCheckResults </summary>
        /// <param name="oRoom">The room to check.</param>
        /// <param name="oArticle">The article to check.</param>
        public virtual __Array _DoCheckEquipment(Room oRoom, Article oArticle)
        {
            // Holds the ToBeDrawn value that leads to the highest severity below.
            bool modeledValue = true;
            __Array oDbArticles;
            __Array oIfcArticles;
            IfcRoomArticleOccurrence oOcc;
            uint nCnt;
            IfcEquipmentCheckResult oResult;
            int nSeverity;
            string cSeverityText = "";

            // Fetch which room equipment should be in to go parallel with the equipment in the BIM file
            oDbArticles = _GetDbIfcEquipmentInRoom(oRoom, oArticle, false, false);

            // Fetch the equipment from the BIM file
            oIfcArticles = _GetIfcEquipmentInRoom(oRoom, oArticle);

            // Merge the galteNix room equipment with the BIM room equipment 
            oDbArticles = _MergeIfcArticleOccurrences(oDbArticles, oIfcArticles);

            // One IfcEquipmentCheckResult is collected for each merged occurrence that is not
            // skipped.
            __Array aResult = new __Array();

            // Vulcan arrays are walked 1-based here, hence the index nCnt - 1 into the underlying
            // array.
            for (nCnt = 1; nCnt <= oDbArticles.ALen(); nCnt++)
            {
                oOcc = (IfcRoomArticleOccurrence)__Usual.ToObject(oDbArticles[(int)nCnt - 1]);
                // Occurrences whose database quantity equals the model count produce no result, so
                // only mismatches are reported.
                if (oOcc.Quantity == oOcc.NoDrawn)
                {
                    continue;
                }
                // An article marked as not to be drawn that has no model elements is also left
                // out.
                if (oOcc.Article is Article && ((Article)oOcc.Article).ToBeDrawn == false && oOcc.NoDrawn == 0)
                {
                    continue;
                }

                // Severity and text are reset for each occurrence, so a case matching none of the
                // branches is reported with severity 0 and an empty text.
                nSeverity = 0;
                cSeverityText = "";

                // Severity 3: the article is to be drawn and the counts differ. Example: Quantity
                // 4, NoDrawn 2, ToBeDrawn true gives severity 3.
                if (oOcc.Article.ToBeDrawn == modeledValue)
                {
                    nSeverity = 3;
                    cSeverityText = Language.GetLang("LANG_SEVERITY_WRONG_TO_BE_MODELED");
                }
                else if (oOcc.Article.ToBeDrawn == false && oOcc.Quantity > 0)
                {
                    // Severity 2: the article is not to be drawn, the database has a quantity, and
                    // the model count differs from it. Example: Quantity 2, NoDrawn 1, ToBeDrawn
                    // false.
                    nSeverity = 2;
                    cSeverityText = Language.GetLang("LANG_SEVERITY_WRONG_NOT_TO_BE_MODELED");
                }
                else if (oOcc.Quantity == 0)
                {
                    // Severity 1: no database quantity, which is the case for occurrences that
                    // were found only in the model, since _GetIfcEquipmentInRoom creates them with
                    // Quantity 0. Example: Quantity 0, NoDrawn 3, ToBeDrawn false.
                    nSeverity = 1;
                    cSeverityText = Language.GetLang("LANG_SEVERITY_EQUIPMENT_IS_NOT_MATCHED");
                }

                // The result is built in memory with id 0 and filled from the occurrence, the
                // database quantity and the model count.
                oResult = new IfcEquipmentCheckResult(0, oProject);
                oResult.severity = nSeverity;
                oResult.severity_text = cSeverityText;
                oResult.room_func_no = oOcc.RoomFunctionNumber;
                oResult.room_name = oOcc.RoomName;
                oResult.article_func_no = oOcc.ArticleNumber;
                oResult.article_name = oOcc.ArticleName;
                oResult.galtenix_quantity = oOcc.Quantity;
                oResult.bim_quantity = oOcc.NoDrawn;

                // Object links are set only when the occurrence holds real Article and Room
                // instances, not other DBItem kinds such as IFC types or spaces.
                if (oOcc.Article is Article)
                {
                    oResult.oArticle = (Article)oOcc.Article;
                }
                if (oOcc.Room is Room)
                {
                    oResult.oRoom = (Room)oOcc.Room;
                }

                // Results keep the order of the merged array: database occurrences first, then
                // occurrences found only in the model.
                aResult.AAdd(__Usual.op_Implicit(oResult));
            }

            return aResult;
        }

        #region BUILDING CACHE MAP FROM RFP GROUP NAME - FIELD
        /// <summary>
        /// Resolves an IFC property to a field definition in the window cache. A non-empty IFD GUID
        /// wins and is looked up directly. Otherwise the pset and property name key from
        /// BuildIfcPropertyNameFieldCacheMap gives the flag, group, element and field numbers.
        /// Returns null when the name is not in the map.
        /// </summary>
        protected virtual FieldCache GetFieldCache(string cIfdGuid, string cPropertySetName, string cPropertyName, WindowCache oCache)
        {
            // Precondition: BuildIfcPropertyNameFieldCacheMap must have run, even when every row
            // carries a GUID.
            if (oIfcPropertyNameFieldCacheMap == null)
            {
                throw new ApplicationException("Unable to get field cache from ifc property values. BuildIfcPropertyNameFieldCacheMap() must be called first.");
            }
            // When a GUID is given, the name map is not consulted, even if the GUID lookup finds
            // nothing.
            if (!VulcanRTFuncs.Functions.Empty(cIfdGuid))
            {
                return oCache.GetFieldByGuid(cIfdGuid);
            }
            // The key is built in the same "pset###property" form that
            // BuildIfcPropertyNameFieldCacheMap uses.
            if (oIfcPropertyNameFieldCacheMap.ContainsKey(cPropertySetName + "###" + cPropertyName))
            {
                DynFieldIdData o = oIfcPropertyNameFieldCacheMap[cPropertySetName + "###" + cPropertyName];
                return oCache.GetField(o.FlagNo, o.GroupNo, o.GroupElementNo, o.FieldNo);
            }
            else
            {
                // An unknown property name yields null; _ImportDynData treats this as an unknown
                // field.
                return null;
            }
        }
        #endregion


        #region EQUIPMENT IN PROJECT
        /// <summary>Fetches the equipment in a room from the galtenix database</summary>
        public virtual __Array _GetDbIfcEquipmentInRoom(Room oForRoom, Article oForArticle, bool lOnlyToBeDrawn, bool lLoadSpacesToRooms)
        {
            __Array aResult;
            String cSQL = "";
            SQLQuery oRes;

            // With neither a room nor an article there is nothing to query.
            if (oForRoom.Empty() && oForArticle.Empty())
            {
                return new __Array();
            }
            aResult = new __Array();

            __Array aReturn;
            // When an article is given the query lists every room holding it, and oForRoom is not
            // used. Otherwise it lists the articles in oForRoom.
            if (!oForArticle.Empty())
            {
                // When only drawn equipment is wanted, an article not to be drawn returns an empty
                // array before any query runs.
                if (lOnlyToBeDrawn && oForArticle.ToBeDrawn == false)
                {
                    return new __Array();
                }
                // Returns one row per room and equipment list type, with the article quantity
                // summed over the occurrences of the article in the project. The two placeholders
                // take the article ID and the project number, in that order.
                cSQL = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists , p.name as project_name, o.project_id, o.equipment_list_type_id, sum(o.quantity) as quantity" +
                    " FROM room r" +
                    " JOIN article_occurence('article-only-room',?) o ON r.id=o.room_id" +
                    " JOIN project p ON (p.id=o.project_id)" +
                    "  WHERE o.project_id=?" +
                    "  GROUP BY r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, r.created, r.rfp_created, r.equipment_created, r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, room_rfp_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction , p.name, o.project_id , o.equipment_list_type_id" +
                    " ORDER BY r.room_func_no " +
                    "";

                // Parameter order must match the placeholders: the article ID for
                // article_occurence, then the project number for the WHERE clause.
                aReturn = new __Array(oForArticle.ID, oProject.Number);

            }
            else
            {
                // Groups the room's occurrences by bim_id, falling back to article_func_no. When
                // one key covers several distinct articles, the row gets article_id 0, NULL for
                // to_be_drawn, price and bip, and concatenated text for the other columns.
                // Example: two articles sharing bim_id 'X1' give one row with article_id 0 and
                // both article numbers joined.
                cSQL = "SELECT COALESCE(a.bim_id,a.article_func_no) as bim_id,sum(o.quantity) AS quantity, o.equipment_list_type_id," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.article_func_no) else concat(a.article_func_no) end as article_func_no," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.name) else concat(a.name) end as name," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.article_id) else 0 end as article_id," +
                    "case when count(DISTINCT a.article_id) = 1 then bool_and(a.to_be_drawn) else null end as to_be_drawn," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.price) else null end as price," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.responsibility) else concat(a.responsibility) end as responsibility," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.budget_group) else concat(a.budget_group) end as budget_group," +
                    "case when count(DISTINCT a.article_id) = 1 then bool_and(a.bip) else null end as bip," +
                    "case when count(DISTINCT a.article_id) = 1 then max(a.price_reference) else concat(a.price_reference) end as price_reference" +
                    " FROM article_occurence('room',?) o, article a" +
                    " WHERE a.article_id=o.article_id ";
                // The filter has to be added before GROUP BY is appended.
                if (lOnlyToBeDrawn)
                {
                    cSQL += " AND to_be_drawn IS TRUE ";
                }
                // Grouping also splits by room function number and equipment list type; GROUP BY 1
                // is the bim_id expression and ORDER BY 3 is the equipment_list_type_id column.
                cSQL += "GROUP BY o.room_func_no, o.equipment_list_type_id, 1 ORDER BY 3";
                // The only placeholder is the room ID passed to article_occurence.
                aReturn = new __Array(oForRoom.ID);

            }

            // Runs with the parameter array chosen by the branch above.
            oRes = new SQLQuery(oProject.Connection, cSQL, aReturn);

            // A failed query is closed and gives an empty array, so callers cannot tell a failure
            // from a room or article with no equipment.
            if (!oRes.Success)
            {
                oRes.Close();
                return new __Array();
            }

            // Collects the rooms only when lLoadSpacesToRooms is set; it is used after the result
            // set is closed.
            __Array aArticleRooms = new __Array();

            // dBArticle to return
            IfcRoomArticleOccurrence oDbArticle;
            // rooms to return
            Room oRoom;

            Article oArticle;
            while (!oRes.EOF)
            {
                // The same branch test as above decides which side of each row is read from the
                // database and which is the given object.
                if (!oForArticle.Empty())
                {
                    // Builds the room from the current row and adds the project number and name
                    // selected with it; the article for each row is the given one.
                    oRoom = new Room(Functions.FromDBToInt(oRes.FieldGetByName("id")), oProject, oRes, true);

                    oRoom.ProjectNo = Functions.FromDBToString(oRes.FieldGetByName("project_id"));
                    oRoom.ProjectName = Functions.FromDBToString(oRes.FieldGetByName("project_name"));
                    oArticle = oForArticle;
                }
                else
                {
                    // Builds the article in memory from the aggregated columns; a row covering
                    // several articles gets ID 0 and a false ToBeDrawn and BIP after the
                    // conversions. The given room is used for every row.
                    oArticle = new Article((int)oRes.FieldGetByName("article_id"), oProject, null, false);
                    oArticle.ArticleNumber = Functions.FromDBToString(oRes.FieldGetByName("article_func_no"));
                    oArticle.Name = Functions.FromDBToString(oRes.FieldGetByName("name"));
                    oArticle.Price = (double)Functions.FromDBToFloat(oRes.FieldGetByName("price"));
                    oArticle.Responsibility = Functions.FromDBToString(oRes.FieldGetByName("responsibility"));
                    oArticle.BudgetGroup = Functions.FromDBToString(oRes.FieldGetByName("budget_group"));
                    oArticle.BIP = Functions.FromDBToLogic(oRes.FieldGetByName("bip"));
                    oArticle.PriceReference = Functions.FromDBToString(oRes.FieldGetByName("price_reference"));
                    oArticle.ToBeDrawn = Functions.FromDBToLogic(oRes.FieldGetByName("to_be_drawn"));
                    oArticle._BimID = Functions.FromDBToString(oRes.FieldGetByName("bim_id"));

                    oRoom = oForRoom;
                }

                // The equipment list type is resolved through the project's room preferences from
                // the id in the row.
                oDbArticle = new IfcRoomArticleOccurrence(oArticle, oRoom, oProject.RoomPreferencesManager.EquipmentListTypeByID(oRes.FieldGetIntByName("equipment_list_type_id")), oProject);
                // Quantity is the database sum; IfcElements starts empty and is filled from the
                // model later by _MergeIfcArticleOccurrences.
                oDbArticle.Quantity = Functions.FromDBToInt(oRes.FieldGetByName("quantity"));
                oDbArticle.IfcElements = new __Array();
                oDbArticle.Project = oProject;
                oDbArticle.Editable = false;
                oDbArticle.HasChanged = false;

                aResult.AAdd(__Usual.op_Implicit(oDbArticle));
                // Each row adds its room, so with an article query a room appears once per
                // equipment list type.
                if (lLoadSpacesToRooms)
                {
                    aArticleRooms.AAdd(__Usual.op_Implicit(oRoom));
                }
                oRes.Skip(1);
            }

            // The result set is closed before the space reader is used.
            oRes.Close();
            // Space assignment runs only when requested and rows were found; IfcRoomReader links
            // the collected Room objects to their IFC spaces.
            if (lLoadSpacesToRooms && !aArticleRooms.Empty())
            {
                IfcRoomReader oReader = new IfcRoomReader(__Usual.op_Implicit(oProject));
                oReader.ReadAndAssignSpacesToRooms(aArticleRooms, false);
            }

            return aResult;
        }

        /// <summary>Fetches the ifc objects in a space from the model server</summary>
        /// <param name="oForRoom">The room or ifc space for which to fetch the elements.</param>
        /// <param name="oForArticle">The article or ifc element type for which to search.</param>
        /// <returns>vulcan array with instances of IfcRoomArticleOccurrence</returns>
        public virtual __Array _GetIfcEquipmentInRoom(DBItem oForRoom, DBItem oForArticle)
        {
            // Selects elements in the IFC model through EDMI, either by article (its IFC element
            // types or its BIM id) to find rooms, or by room (its IFC space) to find articles.
            // Rows are grouped by a match value so that one occurrence carries all of its
            // elements. Quantity is always 0; only IfcElements is filled.
            Article oArticle;

            // space in the ifc model
            long nSpaceID = 0;

            string cSelect = "";
            string cWhere = "";
            string cOrderBy = "";
            string cBimIDForArticle = "";
            __Array aTypes = null;
            __Array aMatchFields;

            Room oRoom;
            IfcSpace oIfcSpace;
            IfcElement oIfcElement;
            IfcRoomArticleOccurrence oDbArticle;
            DBItem oOccArticle, oOccRoom;

            // With neither a room nor an article there is nothing to search for.
            if (oForRoom.Empty() && oForArticle.Empty())
            {
                return new __Array();
            }

            // Check what is beeing searched for, the types of an article or the space of a room
            if (oForArticle is Article)
            {
                // An Article is searched through its IfcElementTypes; an article without types
                // returns an empty array.
                oArticle = (Article)oForArticle;
                cBimIDForArticle = oArticle.BimID;

                if (oArticle.IfcElementTypes.Empty())
                {
                    return new __Array();
                }

                aTypes = oArticle.IfcElementTypes;
            }
            else if (oForArticle is IfcElementType)
            {
                // A single IfcElementType given directly is wrapped in a one-element array and its
                // _BIMID is used.
                aTypes = new __Array(new __Usual[] { __Usual.op_Implicit(oForArticle) });
                cBimIDForArticle = ((IfcElementType)oForArticle)._BIMID;
            }
            else if (oForRoom is Room)
            {
                // A Room is searched through its linked IFC space; a room with no space returns an
                // empty array.
                oRoom = (Room)oForRoom;

                if (oRoom.IfcSpace.Empty())
                {
                    return new __Array();
                }
                nSpaceID = oRoom.IfcSpace.ID;
            }
            else if (oForRoom is IfcSpace)
            {
                // An IfcSpace given directly supplies its own instance ID.
                nSpaceID = ((DBRecord)oForRoom).ID;
            }

            // Neither a space nor element types could be found, so no where clause can be built;
            // the inputs are written to the debug output.
            if (nSpaceID == 0 && aTypes.Empty())
            {
                Functions.DebugOutput("ERROR - unable to get instance id for objects. room:", __Usual.op_Implicit(oForRoom), "article:", __Usual.op_Implicit(oForArticle));
                return new __Array();
            }

            // Get EDMI connection instance
            EDMIConnection oConn = oProject.EDM;
            // Without a model server connection no search is possible.
            if (oConn.Empty())
            {
                return new __Array();
            }
            // The shared query object of the connection; its OrderBy is set just before the
            // search.
            RemoteQuery oQuery = oConn.Query;

            // Loads the column naming configuration for the model
            var oIfcConfig = oConn.Configuration;
            // These configuration entries map logical attributes such as room function number, BIM
            // id, article number and name to model attributes. Entries read with
            // GetAttributeDefault fall back to the IFC Name attribute.
            var oSpaceConfigRoomFuncNo = oIfcConfig.GetAttribute("IfcSpace", "RoomFunctionNumber");
            var oSpaceConfigName = oIfcConfig.GetAttributeDefault("IfcSpace", "Name", "Name");
            var oTypeConfigBimID = oIfcConfig.GetAttribute("IfcElementType", "BimID");
            var oTypeConfigArticleNo = oIfcConfig.GetAttributeDefault("IfcElementType", "ArticleNumber", "Name");
            var oTypeConfigName = oIfcConfig.GetAttributeDefault("IfcElementType", "Name", "Name");
            var oElementConfigBimID = oIfcConfig.GetAttribute("IfcElement", "BimID");
            var oElementConfigArticleNo = oIfcConfig.GetAttributeDefault("IfcElement", "ArticleNumber", "Name");
            var oElementConfigName = oIfcConfig.GetAttributeDefault("IfcElement", "Name", "Name");

            // Check that a value was set for the mandatory configuration attributes, if not this wont work
            if (oSpaceConfigRoomFuncNo.Empty() || (oTypeConfigBimID.Empty() && oElementConfigBimID.Empty()))
            {
                // The message lists each missing entry, separated by a blank line when both are
                // missing.
                string cMsg = "";
                // The room function number of spaces is required because it keys the room results
                // and the merge with database rows.
                if (oSpaceConfigRoomFuncNo.Empty())
                {
                    cMsg = Functions.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new __Array("IfcSpace", "RoomFunctionNumber", oIfcConfig.Name));
                }
                // At least one BIM id entry is needed, either on element types or on elements.
                if (oTypeConfigBimID.Empty() && oElementConfigBimID.Empty())
                {
                    if (!VulcanRTFuncs.Functions.Empty(cMsg))
                    {
                        cMsg += "\r\n\r\n";
                    }

                    cMsg += Functions.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new __Array("IfcElementType or IfcElement", "BimID", oIfcConfig.Name));
                }

                // Missing configuration is shown to the user in an error box and the search
                // returns an empty array.
                new ErrorBox(__Usual._NIL, cMsg).Show();

                return new __Array();
            }

            // Set the selects
            cSelect = "GlobalId, Name->element_name, ";
            // An article was given, so rooms are wanted: the select adds the GUID, the instance
            // id, the room function number and the name of the IfcSpace that contains each
            // element.
            if (!oForArticle.Empty())
            {
                // The find is for rooms, not articles, add the space output fields
                cSelect += "ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure.GlobalId->space_guid, " +
                    "xpfinstanceidtointeger(ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure)->space_id, " +
                    oSpaceConfigRoomFuncNo.GetEdmiSelect("ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure") + ", " +
                    oSpaceConfigName.GetEdmiSelect("ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure");

                // Also selects the type name and the name of the first containing structure; these
                // are used when the element is not contained in a space, for example in a zone.
                cSelect += ", xpfGetInstanceTypeName(ContainedInStructure[1].RelatingStructure)->contained_type_name, ContainedInStructure[1].RelatingStructure.name->contained_name";

                // With a type BIM id configured, elements are found through the instance id of
                // their defining type.
                if (!oTypeConfigBimID.Empty())
                {
                    // The find is for types
                    cWhere = "";
                    // One condition per element type, joined with OR. Example: type IDs 12 and 40
                    // give "(…RelatingType)=12 OR (…RelatingType)=40".
                    for (int n = 1; n <= aTypes.ALen(); n++)
                    {
                        // Check if there is more than 1 element in the array
                        if (n > 1)
                        {
                            cWhere += " OR ";
                        }

                        // Matches the instance id of the type reached through the
                        // IFCRELDEFINESBYTYPE relation against the ID of each element type.
                        cWhere += "(xpfinstanceidtointeger(IsDefinedBy[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELDEFINESBYTYPE''')].RelatingType)=" +
                            VulcanRTFuncs.Functions.AsString(((IfcElementType)__Usual.ToObject(aTypes[n - 1])).ID) + ")";
                    }
                }
                else
                {
                    // The find is for elements
                    cWhere = oElementConfigBimID.SelectStatement + "='" + (cBimIDForArticle ?? "").Replace("'", "''") + "'";
                }

                // Rooms are sorted and grouped by the space's room function number.
                cOrderBy = oSpaceConfigRoomFuncNo.SelectAs;
                aMatchFields = new __Array(oSpaceConfigRoomFuncNo.SelectAs);
            }
            else
            {
                // The search is for articles
                if (!oTypeConfigBimID.Empty())
                {
                    // The find is for types
                    string cTypeSelect = "IsDefinedBy[xpfIndex('xpfGetInstanceTypeName(self)=''IFCRELDEFINESBYTYPE''')].RelatingType";
                    // A room was given, so articles are wanted: selects the GUID, BIM id, name and
                    // article number from each element's defining type.
                    cSelect += cTypeSelect + ".GlobalId->type_globalid, " +
                        oTypeConfigBimID.GetEdmiSelect(cTypeSelect) + ", " +
                        oTypeConfigName.GetEdmiSelect(cTypeSelect) + ", " +
                        oTypeConfigArticleNo.GetEdmiSelect(cTypeSelect) + ", ";

                    // Type-based article results are sorted and grouped by the type's BIM id.
                    cOrderBy = oTypeConfigBimID.SelectAs;
                    aMatchFields = new __Array(oTypeConfigBimID.SelectAs);
                }
                else
                {
                    // The find is for elements
                    cSelect += oElementConfigBimID.GetEdmiSelect("") + ", " +
                        oElementConfigArticleNo.GetEdmiSelect("") + ", " +
                        oElementConfigName.GetEdmiSelect("");

                    // Element-based article results are sorted and grouped by the element's own
                    // BIM id.
                    cOrderBy = oElementConfigBimID.SelectAs;
                    aMatchFields = new __Array(oElementConfigBimID.SelectAs);
                }

                // Restricts the search to elements contained in the given IFC space.
                cWhere = "xpfinstanceidtointeger(ContainedInStructure[xpfIndex('xpfGetInstanceTypeName(RelatingStructure)=''IFCSPACE''')].RelatingStructure)=" + nSpaceID.ToString();
            }

            // Do the search
            oQuery.OrderBy = cOrderBy;
            // Selects IfcElement instances with the built select, where and order; the remaining
            // arguments are passed unchanged.
            QueryResult oQueryResult = oQuery.SelectInstances("IfcElement", cSelect, cWhere, 0, 0, "", "", "", 32768);
            // A failed query or an empty result both give an empty array.
            if (!oConn.Success() || oQueryResult.NumberOfRows == 0)
            {
                return new __Array();
            }

            // Array containing ifc elements
            __Array aReturn = new __Array();

            oDbArticle = null;

            // structure that contains all occurrences by their matching value
            Hashtable aIndexTable = new Hashtable();

            // Match value of the current row; equal values share one occurrence.
            string cExtBuiltInType = "";

            // The query result rows are 0-based, unlike the Vulcan arrays.
            for (int nCnt = 0; nCnt <= oQueryResult.NumberOfRows - 1; nCnt++)
            {
                // Each row becomes an IfcElement built from its instance id and name, plus its
                // GlobalId.
                oIfcElement = new IfcElement(oQueryResult.RowInstanceId(nCnt), oQueryResult.CellTextByName(nCnt, "element_name"), oProject);
                oIfcElement.GUID = VulcanRTFuncs.Functions.AsString(oQueryResult.CellTextByName(nCnt, "GlobalId"));

                // Get the value of the first matching field that is set
                for (int n = 1; n <= aMatchFields.ALen(); n++)
                {
                    // Takes the first match field whose value is neither empty nor "0"; there is
                    // only one match field, so this is the value of that field.
                    cExtBuiltInType = oQueryResult.CellTextByName(nCnt, (string)aMatchFields[n - 1]);
                    // A "0" is treated like an empty value.
                    if (!VulcanRTFuncs.Functions.Empty(cExtBuiltInType) && cExtBuiltInType != "0")
                    {
                        break;
                    }
                }

                // If no value was found
                if (VulcanRTFuncs.Functions.Empty(cExtBuiltInType) || cExtBuiltInType == "0")
                {
                    // Falls back to the element name; a "0" name leaves the value empty.
                    cExtBuiltInType = oQueryResult.CellTextByName(nCnt, "element_name");
                    if (cExtBuiltInType == "0")
                    {
                        cExtBuiltInType = "";
                    }
                }

                // Check if we already have the occurrence in the index
                if (aIndexTable.ContainsKey(cExtBuiltInType))
                {
                    // An existing occurrence with the same match value receives this element, so
                    // its element count grows.
                    oDbArticle = (IfcRoomArticleOccurrence)aIndexTable[cExtBuiltInType];

                    oDbArticle.IfcElements.AAdd(__Usual.op_Implicit(oIfcElement));
                }
                else
                {
                    // The first element with a new match value creates an occurrence holding
                    // either a new room or a new article.
                    if (!oForArticle.Empty())
                    {
                        // The find is for rooms, not articles
                        oRoom = new Room(0, oProject, null, false);
                        // The room exists only in memory, with ID 0, and uses the match value as
                        // its room function number plus the space name from the row.
                        oRoom.RoomFunctionNumber = cExtBuiltInType;
                        oRoom.Name = oQueryResult.CellTextByName(nCnt, oSpaceConfigName.SelectAs);
                        oRoom.ProjectNo = oProject.Number;
                        oRoom.ProjectName = oProject.Name;

                        // Might be a space or a zone
                        long lSpaceID = (long)VulcanRTFuncs.Functions.Val(oQueryResult.CellTextByName(nCnt, "space_id"));
                        // A non-zero space_id means the element lies in an IfcSpace, which is
                        // attached to the room by instance id and GUID.
                        if (lSpaceID != 0)
                        {
                            oIfcSpace = new IfcSpace((int)lSpaceID, 0, oProject);
                            oIfcSpace.GUID = oQueryResult.CellTextByName(nCnt, "space_guid");

                            oRoom.IfcSpace = oIfcSpace;
                        }
                        else
                        {
                            // The room is a zone, use the values from the zone input for setting the names needed
                            cExtBuiltInType = "";

                            // For elements outside a space, the room is named after the containing
                            // structure; the cleared match value keeps this occurrence out of the
                            // index, so each such element becomes its own occurrence.
                            oRoom.RoomFunctionNumber = oQueryResult.CellTextByName(nCnt, "contained_type_name");
                            oRoom.Name = oQueryResult.CellTextByName(nCnt, "contained_name");
                        }

                        oOccArticle = oForArticle;
                        oOccRoom = oRoom;
                    }
                    else
                    {
                        // The article exists only in memory with ID 0; _MergeIfcArticleOccurrences
                        // may later swap it for a database article with the same BIM id.
                        oArticle = new Article(0, oProject, null, false);

                        // Do the matching on the bim id from the type, the type will have the bim id in this array
                        if (!oTypeConfigBimID.Empty())
                        {
                            // The article number, name and BIM id are read from the same source
                            // that was selected above: the element type or the element.
                            oArticle.ArticleNumber = oQueryResult.CellTextByName(nCnt, oTypeConfigArticleNo.SelectAs);
                            oArticle.Name = oQueryResult.CellTextByName(nCnt, oTypeConfigName.SelectAs);
                            oArticle._BimID = oQueryResult.CellTextByName(nCnt, oTypeConfigBimID.SelectAs);
                        }
                        else
                        {
                            oArticle.ArticleNumber = oQueryResult.CellTextByName(nCnt, oElementConfigArticleNo.SelectAs);
                            oArticle.Name = oQueryResult.CellTextByName(nCnt, oElementConfigName.SelectAs);
                            oArticle._BimID = oQueryResult.CellTextByName(nCnt, oElementConfigBimID.SelectAs);
                        }

                        oOccArticle = oArticle;
                        oOccRoom = oForRoom;
                    }

                    // Create a new in memory record
                    oDbArticle = new IfcRoomArticleOccurrence(oOccArticle, oOccRoom, null, oProject);
                    // Model occurrences carry no database quantity; their element count is held in
                    // IfcElements.
                    oDbArticle.Quantity = 0;
                    // The new occurrence starts with the current element as its only entry.
                    oDbArticle.IfcElements = new __Array(new __Usual[] { __Usual.op_Implicit(oIfcElement) });

                    oDbArticle.Project = oProject;
                    oDbArticle.Editable = false;
                    oDbArticle.HasChanged = false;

                    // Only non-empty match values are indexed, so rows without a value never share
                    // an occurrence.
                    if (!VulcanRTFuncs.Functions.Empty(cExtBuiltInType))
                    {
                        aIndexTable.Add(cExtBuiltInType, oDbArticle);
                    }

                    // The occurrence is added to the result once, on first sight; later elements
                    // are attached through the index.
                    aReturn.AAdd(__Usual.op_Implicit(oDbArticle));
                }
            }

            return aReturn;
        }
        #endregion

        /// <summary>Import dynamic data and delete unused dynamic data</summary>
        /// <param name="oResSpec">Query result containing the design attributes to import</param>
        public virtual string _ImportDynData(QueryResult oResSpec, FieldDataManager oFM, WindowCache oCache)
        {
            // Per-row prefix for error log entries, naming the field, its GUID and the value.
            string cMsg = "";
            object xVal;
            DynamicFieldData oField;
            string cErrorMsg = "";
            MsgLogger oLog;
            FieldCache oFC;

            int nRowCnt;
            __Array aDynDataToDelete = new __Array();

            // Collects errors from every step; its warning text is the return value.
            oLog = new MsgLogger();

            int nNoDynSpecRows = oResSpec.NumberOfRows;

            // Fetch all dynamic fields to determine which should be saved or deleted
            for (int n = 0; n <= oCache.Flags.Count - 1; n++)
            {
                // Starts with all existing dynamic data for every flag in the cache as candidates
                // for deletion; each field that the import touches is removed from this list
                // below.
                aDynDataToDelete.AAppend(oFM.Get(oCache.Flags[n].FlagNo));
            }

            // Each spec row holds one property value with field_type, the data column for that
            // type, pset_name, property_name and ifd_guid.
            for (int nSpecRow = 0; nSpecRow <= nNoDynSpecRows - 1; nSpecRow++)
            {
                // Type "C" reads text_data as a string.
                if (oResSpec.CellTextByName(nSpecRow, "field_type") == "C")
                {
                    xVal = (String)oResSpec.CellTextByName(nSpecRow, "text_data");
                }
                else if (oResSpec.CellTextByName(nSpecRow, "field_type") == "l")
                {
                    // Type "l" reads logical_data as an SDAI select value.
                    soltaDex.EDMIVBLib.tagSdaiSelect xX = oResSpec.CellByName(nSpecRow, "logical_data");
                    // The value becomes true only when boolVal equals 2, otherwise false.
                    xVal = (bool)(xX.Value.boolVal == 2);
                }
                else if (oResSpec.CellTextByName(nSpecRow, "field_type") == "N")
                {
                    // Type "N" converts the numeric_data text with Val.
                    xVal = __Usual.ToObject(VulcanRTFuncs.Functions.Val(oResSpec.CellTextByName(nSpecRow, "numeric_data")));
                }
                else
                {
                    // Rows of any other field type are logged and skipped.
                    oLog.LogErr(Language.GetLang("LANG_UNKNOWN_FIELD_TYPE") + ": " + oResSpec.CellTextByName(nSpecRow, "property_name") + "(" + oResSpec.CellTextByName(nSpecRow, "ifd_guid") + ")");
                    continue;
                }

                // The value part appears only when the value is not empty.
                cMsg = "\r\n" + Language.GetLang("LANG_FIELD") + ": " + oResSpec.CellTextByName(nSpecRow, "property_name") + " (" + oResSpec.CellTextByName(nSpecRow, "ifd_guid") + ") " + (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(xVal)) ? "" : Language.GetLang("LANG_VALUE") + ": " + VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit(xVal))) + "\r\n" + Language.GetLang("LANG_ERROR") + ": ";

                // Resolves the target field, by IFD GUID first and otherwise by pset and property
                // name.
                oFC = GetFieldCache(oResSpec.CellTextByName(nSpecRow, "ifd_guid"), oResSpec.CellTextByName( nSpecRow, "pset_name"), oResSpec.CellTextByName(nSpecRow, "property_name"), oCache);
                // Properties without a matching field are logged with their pset, property and
                // GUID, and skipped.
                if (oFC.Empty())
                {
                    oLog.LogErr("\r\n" + cMsg + Language.GetLang("LANG_UNKNOWN_FIELD") + string.Format(". (Pset: {0}, Prop: {1}, GUID: {2}", 
                        oResSpec.CellTextByName(nSpecRow, "pset_name"),oResSpec.CellTextByName(nSpecRow, "property_name"), oResSpec.CellTextByName(nSpecRow, "ifd_guid")));
                    continue;
                }

                // Linear search for existing data with the same flag, group, element and field
                // numbers; nAt is 1-based and 0 means not found.
                int nAt = 0;
                for (int nScan = 1; nScan <= aDynDataToDelete.ALen(); nScan++)
                {
                    DynamicFieldData oScan = (DynamicFieldData)__Usual.ToObject(aDynDataToDelete[nScan - 1]);
                    if (oScan.FlagNo == oFC.FlagNo && oScan.GroupNo == oFC.GroupNo &&
                        oScan.GroupElementNo == oFC.GroupElementNo && oScan.FieldNo == oFC.FieldNo)
                    {
                        nAt = nScan;
                        break;
                    }
                }
                // Existing data for an imported field is kept, so it is taken off the delete list.
                if (nAt > 0)
                {
                    oField = (DynamicFieldData)__Usual.ToObject(aDynDataToDelete[nAt - 1]);
                    // ADel shifts the later elements left and leaves a NIL at the end, so ASize
                    // then drops that last slot.
                    aDynDataToDelete.ADel((uint)nAt);
                    aDynDataToDelete.ASize(aDynDataToDelete.ALen() - 1);
                }

                // Writes the converted value into the field manager's item through the field
                // definition, logging problems to the same logger.
                DynamicImportAttribute oImpAtt = new DynamicImportAttribute(oFC, oFM, oProject);
                oImpAtt.Logger = (MsgLoggerBase)oLog;

                // A failed import is logged and the loop moves on to the next row.
                if (!oImpAtt.ImportDataValue(oFM.Item, xVal, null, null, null))
                {
                    oLog.LogErr("Error importing data to field");
                    continue;
                }
            }

            // Save the records, if there was any problem saving, keep the unused objects
            SaveResult nResult = oFM.SaveOptimized();
            // After a partial save nothing is deleted, and only the errors collected so far are
            // returned.
            if (nResult == SaveResult.PartialSave)
            {
                oLog.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                cErrorMsg = (String)oLog.GetWarningMessage("");
            }
            else
            {
                // After a complete save, every dynamic field that no spec row touched is deleted,
                // unless it is read-only.
                for (nRowCnt = 1; nRowCnt <= aDynDataToDelete.ALen(); nRowCnt++)
                {
                    oField = (DynamicFieldData)__Usual.ToObject(aDynDataToDelete[nRowCnt - 1]);
                    // Each deletion is saved on its own record.
                    if (!oField.ReadOnly)
                    {
                        oField.Delete();
                        oField.Save();
                    }
                    else
                    {
                        // Read-only fields are kept, and their group name is looked up in the
                        // cache for the log entry.
                        oFC = oCache.GetField(oField.FlagNo, oField.GroupNo, oField.GroupElementNo, oField.FieldNo);
                        oLog.LogErr("\r\n\r\n" + Language.GetLang("LANG_FIELD") + ": " + oFC.FieldGroupName + "\r\n" + Language.GetLang("LANG_FIELD_IS_READONLY"));
                    }
                }

                cErrorMsg = (String)oLog.GetWarningMessage("");
            }

            // An empty string means no errors or warnings were logged.
            return cErrorMsg;
        }

        /// <summary>Merges the occurrences read from db and model by room and article</summary>
        public virtual __Array _MergeIfcArticleOccurrences(__Array aInDb, __Array aInModel)
        {
            // Fetch all rooms and check if any occurrences exist there. If so, merge occurrences.

            IfcRoomArticleOccurrence oDbArticle, oModelArticle;

            bool found;

            __Array aResut;

            // Builds an IN list with one placeholder per unknown BIM id. Example: two ids give
            // "WHERE COALESCE(bim_id,article_func_no) IN (?, ?)".
            System.Text.StringBuilder sWhere = new System.Text.StringBuilder("WHERE COALESCE(bim_id,article_func_no) IN (");
            __Array aBimIDs = new __Array();
            uint axCnt, anCnt, nCnt, jCnt;

            // Both lengths are taken at the start, so model occurrences added to the result are
            // never compared with later model occurrences.
            jCnt = aInModel.ALen();
            anCnt = aInDb.ALen();

            // The result starts as a shallow copy, so database occurrences are the same objects
            // and the element lists attached below show up in both arrays.
            aResut = aInDb.ACloneShallow();

            // Each model occurrence is compared with every database occurrence.
            for (nCnt = 1; nCnt <= jCnt; nCnt++)
            {
                oModelArticle = (IfcRoomArticleOccurrence)__Usual.ToObject(aInModel[(int)nCnt - 1]);

                found = false;
                for (axCnt = 1; axCnt <= anCnt; axCnt++)
                {
                    // The inner loop has no break, so one model occurrence can attach its elements
                    // to several database occurrences, for example one per equipment list type.
                    oDbArticle = (IfcRoomArticleOccurrence)__Usual.ToObject(aInDb[(int)axCnt - 1]);

                    // A pair matches when the room function number and the article BIM id are
                    // equal.
                    if (oDbArticle.Room.RoomFunctionNumber == oModelArticle.Room.RoomFunctionNumber && oDbArticle.Article.BimID == oModelArticle.Article.BimID)
                    {
                        // An empty list takes the model's element array itself; otherwise the
                        // model elements are appended.
                        if (oDbArticle.IfcElements.Empty())
                        {
                            oDbArticle.IfcElements = oModelArticle.IfcElements;
                        }
                        else
                        {
                            oDbArticle.IfcElements.AAppend(oModelArticle.IfcElements);
                        }

                        found = true;
                    }
                }

                // A model occurrence with no database counterpart is added to the result as it is,
                // with Quantity 0.
                if (!found)
                {
                    // Add the occurrence
                    aResut.AAdd(__Usual.op_Implicit(oModelArticle));

                    // In-memory articles with no database ID but with a BIM id are collected so
                    // they can be looked up in the article table.
                    if (!oModelArticle.Article.Empty() && oModelArticle.Article.ID.Empty() && !oModelArticle.Article.BimID.Empty())
                    {
                        // Add this article to the list of unknown ids
                        aBimIDs.AAdd(oModelArticle.Article.BimID);
                        // A separator is added before every placeholder except the first.
                        if (aBimIDs.ALen() > 1)
                        {
                            sWhere.Append(", ");
                        }
                        sWhere.Append("?");
                    }
                }
            }

            // Closes the IN list; it is used only when at least one BIM id was collected.
            sWhere.Append(")");

            // The article lookup runs only when there are unknown BIM ids.
            if (!aBimIDs.Empty())
            {
                // Loads the full article rows, with group, tender level, document and image data,
                // for the collected ids compared with bim_id, or with the article number when
                // bim_id is NULL.
                SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                                                     " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + sWhere.ToString(), aBimIDs, false);

                // Create a hash table that will hold all articles
                Hashtable aArticles = new Hashtable();
                // A failed query leaves the table empty, so no article is replaced.
                if (oQuery.Success)
                {
                    while (!oQuery.EOF)
                    {
                        // Builds each article from its row.
                        Article oArticle = new Article((int)oQuery.FieldGetByName("article_id"), oProject, oQuery, true);

                        // If a article with the same bim_id doesnt exist in the storage, add it
                        if (!aArticles.Contains(oArticle.BimID))
                        {
                            // The first article read for a BIM id is kept and later ones are
                            // ignored.
                            aArticles.Add(oArticle.BimID, oArticle);
                        }

                        oQuery.Skip(1);
                    }
                }
                oQuery.Close();

                // Recounts the result, which now includes the added model occurrences.
                jCnt = aResut.ALen();

                // Loop through the occurrences and match them to real articles in the galtenix database, if they exist
                for (nCnt = 1; nCnt <= jCnt; nCnt++)
                {
                    // Every occurrence in the result is checked, database occurrences included,
                    // such as room rows grouped with article_id 0.
                    oModelArticle = (IfcRoomArticleOccurrence)__Usual.ToObject(aResut[(int)nCnt - 1]);

                    // Only articles with an empty ID and a BIM id are replaced.
                    if (oModelArticle.Article.ID.Empty() && !oModelArticle.Article.BimID.Empty())
                    {
                        // Check if a real article exists for this bim id
                        if (aArticles.Contains(oModelArticle.Article.BimID))
                        {
                            // The occurrence now points to the database article, so later checks
                            // see its real ToBeDrawn flag.
                            oModelArticle.Article = (Article)aArticles[oModelArticle.Article.BimID];
                        }
                    }
                }
            }

            // Returns the database occurrences followed by the unmatched model occurrences.
            return aResut;
        }

        /// <summary>
        /// Looks up one attribute value of a model instance by name, ignoring case; returns an
        /// empty string when the name is not found.
        /// </summary>
        public virtual string GetAttributeValue(int nInstanceID, __Usual cAttributeName)
        {
            // Fetches all name and value pairs of the instance through GetAttributeValues.
            __Array aAttribs = this.GetAttributeValues(nInstanceID);

            uint n;
            for (n = 1; n <= aAttribs.ALen(); n++)
            {
                // Column 0 holds the attribute name and column 1 its value; the first match
                // returns.
                if (((string)aAttribs[((int)n) - 1, 0]).Lower() == ((string)cAttributeName).Lower())
                {
                    return VulcanRTFuncs.Functions.AsString(aAttribs[((int)n) - 1, 1]);
                }
            }

            // Reached when no attribute name matches.
            return "";
        }

        /// <summary>
        /// Returns the attributes of a model instance as a two-dimensional Vulcan array of names
        /// and values.
        /// </summary>
        public virtual __Array GetAttributeValues(int nInstanceID)
        {
            // Runs the query GetAttribValuesForId under "galtenix" with the instance id as its
            // only parameter.
            QueryResult oRes = oConnection.ExecuteQuerySimple("galtenix", "GetAttribValuesForId", new __Array(nInstanceID), false);
            // Converts the EDMI query result into the array that GetAttributeValue searches.
            __Array aRes = oConnection.GetQueryResultAsArray(oRes);
            return aRes;
        }
    }
}
