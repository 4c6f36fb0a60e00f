/*
 * Represents a standard room stored in the standard_room table and loads, saves and deletes it
 * through the project's database connection. Load fills the fields from one row. Save inserts,
 * deletes or updates depending on the lNew, lDeleted and lHasChanged flags, then reloads and
 * refreshes the last-changed data. The other methods read related data for the same room id from
 * other tables and log tables: article occurrences, images, files, zones and change history. User
 * permission levels decide whether rooms and occurrences are editable and which columns Save
 * writes. Two small code blocks let runtime array scans and sorts match zone entries and order
 * occurrences.
 */
#pragma warning disable 1591, 1573, 0414, 0169, 0219
namespace Torvoza.Galtenix.Classes
{
    using global::System;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Torvoza.Galtenix;
    using global::Torvoza.Galtenix.SQL;
    using global::Torvoza.Galtenix.Library;
    using SQLQuery = global::Vo.Library.SQLQuery;
    using LibFunctions = global::Library.Functions;
    using RT = global::VulcanRTFuncs.Functions;

    /// <summary>
    /// Most queries here select by nID, so nID must hold the stored id before they run; Save
    /// assigns it for new rooms and LoadFromFuncNo assigns it from the matched row.
    /// </summary>
    public class StandardRoom : AbstractRoom
    {
        /// <summary>
        /// Room description, loaded from the description column and written back by the ordinary
        /// insert and the full update in Save.
        /// </summary>
        protected string cDescription = "";

        /// <summary>
        /// Template kind read from template_type: "E" or "R" (either case) marks an equipment or
        /// RDS template, and an empty value marks an ordinary room; Save picks its INSERT statement
        /// from it.
        /// </summary>
        private string cTemplateType = "";

        /// <summary>
        /// Equipment list type, written to the table only by the equipment-template INSERT in Save;
        /// Load does not read it back.
        /// </summary>
        private int nEquipmentListTypeId;

        /// <summary>
        /// Loads the row only for a non-empty id, so an id of 0 gives an unloaded object; the room
        /// is editable when the user's room rights are below the Limited level.
        /// </summary>
        public StandardRoom(int nID, Project oProject) : base(nID, oProject)
        {
            if (!RT.Empty(nID))
            {
                Load(null);
            }
            cZoneTable = "zone_std_room_map";
            cRoomDescriptionTable = "standard_room_description";
            lEditable = this.oProject.User.RoomRights < global::Domain.PermissionLevel.Limited;
        }

        /// <summary>
        /// Same as the first constructor, but lLoadAttributes false skips the database read even
        /// for a non-zero id, leaving name, description and other loaded fields at their defaults.
        /// </summary>
        public StandardRoom(int nID, Project oProject, bool lLoadAttributes) : base(nID, oProject)
        {
            if (!RT.Empty(nID) && lLoadAttributes)
            {
                Load(null);
            }
            cZoneTable = "zone_std_room_map";
            cRoomDescriptionTable = "standard_room_description";
            lEditable = this.oProject.User.RoomRights < global::Domain.PermissionLevel.Limited;
        }

        /// <summary>
        /// Takes the id from the query's "id" column and fills the fields from its current row;
        /// Load leaves a passed-in query open, so the caller keeps ownership and must close it.
        /// </summary>
        public StandardRoom(SQLQuery oQuery, Project oProject) : base((int)oQuery.FieldGetByName("id"), oProject)
        {
            Load(oQuery);
            cZoneTable = "zone_std_room_map";
            cRoomDescriptionTable = "standard_room_description";
            lEditable = this.oProject.User.RoomRights < global::Domain.PermissionLevel.Limited;
        }

        public string Description
        {
            get
            {
                return this.cDescription;
            }

            set
            {
                // Only a value that differs per StrEquals sets lHasChanged, so assigning the same
                // text again does not trigger an UPDATE in Save.
                if (!LibFunctions.StrEquals(this.cDescription, value))
                {
                    this.lHasChanged = true;
                    this.cDescription = value;
                }
            }
        }

        public string EquipmentCreated
        {
            get
            {
                return cCreated;
            }
        }

        /// <summary>
        /// Lists this room's article occurrences, built from the article_occurence database
        /// function and joined with article, quantity-category and nkkn data, as
        /// StandardRoomArticleOccurrence objects sorted by OrderString; returns an empty array when
        /// the query fails.
        /// </summary>
        public override __Array GetArticleOccurrences(bool lWithSubs, FieldQueryParts oQueryParts, Domain.EquipmentListType oListType)
        {
            int i;
            bool lOK;
            string cStationaryText;
            string cSubJoin;
            Article oArticle;
            StandardRoomArticleOccurrence oCount;
            StandardRoomArticleOccurrence oOccurrence;
            __Array aList;
            string cSql;
            string cQuery;
            __Array aArgument;
            SQLQuery oArticles;
            lOK = true;
            cStationaryText = "";
            cSubJoin = "";
            // The first function argument chooses whether sub-articles are included ("room") or
            // left out ("room-no-subarticle").
            if (lWithSubs)
            {
                cSubJoin = "room";
            }
            else
            {
                cSubJoin = "room-no-subarticle";
            }
            // Without a list type the function is called with two arguments and covers every list
            // type; with one, the type id is passed as a third argument.
            if (oListType == null)
            {
                cSql = "article_occurence(?,?)";
                aArgument = new __Array(new __Usual[] { cSubJoin, nID });
            }
            else
            {
                cSql = "article_occurence(?,?,?)";
                aArgument = new __Array(new __Usual[] { cSubJoin, nID, oListType.Id });
            }
            cQuery = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count , o.quantity_id, o.quantity, o.priority, o.table_name, o.status, o.equipment_list_type_id, o.project_id, o.gross, o.net, o.net_price, o.gross_price, o.no_subarticle,  o.owner, o.to_tender, o.comment, o.existing_quantity, o.responsibility, real_existing_quantity, o.sub_article_parent_id, asrq.category_id AS equipment_list_category_id, o.article_sub_category_id as article_sub_category_id ";
            // Extra select columns from oQueryParts are added with no parameters; their aliases in
            // SelectAs are read back per row further down.
            if (oQueryParts != null)
            {
                cQuery += oQueryParts.Select;
            }
            cQuery += " FROM " + cSql + " o " + "JOIN article a USING (article_id) " + "LEFT JOIN article_std_room_quantity asrq ON (asrq.article_id = o.article_id AND asrq.room_id = o.room_id AND asrq.quantity_id = o.quantity_id) " + "LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + "LEFT JOIN article sub_parent ON (o.sub_article_parent_id = sub_parent.article_id) ";
            // The join parameters are appended after the function arguments because the join text
            // follows the FROM clause, keeping the parameter order the same as the placeholder
            // order.
            if (oQueryParts != null)
            {
                cQuery += oQueryParts.Join;
                aArgument = LibFunctions.ArrayMerge(aArgument, oQueryParts.JoinParams);
            }
            // Sub-articles sort next to their parent because the parent's function number is
            // prefixed; e.g. parent "A1" with child "B2" gives "A1B2", which sorts straight after
            // "A1"; priority breaks ties.
            cQuery += " ORDER BY COALESCE(sub_parent.article_func_no||o.article_func_no,o.article_func_no), o.priority";
            oArticles = new SQLQuery(this.oProject.Connection, cQuery, aArgument);
            if (!oArticles.Success)
            {
                oArticles.Close();
                aList = new __Array(new __Usual[0]);
                return aList;
            }
            aList = new __Array(new __Usual[0]);
            while (!oArticles.EOF)
            {
                lOK = true;
                cStationaryText = "";
                // Users above Limited equipment rights get read-only occurrences with no status
                // note; otherwise an occurrence whose responsibility the user lacks at Limited
                // level is read-only and labelled as another responsibility.
                if (oProject.User.EquipmentRights > global::Domain.PermissionLevel.Limited)
                {
                    lOK = false;
                }
                else if (!oProject.User.HasResponsibilityPermission(oArticles.FieldGetStringByName("responsibility"), global::Domain.PermissionLevel.Limited))
                {
                    lOK = false;
                    cStationaryText = LibFunctions.AppendTextWithComma(cStationaryText, Languages.Language.GetLang("LANG_OTHER_RESPONSIBILITY"));
                }
                // Rows coming from article_sub_article are always read-only and carry their status
                // column in the status text.
                if (RT.__StringEquals(RT.AsString(oArticles.FieldGetByName("table_name")), "article_sub_article"))
                {
                    cStationaryText = LibFunctions.AppendTextWithComma(cStationaryText, RT.AsString(oArticles.FieldGetByName("status")));
                    lOK = false;
                }
                // A positive no_subarticle count is reported in the text as that number followed
                // by the sub-articles label, but it does not affect editability.
                if (oArticles.FieldGetByName("no_subarticle") > 0)
                {
                    cStationaryText = LibFunctions.AppendTextWithComma(cStationaryText, RT.AsString(oArticles.FieldGetByName("no_subarticle")) + " " + Languages.Language.GetLang("LANG_SUB_ARTICLES"));
                }
                // The Article is built from the current row of the same query, so every article
                // column selected above is available to it without another query.
                oArticle = new Article((int)oArticles.FieldGetByName("article_id"), oProject, oArticles, true);
                if (oListType != null)
                {
                    oCount = new StandardRoomArticleOccurrence(oArticle, this, oListType, oProject);
                }
                else
                {
                    // With no list-type filter, each occurrence gets the list type named by its
                    // own row's equipment_list_type_id.
                    oCount = new StandardRoomArticleOccurrence(oArticle, this, oProject.RoomPreferencesManager.EquipmentListTypeByID(oArticles.FieldGetIntByName("equipment_list_type_id")), oProject);
                }
                oCount.Project = oProject;
                oCount.Quantity = LibFunctions.FromDBToInt(oArticles.FieldGetByName("quantity"));
                oCount.Editable = lOK;
                oCount.ID = LibFunctions.FromDBToInt(oArticles.FieldGetByName("quantity_id"));
                oCount.Priority = RT.Trim(LibFunctions.FromDBToString(oArticles.FieldGetByName("priority")));
                oCount.Comment = LibFunctions.FromDBToString(oArticles.FieldGetByName("comment"));
                oCount.Owner = LibFunctions.FromDBToString(oArticles.FieldGetByName("owner"));
                oCount.FromStandardRoom = false;
                // Any positive sub_article_parent_id marks the occurrence as a sub-article.
                oCount.SubArticle = (oArticles.FieldGetIntByName("sub_article_parent_id") > 0);
                oCount.EquipmentListCategoryId = LibFunctions.FromDBToInt(oArticles.FieldGetByName("equipment_list_category_id"));
                // HasChanged is cleared after the loaded values are assigned, so the new
                // occurrence starts out unchanged.
                oCount.HasChanged = false;
                oCount.ToTender = LibFunctions.FromDBToLogic(oArticles.FieldGetByName("to_tender"));
                // Occurrences sent to tender get the in-purchase label appended last, after any
                // responsibility, status and sub-article notes.
                if (oCount.ToTender)
                {
                    cStationaryText = LibFunctions.AppendTextWithComma(cStationaryText, Languages.Language.GetLang("LANG_IN_PURCHASE"));
                }
                if (oQueryParts != null)
                {
                    // SelectAs and FieldCaches are parallel arrays: the value of the i-th alias
                    // column is attached under the i-th field cache; the loop counts from 1 while
                    // element access is 0-based.
                    for (i = 1; i <= (int)RT.ALen(oQueryParts.SelectAs); i++)
                    {
                        oCount.AddDynData((Domain.DynGui.FieldCache)__Usual.ToObject(oQueryParts.FieldCaches.__GetElement(i - 1)), oArticles.FieldGetByName((string)oQueryParts.SelectAs.__GetElement(i - 1)));
                    }
                }
                // Notes are appended in a fixed order, e.g. a sub-article row with two
                // sub-articles that is in tender yields status, then count with label, then
                // in-purchase label.
                oCount.Status = cStationaryText;
                RT.AAdd(aList, new __Usual(oCount));
                oArticles.Skip(1);
            }
            oArticles.Close();
            // Order strings are computed only after every row is read, because GetSubOrderString
            // is handed the whole list to look up related occurrences before the sort below.
            for (i = 1; i <= (int)RT.ALen(aList); i++)
            {
                oOccurrence = (StandardRoomArticleOccurrence)__Usual.ToObject(aList.__GetElement(i - 1));
                oOccurrence.OrderString = oOccurrence.GetSubOrderString("", aList);
            }
            // sort in order of orderstring
            aList = RT.ASort(aList, __Usual._NIL, __Usual._NIL, new OrderStringComparer());
            return aList;
        }

        public string EquipmentCreatedBy
        {
            get
            {
                return cCreatedBy;
            }
        }

        public int EquipmentListTypeId
        {
            get
            {
                return this.nEquipmentListTypeId;
            }

            set
            {
                if (this.nEquipmentListTypeId != value)
                {
                    this.nEquipmentListTypeId = value;
                    this.lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Reads this room's images from standard_room_image ordered by position and then time,
        /// adding the uploader's full name from users; returns null, not an empty array, when the
        /// query fails.
        /// </summary>
        public sealed override __Array Images
        {
            get
            {
                __Array aPictures;
                SQLQuery oQuery;
                StandardRoomPicture oPicture;
                string cDate;
                aPictures = new __Array(new __Usual[0]);
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT id, time, username, last_name ||', '||first_name as full_name, note, position FROM standard_room_image LEFT JOIN users USING (username) WHERE room_id=? ORDER BY position, time", new __Array(new __Usual[] { nID }), false);
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return null;
                }
                while (!oQuery.EOF)
                {
                    // The timestamp is turned into a display string before it goes into the
                    // picture object.
                    cDate = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                    oPicture = new StandardRoomPicture(this.oProject, oQuery.FieldGetIntByName("id"), cDate, oQuery.FieldGetStringByName("full_name"), oQuery.FieldGetStringByName("note"), oQuery.FieldGetIntByName("position"));
                    RT.AAdd(aPictures, new __Usual(oPicture));
                    oQuery.Skip(1);
                }
                oQuery.Close();
                return aPictures;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void GetLastChangedRoomSurfaceTreatment(params __Usual[] args)
        {
            SQLQuery oQuery;
            // Both placeholders take the id as a string: one for the MAX(time) subquery and one
            // for the outer filter.
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT username, time FROM log_room_surface_treatment_data_std_room WHERE time=(SELECT MAX(time) FROM log_room_surface_treatment_data_std_room WHERE room=?) AND room=?", new __Array(new __Usual[] { RT.AsString(this.ID), RT.AsString(this.ID) }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }
            if (oQuery.RowCount > 0)
            {
                cRoomSurfaceTreatmentChanged = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                cRoomSurfaceTreatmentChangedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("username"));
            }
            else
            {
                cRoomSurfaceTreatmentChanged = cRoomSurfaceTreatmentCreated;
                cRoomSurfaceTreatmentChangedBy = cRoomSurfaceTreatmentCreatedBy;
            }
            oQuery.Close();
        }

        /// <summary>
        /// True only for template type "E" in either case; an empty type gives false.
        /// </summary>
        public bool IsEquipmentTemplate
        {
            get
            {
                if (RT.Empty(cTemplateType))
                {
                    return false;
                }
                else
                {
                    return String.Compare(cTemplateType, "E", true) == 0;
                }
            }
        }

        /// <summary>
        /// Returns the room's own creation timestamp from Load; the RFP, created and created-by
        /// properties below use the same fields.
        /// </summary>
        public sealed override string RoomSurfaceTreatmentCreated
        {
            get
            {
                return cCreated;
            }
        }

        /// <summary>
        /// True only for template type "R" in either case; an empty type gives false.
        /// </summary>
        public bool IsRdsTemplate
        {
            get
            {
                if (RT.Empty(cTemplateType))
                {
                    return false;
                }
                else
                {
                    return String.Compare(cTemplateType, "R", true) == 0;
                }
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Array GetFiles(params __Usual[] args)
        {
            FileServiceManager oFileServiceMan;
            __Array aFiles;
            SQLQuery oFiles;
            StandardRoomFile oFile;
            oFileServiceMan = oProject.FileServiceManager;
            aFiles = new __Array(new __Usual[0]);
            oFiles = new SQLQuery(this.oProject.Connection,
                                  "SELECT * FROM standard_room_file " +
                                  "JOIN standard_room_file_map USING (fileid) " +
                                  "LEFT JOIN users u ON (uploaded_by=u.username) " +
                                  "WHERE room_id = ? ORDER BY document_name",
                                  new __Array(new __Usual[] { nID }), false);
            if (!oFiles.Success)
            {
                oFiles.Close();
                return null;
            }
            while (!oFiles.EOF)
            {
                // The id is passed first and the rest of the file's data is then read from the
                // same row, which Load must do before the cursor moves on.
                oFile = new StandardRoomFile((int)oFiles.FieldGetByName("fileid"),
                                             this,
                                             this.oProject);
                // Read the current file's data
                oFile.Load(oFiles);

                oFile.FileServiceManager = oFileServiceMan;
                RT.AAdd(aFiles, new __Usual(oFile));
                oFiles.Skip(1);
            }
            oFiles.Close();
            return aFiles;
        }

        /// <summary>
        /// A fresh picture object with id 0, position 0 and empty texts, not yet tied to any stored
        /// image.
        /// </summary>
        public sealed override DBItemPicture NewImageObject
        {
            get
            {
                return new StandardRoomPicture(this.oProject, 0, "", "", "", 0);
            }
        }

        /// <summary>
        /// Here the current room is the copy target: if it already holds occurrences for the list
        /// type, the user must confirm before the base class copies from nFromRoom.
        /// </summary>
        public override bool CopyEquipmentFrom(int nFromRoom, Domain.EquipmentListType oListType)
        {
            __Array aOcc;
            // Sub-articles are included, so a room that holds only sub-articles still counts as
            // non-empty.
            aOcc = this.GetArticleOccurrences(true, null, oListType);
            if (!RT.Empty(aOcc))
            {
                if (!LibFunctions.YesNoWarningBox(Languages.Language.GetLang("LANG_WARNING"),
                    String.Format(Languages.Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), RoomFunctionNumber), null))
                {
                    return false;
                }
            }
            return base.CopyEquipmentFrom(nFromRoom, oListType);
        }

        public sealed override string RFPCreated
        {
            get
            {
                return cCreated;
            }
        }

        /// <summary>
        /// With a null query it selects its own row by nID and closes that query afterwards; with a
        /// query given it reads the current row and leaves the query open; a missing row or failed
        /// query returns false and changes no fields.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            bool lCloseQuery;
            lCloseQuery = false;
            if (oQuery == null)
            {
                lCloseQuery = true;
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM standard_room s " +
                                      "WHERE s.id=?",
                                      new __Array(new __Usual[] { nID }));
                if (!oQuery.Success || oQuery.EOF)
                {
                    oQuery.Close();
                    return false;
                }
            }
            cName = LibFunctions.FromDBToString(oQuery.FieldGetByName("name"));
            cDescription = LibFunctions.FromDBToString(oQuery.FieldGetByName("description"));
            cCreatedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("created_by"));
            // The created time is kept as a formatted string, and the change-date fallbacks and
            // comparisons elsewhere work on strings in that format.
            cCreated = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
            cRoomFunctionNumber = LibFunctions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
            nProgrammedSqm = LibFunctions.FromDBToFloat(oQuery.FieldGetByName("programmed_sqm"));
            cTemplateType = LibFunctions.FromDBToString(oQuery.FieldGetByName("template_type"));
            cNote = LibFunctions.FromDBToString(oQuery.FieldGetByName("room_note"));
            if (lCloseQuery)
            {
                oQuery.Close();
            }
            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public override FileRecord NewFile(params __Usual[] args)
        {
            FileRecord oFileRecord;
            StandardRoomFile oFile;
            FileServiceManager oFileServiceMan;
            oFileServiceMan = oProject.FileServiceManager;
            oFile = new StandardRoomFile(0, this, this.oProject);
            oFile.FileServiceManager = oFileServiceMan;
            oFileRecord = oFile;
            return oFileRecord;
        }

        public sealed override string RFPCreatedBy
        {
            get
            {
                return cCreatedBy;
            }
        }

        /// <summary>
        /// Fixed at 1 for every standard room; RoomSurfaceTreatmentType and EquipmentTypeFor return
        /// the same value.
        /// </summary>
        public sealed override int RFPType
        {
            get
            {
                return 1;
            }
        }

        public sealed override string RoomSurfaceTreatmentCreatedBy
        {
            get
            {
                return cCreatedBy;
            }
        }

        public sealed override int RoomSurfaceTreatmentType
        {
            get
            {
                return 1;
            }
        }

        public string TemplateType
        {
            get
            {
                return this.cTemplateType;
            }

            set
            {
                // Only a differing value marks the room changed; the value is saved by the full
                // update or the template INSERT, which decides the template kind.
                if (!LibFunctions.StrEquals(value, this.cTemplateType))
                {
                    this.cTemplateType = value;
                    this.lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// The list type is ignored and the result is always 1.
        /// </summary>
        public override int EquipmentTypeFor(Domain.EquipmentListType oListType)
        {
            int nRes;
            nRes = 1;
            return nRes;
        }

        /// <summary>
        /// The list type is ignored; the text is the localized standard-room label in parentheses.
        /// </summary>
        public override string EquipmentTypeTextFor(Domain.EquipmentListType oListType)
        {
            string cRes;
            cRes = "(" + Languages.Language.GetLang("LANG_STANDARD_ROOM") + ")";
            return cRes;
        }

        /// <summary>
        /// Loads zones once per object into aZones as {zone_type, zone, true} entries; the flag is
        /// set before the query, so a failed query is not retried on later calls and leaves aZones
        /// as it was.
        /// </summary>
        public sealed override void LoadZoneInfo()
        {
            SQLQuery oZone;
            if (!lZonesLoaded)
            {
                lZonesLoaded = true;
                // cZoneTable is set in the constructors, so this must not run before construction
                // has finished.
                oZone = new SQLQuery(this.oProject.Connection, "SELECT zone,zone_type FROM " + cZoneTable + " WHERE room=?", new __Array(new __Usual[] { nID }));
                if (!oZone.Success)
                {
                    oZone.Close();
                    return;
                }
                aZones = new __Array(new __Usual[0]);
                while (!oZone.EOF)
                {
                    RT.AAdd(aZones, new __Array(new __Usual[] { LibFunctions.FromDBToString(oZone.FieldGetByName("zone_type")), LibFunctions.FromDBToString(oZone.FieldGetByName("zone")), true }));
                    oZone.Skip(1);
                }
                oZone.Close();
            }
        }

        /// <summary>
        /// Here the other room is the target: a StandardRoom is loaded for nToRoom and, if it
        /// already has occurrences for the list type, the user must confirm before the base class
        /// copies into it.
        /// </summary>
        public override bool CopyEquipment(int nToRoom, Domain.EquipmentListType oListType)
        {
            __Array aOcc;
            StandardRoom oOtherRoom;
            oOtherRoom = new StandardRoom(nToRoom, oProject);
            aOcc = oOtherRoom.GetArticleOccurrences(true, null, oListType);
            if (!RT.Empty(aOcc))
            {
                if (!LibFunctions.YesNoWarningBox(Languages.Language.GetLang("LANG_WARNING"),
                    String.Format(Languages.Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), oOtherRoom.RoomFunctionNumber), null))
                {
                    return false;
                }
            }
            return base.CopyEquipment(nToRoom, oListType);
        }

        /// <summary>
        /// Sets the equipment created and changed fields from the first and last version rows of
        /// this room's quantities for the given list type; oListType must not be null since its Id
        /// is read.
        /// </summary>
        public override void GetLastChangedEquipment(Domain.EquipmentListType oListType)
        {
            SQLQuery oQuery;
            // Each of the four scalar subqueries needs its own room and list-type pair, so the
            // argument array repeats the string id and type id four times in placeholder order; a
            // SELECT with no FROM returns one row.
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT (select version_start FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start LIMIT 1) AS created, (select username FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start LIMIT 1) AS created_by, (select version_start FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start DESC LIMIT 1) as modified,(select username FROM article_std_room_quantity_version where room_id = ? AND equipment_list_type_id = ? ORDER BY version_start DESC LIMIT 1) as modified_by", new __Array(new __Usual[] { RT.AsString(this.ID), oListType.Id, RT.AsString(this.ID), oListType.Id, RT.AsString(this.ID), oListType.Id, RT.AsString(this.ID), oListType.Id }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }
            if (oQuery.RowCount != 0)
            {
                cEquipmentCreated = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
                cEquipmentCreatedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("created_by"));
                cEquipmentChanged = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("modified"));
                cEquipmentChangedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("modified_by"));
            }
            oQuery.Close();
        }

        /// <summary>
        /// New occurrences are flagged as new and editable regardless of user rights, and get the
        /// project's default priority.
        /// </summary>
        public override ArticleOccurrence CreateOccurrence(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType)
        {
            StandardRoomArticleOccurrence oRes;
            oRes = new StandardRoomArticleOccurrence(oItem, oOccursIn, oListType, oProject);
            oRes.IsNew = true;
            // new occurrences always editable
            oRes.Editable = true;

            oRes.Priority = oProject.GetDefaultPriority();
            return oRes;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void GetLastChanged(params __Usual[] args)
        {
            SQLQuery oQuery;
            string cSql;
            cSql = "SELECT * FROM " +
              "(SELECT username, time FROM log_standard_room WHERE room=? ORDER BY time DESC LIMIT 1) core " +
              "UNION ALL " +
              "(SELECT username, time FROM log_rfp_data_std_room WHERE room=? ORDER BY time DESC LIMIT 1) " +
              "UNION ALL " +
              "(SELECT username, time FROM log_article_std_room_quantity WHERE room_id=? ORDER BY time DESC LIMIT 1) " +
              "UNION ALL " +
              "(SELECT username, time FROM log_room_surface_treatment_data_std_room WHERE room=? ORDER BY time DESC LIMIT 1) " +
            "ORDER BY time DESC LIMIT 1";

            // The id is passed four times, once per log subquery; the outer ORDER BY with LIMIT 1
            // keeps only the newest of the up to four rows.
            oQuery = new SQLQuery(this.oProject.Connection, cSql, new __Array(new __Usual[] { this.nID, this.nID, this.nID, this.nID }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }
            if (!oQuery.EOF)
            {
                cChanged = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                cChangedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("username"));
            }
            else
            {
                cChanged = cCreated;
                cChangedBy = cCreatedBy;
            }
            oQuery.Close();
        }

        [ClipperCallingConvention(new string[] { })]
        public override void GetLastChangedRFP(params __Usual[] args)
        {
            SQLQuery oQuery;
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT username, time FROM log_rfp_data_std_room WHERE room=? ORDER BY time DESC LIMIT 1", new __Array(new __Usual[] { this.ID }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }
            if (oQuery.RowCount > 0)
            {
                cRFPChanged = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                cRFPChangedBy = LibFunctions.FromDBToString(oQuery.FieldGetByName("username"));
            }
            else
            {
                cRFPChanged = RFPCreated;
                cRFPChangedBy = RFPCreatedBy;
            }
            oQuery.Close();
            cChanged = cRFPChanged;
            cChangedBy = cRFPChangedBy;
        }

        /// <summary>
        /// Loads the room whose function number equals the trimmed text; empty input, a failed
        /// query, no match or more than one match all return false and leave the object untouched.
        /// </summary>
        public virtual bool LoadFromFuncNo(string cFuncNo)
        {
            SQLQuery oQuery;
            bool lRes;
            cFuncNo = RT.AllTrim(cFuncNo);
            if (cFuncNo.Length == 0)
            {
                return false;
            }
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM standard_room s WHERE room_func_no=?", new __Array(new __Usual[] { cFuncNo }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            else if (oQuery.RowCount != 1)
            {
                oQuery.Close();
                return false;
            }
            // nID is taken from the matched row before Load, so later queries by id refer to this
            // room; the flags are then reset so the loaded state counts as saved and unchanged.
            nID = (int)oQuery.FieldGetByName("id");
            lRes = Load(oQuery);
            lHasChanged = false;
            lNew = false;
            oQuery.Close();
            return lRes;
        }

        /// <summary>
        /// Persists by state: a new room is inserted, a deleted one removed, an unchanged one left
        /// alone, and a changed one updated in full or, with Limited room and equipment rights,
        /// only its note.
        /// </summary>
        public override bool Save()
        {
            SQLQuery oQuery;
            bool lRes;
            if (lNew)
            {
                // The id comes from the room_id_seq sequence before the INSERT, so the new row and
                // nID share that value.
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "room_id_seq" }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                nID = (int)oQuery.FieldGet(1);
                // An ordinary room stores description and area; a template row stores its template
                // type instead, and only an equipment template also stores its list type id.
                if (RT.Empty(cTemplateType))
                {
                    oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO standard_room (id, name, description, room_func_no, programmed_sqm, room_note) VALUES (?,?,?,?,?,?)", new __Array(new __Usual[] { nID, cName, cDescription, cRoomFunctionNumber, nProgrammedSqm, cNote }), new __Array(new __Usual[] { false, true, true, true, false, true }));
                }
                else if (this.IsEquipmentTemplate)
                {
                    oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO standard_room (id, name, template_type, room_func_no, room_note, equipment_list_type_id) VALUES (?,?,?,?,?,?)", new __Array(new __Usual[] { nID, cName, cTemplateType, cRoomFunctionNumber, cNote, nEquipmentListTypeId }), new __Array(new __Usual[] { false, true, true, true, true, false }));
                }
                else
                {
                    oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO standard_room (id, name, template_type, room_func_no, room_note) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { nID, cName, cTemplateType, cRoomFunctionNumber, cNote }), new __Array(new __Usual[] { false, true, true, true, true }));
                }
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                // Reloading by the new id reads the stored row back, and GetLastChanged then sets
                // the change fields, falling back to the created values when no log row exists.
                this.Load(null);
                oQuery.Close();
                this.GetLastChanged();
                lNew = false;
                return true;
            }
            if (lDeleted)
            {
                // The id is passed as a string here; the return value reports only whether the
                // DELETE succeeded.
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM standard_room WHERE id=?", new __Array(new __Usual[] { RT.AsString(nID) }));
                lRes = oQuery.Success;
                oQuery.Close();
                return lRes;
            }
            else if (!lHasChanged)
            {
                return true;
            }
            else if (this.Project.User.RoomRights >= global::Domain.PermissionLevel.Limited && oProject.User.EquipmentRights >= global::Domain.PermissionLevel.Limited)
            {
                oQuery = new SQLQuery(this.oProject.Connection, "UPDATE standard_room SET room_note=? WHERE id=?", new __Array(new __Usual[] { cNote, nID }), true);
                lRes = oQuery.Success;
                oQuery.Close();
                this.GetLastChanged();
                return lRes;
            }
            else
            {
                // The full update writes name, description, area, template type, function number
                // and note, then reloads so the fields match what is stored.
                oQuery = new SQLQuery(this.oProject.Connection, "UPDATE standard_room SET name=?, description=?, programmed_sqm=?, template_type=?, room_func_no=?, room_note=? WHERE id=?", new __Array(new __Usual[] { cName, cDescription, nProgrammedSqm, cTemplateType, cRoomFunctionNumber, cNote, nID }), new __Array(new __Usual[] { true, true, false, true, true, true, false }));
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                oQuery.Close();
                this.Load(null);
                this.GetLastChanged();
                return true;
            }
        }

        /// <summary>
        /// Keeps one zone per type for this room in the database and in aZones: an empty name
        /// removes an existing entry, a new type is inserted, and a different name updates it;
        /// returns true only when the database changed.
        /// </summary>
        public override bool SetZone(string cType, string cName)
        {
            string cZoneType;
            uint nAt;
            SQLQuery oQuery;
            bool lChanged;
            lChanged = false;
            // aZones must be loaded before the scan; nAt is the 1-based index of the matching
            // entry, or 0 when none matches.
            this.LoadZoneInfo();
            cZoneType = cType;
            // Find in all loaded objects
            nAt = RT.AScanExact(aZones, new ZoneTypeMatcher(cZoneType));
            // Column index 1 of an entry holds the zone name, so the removal needs an existing
            // entry with a non-empty name and an empty name passed in.
            if (nAt != 0 && RT.Empty(cName) && !RT.Empty(aZones.__GetElement(new int[] { (int)nAt - 1, 1 })))
            {
                // Remove this one if the name value passed was empty
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM " + cZoneTable + " " + "WHERE room=? AND zone_type=?", new __Array(new __Usual[] { this.nID, cZoneType }));
                // If succedded then remove it from objects
                if (oQuery.Success)
                {
                    // ADel leaves an empty slot at the end, and the resize drops it so the array
                    // length goes down by one.
                    RT.ADel(aZones, nAt);
                    RT.ASize(aZones, RT.ALen(aZones) - 1);
                    lChanged = true;
                }
                oQuery.Close();
            }
            else if (nAt < 1 && !RT.Empty(cName))
            {
                // Should set an unexisting one (maybe deleted)

                // if room is a part of any rfp, give the choice to cancel or delete it
                oQuery = new SQLQuery(this.oProject.Connection,
                                      "SELECT count(*) " +
                                      " FROM rfp_zone_view v " +
                                      "JOIN rfp_data_std_room d USING (flag_no, group_no, group_element_no) " +
                                      "WHERE d.room=? AND v.type=?",
                                      new __Array(new __Usual[] { this.nID, cZoneType }));
                // A failed count query returns false before anything is written.
                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                // When RFP data is linked to this zone type, the user either cancels, which
                // returns false, or agrees that those RFP rows are deleted before the zone is
                // inserted.
                if (oQuery.FieldGet(1) > 0)
                {
                    if (!LibFunctions.YesNoBox(Languages.Language.GetLang("LANG_WARNING"),
                                               LibFunctions.StringMerge(Languages.Language.GetLang("LANG_SOLVE_ERROR_212"),
                                                                        cRoomFunctionNumber),
                                               oProject.ShellWindow))
                    {
                        oQuery.Close();
                        return false;
                    }
                    oQuery.Close();
                    oQuery = new SQLQuery(this.oProject.Connection,
                                          "DELETE FROM rfp_data_std_room USING rfp_zone_view " +
                                          "WHERE rfp_data_std_room.flag_no=rfp_zone_view.flag_no AND " +
                                          "rfp_data_std_room.group_no=rfp_zone_view.group_no AND " +
                                          "rfp_data_std_room.group_element_no=rfp_zone_view.group_element_no " +
                                          "AND rfp_data_std_room.room=? AND rfp_zone_view.type=?",
                                          new __Array(new __Usual[] { this.nID, cZoneType }));
                    // If the RFP cleanup fails the zone is not inserted.
                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return false;
                    }
                }
                oQuery.Close();
                oQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO " + cZoneTable + " (room, zone_type, zone) VALUES (?,?,?) ", new __Array(new __Usual[] { this.nID, cZoneType, cName }));
                if (oQuery.Success)
                {
                    // Add the newly added zone to the objects, too
                    RT.AAdd(aZones, new __Array(new __Usual[] { cZoneType, cName }));
                    // The entry added to aZones holds only type and name, unlike the three-element
                    // entries built by LoadZoneInfo.
                    lChanged = true;
                }
                oQuery.Close();
            }
            else if (nAt != 0 && !RT.Empty(cName) && !LibFunctions.StrEquals(cName, (string)aZones.__GetElement(new int[] { (int)nAt - 1, 1 })))
            {
                // Else, since it exits, update it, this is for case we are changing e.g bed to livingroom
                oQuery = new SQLQuery(this.oProject.Connection, "UPDATE " + cZoneTable + " SET zone=? WHERE room=? AND zone_type=?", new __Array(new __Usual[] { cName, this.nID, cZoneType }));
                if (oQuery.Success)
                {
                    // Only the name column of the cached entry is replaced, keeping it in step
                    // with the updated row.
                    aZones.__SetElement(cName, new int[] { (int)nAt - 1, 1 });
                    lChanged = true;
                }
                oQuery.Close();
            }
            return lChanged;
        }

        [ClipperCallingConvention(new string[] { })]
        public override string TabWindowUpdatedByOtherUser(params __Usual[] args)
        {
            string cRes;
            string cDate;
            string cUser;
            string cOurDate;
            SQLQuery oQuery;
            oQuery = new SQLQuery(this.Project.Connection,
                                  "SELECT username, time FROM log_rfp_data_std_room WHERE room=? ORDER BY time DESC LIMIT 1",
                                  new __Array(new __Usual[] { this.ID }));
            if (!oQuery.Success)
            {
                oQuery.Close();
                return "";
            }
            cDate = "";
            cUser = "";
            if (!oQuery.EOF)
            {
                cDate = LibFunctions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
                cUser = LibFunctions.FromDBToString(oQuery.FieldGetByName("username"));
            }
            cOurDate = RFPChanged;
            oQuery.Close();
            // The two times are compared as formatted strings, not as date values.
            if (String.Compare(cDate, cOurDate) > 0)
            {
                cRes = cUser;
            }
            else
            {
                cRes = "";
            }
            return cRes;
        }

        /// <summary>
        /// All occurrences with sub-articles across every list type, loaded anew from the database
        /// on each read.
        /// </summary>
        public override __Array Occurrences
        {
            get
            {
                return this.GetArticleOccurrences(true, null, null);
            }
        }

        /// <summary>
        /// Scan block for AScanExact: matches an aZones entry whose first element, the zone type,
        /// equals the given type under the runtime's inexact comparison.
        /// </summary>
        private sealed class ZoneTypeMatcher : Codeblock
        {
            private readonly string cZoneType;

            internal ZoneTypeMatcher(string cZoneType) : base(1)
            {
                this.cZoneType = cZoneType;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual x = Codeblock._BlockArg(args, 0);
                return __Usual.__InexactEquals(((__Array)x).__GetElement(0), cZoneType);
            }
        }

        /// <summary>
        /// Sort block for ASort: returns true when the first item's OrderString is less than the
        /// second's, giving ascending order; the property is read late-bound by name.
        /// </summary>
        private sealed class OrderStringComparer : Codeblock
        {
            internal OrderStringComparer() : base(2)
            {
            }

            public override __Usual Eval(params __Usual[] args)
            {
                __Usual x = Codeblock._BlockArg(args, 0);
                __Usual y = Codeblock._BlockArg(args, 1);
                return RT.IVarGet(__Usual.ToObject(x), "OrderString") < RT.IVarGet(__Usual.ToObject(y), "OrderString");
            }
        }
    }
}
