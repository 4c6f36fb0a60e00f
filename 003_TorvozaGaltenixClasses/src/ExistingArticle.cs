/*
 * Represents one row of the article_existing_equipment table and moves it between the database and
 * memory. The constructor picks one of three paths from its arguments: an id loads the row through
 * LoadFromDB, a query copies its current row through Load, and no id or query makes a new unsaved
 * record. Property setters store a value and set lHasChanged only when it differs from the current
 * one. Save then inserts, deletes or updates according to lNew and lDeleted, and clears both flags
 * on success. Copy produces an unsaved twin whose first Save also duplicates the source's
 * existing_article_data rows, through nCopySpecFromIdAtSave.
 */
using Library;
using Torvoza;
using Torvoza.Galtenix.Library;
using System;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using VulcanRTFuncs;
using Languages;
using System.Runtime.InteropServices;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    /// <summary>
    /// In-memory copy of one equipment row; each protected field matches a column written by Save,
    /// and Room and Article are built from the row's ids and joined columns.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class ExistingArticle : DBItem
    {
        /// <summary>
        /// Room linked through room_id; null when none is set, and Save writes its ID or 0 when it
        /// is empty.
        /// </summary>
        protected Room oRoom;
        /// <summary>
        /// Linked article. AssignRoom and ArticleSpecChanges refuse to work while it is empty, and
        /// Save writes its ID or 0 to article_id.
        /// </summary>
        protected Article oArticle;
        /// <summary>
        /// Id of the record whose spec rows the next insert duplicates; Copy sets it, Save resets
        /// it to 0 after the copy runs, and 0 means no copy.
        /// </summary>
        protected int nCopySpecFromIdAtSave;
        /// <summary>
        /// Written to quantity_id; set together with the room in AssignRoom and cleared to 0 by
        /// DeAssignRoom.
        /// </summary>
        protected int nQuantityID;
        /// <summary>
        /// The constructor sets every string field to "" before any load, so a new record or a
        /// failed load holds empty strings rather than null.
        /// </summary>
        protected string cStatus;
        protected string cCurrentRoom;
        protected string cCurrentBuilding;
        protected string cLevel1;
        protected string cLevel2;
        protected string cLevel3;
        protected string cCode;
        protected string cModel;
        protected string cManufacture;
        protected string cSupplier;
        /// <summary>
        /// Numeric fields are read with FromDBToFloat and compared with != in their setters.
        /// </summary>
        protected __VOFloat nPrice;
        protected __VOFloat nValue;
        /// <summary>
        /// Read through FromDBToDword, so it holds an unsigned 32-bit value.
        /// </summary>
        protected uint nBarcode;
        protected __VOFloat nTransfercost;
        protected __VOFloat nUpgradeCost;
        /// <summary>
        /// Read from and written to the column spelled purcase_date.
        /// </summary>
        protected __VODate dPurchaseDate;
        protected string cComment;
        protected string cRegistrationNo;
        /// <summary>
        /// Shown through DifferentSpecText as a localized yes or no.
        /// </summary>
        protected bool lDifferentSpec;
        protected string cDifferentSpecComment;
        /// <summary>
        /// Arguments are positional (project, id, query), and any missing one stays
        /// default(__Usual). For example, (project) gives a new record, (project, 12) loads id 12,
        /// and (project, NIL, query) reads the query's current row. An id wins over a query when
        /// both are given.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oProject", "uId", "oQuery" })]
        public ExistingArticle(params __Usual[] a)
        {
            __Usual uProject = default(__Usual);
            __Usual uId = default(__Usual);
            __Usual uQuery = default(__Usual);
            // The nested length checks accept zero to three arguments without indexing past the
            // end.
            if (a != null && a.Length > 0)
            {
                uProject = a[0];
                if (a.Length > 1)
                {
                    uId = a[1];
                    if (a.Length > 2)
                    {
                        uQuery = a[2];
                    }
                }
            }
            this.cStatus = "";
            this.cCurrentRoom = "";
            this.cCurrentBuilding = "";
            this.cLevel1 = "";
            this.cLevel2 = "";
            this.cLevel3 = "";
            this.cCode = "";
            this.cModel = "";
            this.cManufacture = "";
            this.cSupplier = "";
            this.cComment = "";
            this.cRegistrationNo = "";
            this.cDifferentSpecComment = "";
            // The project must be set before loading, because LoadFromDB and Save use
            // oProject.Connection and Load passes oProject to Room and Article.
            this.oProject = (Project)__Usual.ToObject(uProject);
            // The result of LoadFromDB is ignored here; if no row matches, nID keeps the given id
            // and the string fields stay empty.
            if (__Usual.__InexactNotEquals(uId, __Usual._NIL))
            {
                this.nID = (int)uId;
                this.LoadFromDB(new __Usual[0]);
                return;
            }
            if (__Usual.__InexactNotEquals(uQuery, __Usual._NIL))
            {
                this.Load((SQLQuery)__Usual.ToObject(uQuery));
                return;
            }
            // Only the no-id, no-query path marks the record new, which makes the next Save an
            // insert.
            this.lNew = true;
        }
        /// <summary>
        /// Runs the single query whose aliases Load reads: the equipment columns, an image_count
        /// subquery, and room and article columns from LEFT JOINs, so missing links give nulls
        /// rather than losing the row. Returns true only when exactly one row comes back. A failed
        /// query or a zero-row result returns false, and the query is closed on both paths.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual bool LoadFromDB(params __Usual[] a)
        {
            bool result;
            SQLQuery sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT e.*, (SELECT count(*) FROM existing_article_image WHERE existing_article_id=e.id) as image_count, r.name AS room_name, r.room_func_no, r.arcitect_no, r.user_room_no, a.article_func_no, a.name AS to_article_name, a.price as to_article_price  FROM article_existing_equipment e LEFT OUTER JOIN room r ON e.room_id=r.id LEFT OUTER JOIN article a USING (article_id) WHERE e.id =?", new __Array(new __Usual[]
			{
				this.nID
			}), false);
            if (sQLQuery.Success)
            {
                if (sQLQuery.RowCount == 1)
                {
                    this.Load(sQLQuery);
                    sQLQuery.Close();
                    result = true;
                    return result;
                }
            }
            sQLQuery.Close();
            result = false;
            return result;
        }
        /// <summary>
        /// Builds a new, unsaved record in the same project and copies the values through the
        /// setters, except for nBarcode, which is assigned to the field directly. Room, quantity id
        /// and id are not copied, so the copy has no room and gets its own id at Save. For example,
        /// copying record 42 and saving the copy inserts a row with the next sequence id, such as
        /// 57, and then copies 42's existing_article_data rows to 57.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override DBRecord Copy(params __Usual[] a)
        {
           ExistingArticle existingArticle = new ExistingArticle(new __Usual[]
			{
				 __Usual.op_Implicit(oProject)
			});
            existingArticle.Article = this.oArticle;
            existingArticle.ArticleCode = this.cCode;
            existingArticle.Comment = this.cComment;
            existingArticle.CurrentBuilding = this.cCurrentBuilding;
            existingArticle.CurrentRoom = this.cCurrentRoom;
            existingArticle.CurrentLevel1 = this.cLevel1;
            existingArticle.CurrentLevel2 = this.cLevel2;
            existingArticle.CurrentLevel3 = this.cLevel3;
            existingArticle.DifferentSpecComment = this.cDifferentSpecComment;
            existingArticle.DifferentSpec = this.lDifferentSpec;
            existingArticle.Manufacture = this.cManufacture;
            existingArticle.Model = this.cModel;
            existingArticle.Name = this.cName;
            existingArticle.nBarcode = this.Barcode;
            existingArticle.Price = this.nPrice;
            existingArticle.PurchaseDate = this.dPurchaseDate;
            existingArticle.RegistrationNo = this.cRegistrationNo;
            existingArticle.Status = this.cStatus;
            existingArticle.Supplier = this.cSupplier;
            existingArticle.Transfercost = this.nTransfercost;
            existingArticle.UpgradeCost = this.nUpgradeCost;
            existingArticle.Value = this.nValue;
            existingArticle.CopySpecFromIdAtSave = this.nID;
            return existingArticle;
        }
        /// <summary>
        /// Reads the query's current row without moving the cursor. It expects the column aliases
        /// of LoadFromDB's query (room_name, to_article_name, image_count and so on), so any other
        /// query passed in needs the same names. Always returns true.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            this.cCode = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_code"));
            this.cComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("comment"));
            this.cCreated = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
            this.cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            this.cCurrentBuilding = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("current_building"));
            this.cCurrentRoom = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("current_room"));
            this.cLevel1 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("current_level_1"));
            this.cLevel2 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("current_level_2"));
            this.cLevel3 = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("current_level_3"));
            this.cManufacture = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacture"));
            this.cModel = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
            this.cName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
            // FromDBToDate takes its argument wrapped in a __Usual array, unlike the other
            // converters.
            this.dPurchaseDate = global::Library.Functions.FromDBToDate(new __Usual[] { oQuery.FieldGetByName("purcase_date") });
            this.cRegistrationNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("registration_no"));
            this.cStatus = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status"));
            this.cSupplier = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier"));
            this.nBarcode = global::Library.Functions.FromDBToDword(oQuery.FieldGetByName("barcode"));
            this.nPrice = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("price"));
            this.nQuantityID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_id"));
            this.nTransfercost = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("transfer_cost"));
            this.nUpgradeCost = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("upgrade_cost"));
            this.nValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("value"));
            this.lDifferentSpec = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("different_spec"));
            this.cDifferentSpecComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("different_spec_comment"));
            this.nImageCount = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("image_count"));
            // A room_id that converts to an empty int (0) builds no room, and oRoom then keeps
            // whatever it held before this call.
            if (false == VulcanRTFuncs.Functions.Empty(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("room_id"))))
            {
                // The Room is built from its id alone, and its display fields are filled from the
                // joined room columns instead of a separate query.
                this.oRoom = new Room((int)oQuery.FieldGetByName("room_id"), this.oProject, (SQLQuery)null, false);
                this.oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
                this.oRoom.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_name"));
                this.oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
                this.oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
            }
            // The same pattern for the article: built from article_id and filled from the a.*
            // aliases; the price is converted to double for Article.Price.
            if (false == VulcanRTFuncs.Functions.Empty(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id"))))
            {
                this.oArticle = new Article((int)oQuery.FieldGetByName("article_id"), this.oProject, (SQLQuery)null, false);
                this.oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
                this.oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("to_article_name"));
                this.oArticle.Price = (double)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("to_article_price"));
            }
            // The id is read last and cast directly from the field, without a FromDB conversion.
            this.nID = (int)oQuery.FieldGetByName("id");
            return true;
        }
        
        /// <summary>
        /// Returns null and changes nothing when the room id is 0, no article is linked, or the
        /// quantity id is 0. For example, AssignRoom(5, 0) returns null. Otherwise it replaces
        /// oRoom, records the quantity and marks the record changed; nothing is written until Save.
        /// </summary>
        public virtual Room AssignRoom(int nRoomID, int nQuantityID)
        {
            Room result;
            if (VulcanRTFuncs.Functions.Empty(nRoomID) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticle)) || VulcanRTFuncs.Functions.Empty(nQuantityID))
            {
                result = null;
                return result;
            }
            this.nQuantityID = nQuantityID;
            this.oRoom = new Room(nRoomID, this.oProject, null, false);
            this.lHasChanged = true;
            result = this.oRoom;
            return result;
        }
        [ClipperCallingConvention(new string[] { })]
        public virtual void DeAssignRoom(params __Usual[] a)
        {
            this.lHasChanged = true;
            this.oRoom = null;
            this.nQuantityID = 0;
        }
        /// <summary>
        /// Builds a text of up to 15 lines, one per existing_article_data row. Each line is the
        /// field name, this record's value, and the linked article's value for the same field in
        /// parentheses, sorted by the line text. Returns "" when no article is linked or the query
        /// fails.
        /// </summary>
        public virtual string ArticleSpecChanges
        {
            get
            {
                string result;
                string cChanges = "";
                string cExistingText;
                string cExistingLogic;
                string cArticleText;
                string cArticleLogic;
                string cYes;
                string cNo;
                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticle)))
                {
                    global::Library.Functions.DebugOutput(new __Usual[]
					{
						"ERROR: Empty article - uable to get spec"
					});
                    result = "";
                    return result;
                }
                // The localized yes and no texts are placed inside SQL string literals, so single
                // quotes are doubled. For example, it's becomes it''s and stays one literal.
                cYes = (Language.GetLang("LANG_YES") ?? "").Replace("'", "''");
                cNo = (Language.GetLang("LANG_ANSWER_NO") ?? "").Replace("'", "''");
                // Text values are cut to their first 100 characters plus "...", and newlines are
                // turned into spaces. The article side also wraps the value in COALESCE, so a
                // missing article value shows as empty.
                cExistingText = " (replace(CASE WHEN length(ed.text_data) > 100 THEN substring(ed.text_data for 100) || '...' ELSE ed.text_data END, '\\n', ' ')) ";
                cExistingLogic = " CASE WHEN ed.logical_data THEN '" + cYes + "' ELSE '" + cNo + "' END ";
                cArticleText = " (replace(CASE WHEN length(ad.text_data) > 100 THEN substring(ad.text_data for 100) || '...' ELSE COALESCE(ad.text_data, '') END, '\\n', ' ')) ";
                cArticleLogic = " CASE WHEN ad.logical_data THEN '" + cYes + "' ELSE '" + cNo + "' END ";
                // Type 'N' prints numeric data, 'l' the yes or no text, 'D' starts the value on a
                // new indented line, and every other type prints text. The article's value comes
                // from a LEFT JOIN whose article_id condition sits in ON, so fields without
                // article data still appear, with a numeric default of 0. Parameter order is the
                // article id, then this id, matching the placeholders.
                SQLQuery sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT get_article_field_name(f.flag_no, f.group_no, f.group_element_no, f.field_no) || ' ' || CASE WHEN f.type = 'N' THEN ed.numeric_data::text WHEN f.type = 'l' THEN " + cExistingLogic + " WHEN f.type = 'D' THEN '\\n   ' || " + cExistingText + " ELSE " + cExistingText + " END || CASE WHEN f.type <> 'D' THEN ' (' ELSE '\\n   (' END || " + "CASE WHEN f.type = 'N' THEN COALESCE(ad.numeric_data, 0)::text WHEN f.type = 'l' THEN " + cArticleLogic + " ELSE " + cArticleText + " END || ')' " + " AS data FROM existing_article_data ed NATURAL JOIN article_field f LEFT JOIN article_data ad ON (f.flag_no = ad.flag_no AND f.group_no = ad.group_no AND f.group_element_no = ad.group_element_no AND f.field_no = ad.field_no AND ad.article_id = ?) " + "WHERE existing_article_id = ? ORDER BY 1", new __Array(new __Usual[]
				{
					this.oArticle.ID,
					this.ID
				}), false);
                if (!sQLQuery.Success)
                {
                    sQLQuery.Close();
                    result = "";
                    return result;
                }
                // The counter caps the output at 15 lines; every line but the first is preceded by
                // CRLF.
                uint nCount = 0u;
                while (!sQLQuery.EOF && nCount < 15u)
                {
                    cChanges = (string)((__Usual)cChanges + ((__Usual)(nCount != 0u ? "\r\n" : "") + sQLQuery.FieldGet(1)));
                    sQLQuery.Skip(1);
                    nCount = checked(nCount + 1u);
                }
                // Rows left after the cap add a final "...." line. For example, 20 rows give 15
                // lines plus "....".
                if (!sQLQuery.EOF)
                {
                    cChanges = cChanges + "\r\n....";
                }
                sQLQuery.Close();
                result = cChanges;
                return result;
            }
        }
        /// <summary>
        /// Lists the files mapped to this equipment id, ordered by document name, with uploader
        /// details from a LEFT JOIN on users. Each row becomes an ExistingArticleFile linked to
        /// this record and the project, loaded from the row and given the project's file service
        /// manager. Returns null when the query fails and an empty array when there are no files.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override __Array GetFiles(params __Usual[] a)
        {
            FileServiceManager fileServiceManager = this.oProject.FileServiceManager;
            __Array result = new __Array(new __Usual[0]);
            SQLQuery sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM existing_article_file JOIN existing_article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE equipment_id = ? ORDER BY document_name", new __Array(new __Usual[]
			{
				this.nID
			}), false);
            __Array result2;
            if (!sQLQuery.Success)
            {
                sQLQuery.Close();
                result2 = null;
            }
            else
            {
                while (!sQLQuery.EOF)
                {
                    ExistingArticleFile existingArticleFile = new ExistingArticleFile(new __Usual[]
					{
						sQLQuery.FieldGetByName("fileid"),
						__Usual.op_Implicit(this),
						__Usual.op_Implicit(this.oProject)
					});
                    existingArticleFile.Load(sQLQuery);
                    existingArticleFile.FileServiceManager = fileServiceManager;
                    VulcanRTFuncs.Functions.AAdd(result, __Usual.op_Implicit(existingArticleFile));
                    sQLQuery.Skip(1);
                }
                sQLQuery.Close();
                result2 = result;
            }
            return result2;
        }
        [ClipperCallingConvention(new string[] { })]
        public override void GetLastChanged(params __Usual[] a)
        {
            // The id is passed twice, as a string, because both the subquery and the outer filter
            // have a placeholder; rows sharing the maximum time all match.
            SQLQuery sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT username, time FROM log_existing_article WHERE time=(SELECT MAX(time) FROM log_existing_article WHERE existing_article=?) AND existing_article=?", new __Array(new __Usual[]
			{
				VulcanRTFuncs.Functions.AsString(this.nID),
				VulcanRTFuncs.Functions.AsString(this.nID)
			}));
            // On query failure, cChanged and cChangedBy keep their previous values.
            if (!sQLQuery.Success)
            {
                sQLQuery.Close();
                return;
            }
            this.cChanged = global::Library.Functions.FormatDateTimeString(sQLQuery.FieldGetDateTimeByName("time"));
            this.cChangedBy = global::Library.Functions.FromDBToString(sQLQuery.FieldGetByName("username"));
            sQLQuery.Close();
            // With no log entry the time is empty, and the creation values then serve as the last
            // change.
            if (VulcanRTFuncs.Functions.Empty(this.cChanged))
            {
                this.cChanged = this.cCreated;
                this.cChangedBy = this.cCreatedBy;
            }
        }
        
        /// <summary>
        /// A new record is saved first so that it has a database id before an image is attached;
        /// the Save result is not checked. The returned picture has id 0 and empty fields.
        /// </summary>
        public override DBItemPicture NewImageObject
        {
            get
            {
                if (this.lNew)
                {
                    this.Save();
                }
                ExistingArticlePicture result = new ExistingArticlePicture(this.oProject, 0, "", "", "", 0);
                return result;
            }
        }
        public virtual Room Room
        {
            get
            {
                return this.oRoom;
            }
        }
        public virtual Article Article
        {
            get
            {
                return this.oArticle;
            }
            set
            {
                // Compares by reference, so assigning the same Article object does not mark the
                // record changed.
                if ((object)value != (object)this.oArticle)
                {
                    this.lHasChanged = true;
                    this.oArticle = value;
                }
            }
        }
        /// <summary>
        /// Write-only; only Copy sets it, and Save consumes it on insert.
        /// </summary>
        public virtual int CopySpecFromIdAtSave
        {
            set
            {
                this.nCopySpecFromIdAtSave = value;
            }
        }
        /// <summary>
        /// This and the other string setters change the field and set lHasChanged only when
        /// Library.Functions.StrEquals reports a difference.
        /// </summary>
        public virtual string Status
        {
            get
            {
                return this.cStatus;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cStatus))
                {
                    this.lHasChanged = true;
                    this.cStatus = value;
                }
            }
        }
        public virtual string CurrentRoom
        {
            get
            {
                return this.cCurrentRoom;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cCurrentRoom))
                {
                    this.lHasChanged = true;
                    this.cCurrentRoom = value;
                }
            }
        }
        public virtual string CurrentBuilding
        {
            get
            {
                return this.cCurrentBuilding;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cCurrentBuilding))
                {
                    this.lHasChanged = true;
                    this.cCurrentBuilding = value;
                }
            }
        }
        public virtual string CurrentLevel1
        {
            get
            {
                return this.cLevel1;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cLevel1))
                {
                    this.lHasChanged = true;
                    this.cLevel1 = value;
                }
            }
        }
        public virtual string CurrentLevel2
        {
            get
            {
                return this.cLevel2;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cLevel2))
                {
                    this.lHasChanged = true;
                    this.cLevel2 = value;
                }
            }
        }
        public virtual string CurrentLevel3
        {
            get
            {
                return this.cLevel3;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cLevel3))
                {
                    this.lHasChanged = true;
                    this.cLevel3 = value;
                }
            }
        }
        public virtual string ArticleCode
        {
            get
            {
                return this.cCode;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cCode))
                {
                    this.lHasChanged = true;
                    this.cCode = value;
                }
            }
        }
        public virtual string Model
        {
            get
            {
                return this.cModel;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cModel))
                {
                    this.lHasChanged = true;
                    this.cModel = value;
                }
            }
        }
        public virtual string Manufacture
        {
            get
            {
                return this.cManufacture;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cManufacture))
                {
                    this.lHasChanged = true;
                    this.cManufacture = value;
                }
            }
        }
        public virtual string Supplier
        {
            get
            {
                return this.cSupplier;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cSupplier))
                {
                    this.lHasChanged = true;
                    this.cSupplier = value;
                }
            }
        }
        /// <summary>
        /// The numeric, date and logical setters follow the same pattern, using the type's !=
        /// operator.
        /// </summary>
        public virtual __VOFloat Price
        {
            get
            {
                return this.nPrice;
            }
            set
            {
                if (value != this.nPrice)
                {
                    this.lHasChanged = true;
                    this.nPrice = value;
                }
            }
        }
        public virtual __VOFloat Value
        {
            get
            {
                return this.nValue;
            }
            set
            {
                if (value != this.nValue)
                {
                    this.lHasChanged = true;
                    this.nValue = value;
                }
            }
        }
        public virtual uint Barcode
        {
            get
            {
                return this.nBarcode;
            }
            set
            {
                if (value != this.nBarcode)
                {
                    this.lHasChanged = true;
                    this.nBarcode = value;
                }
            }
        }
        public virtual __VOFloat Transfercost
        {
            get
            {
                return this.nTransfercost;
            }
            set
            {
                if (value != this.nTransfercost)
                {
                    this.lHasChanged = true;
                    this.nTransfercost = value;
                }
            }
        }
        public virtual __VOFloat UpgradeCost
        {
            get
            {
                return this.nUpgradeCost;
            }
            set
            {
                if (value != this.nUpgradeCost)
                {
                    this.lHasChanged = true;
                    this.nUpgradeCost = value;
                }
            }
        }
        public virtual __VODate PurchaseDate
        {
            get
            {
                return this.dPurchaseDate;
            }
            set
            {
                if (value != this.dPurchaseDate)
                {
                    this.lHasChanged = true;
                    this.dPurchaseDate = value;
                }
            }
        }
        public virtual string Comment
        {
            get
            {
                return this.cComment;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cComment))
                {
                    this.lHasChanged = true;
                    this.cComment = value;
                }
            }
        }
        public virtual string RegistrationNo
        {
            get
            {
                return this.cRegistrationNo;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cRegistrationNo))
                {
                    this.lHasChanged = true;
                    this.cRegistrationNo = value;
                }
            }
        }
        public virtual bool DifferentSpec
        {
            get
            {
                return this.lDifferentSpec;
            }
            set
            {
                if (value != this.lDifferentSpec)
                {
                    this.lHasChanged = true;
                    this.lDifferentSpec = value;
                }
            }
        }
        public virtual string DifferentSpecComment
        {
            get
            {
                return this.cDifferentSpecComment;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, this.cDifferentSpecComment))
                {
                    this.lHasChanged = true;
                    this.cDifferentSpecComment = value;
                }
            }
        }
        /// <summary>
        /// Returns the same localized yes and no keys as ArticleSpecChanges, without the quote
        /// doubling, because this text does not go into SQL.
        /// </summary>
        public virtual string DifferentSpecText
        {
            get
            {
                string result;
                if (this.lDifferentSpec)
                {
                    result = Language.GetLang("LANG_YES");
                    return result;
                }
                result = Language.GetLang("LANG_ANSWER_NO");
                return result;
            }
        }
        /// <summary>
        /// Queries the images every time it is read, ordered by position and then time. full_name
        /// is built as "last, first" from users, and every row becomes an ExistingArticlePicture.
        /// Returns null when the query fails and an empty array when there are no images.
        /// </summary>
        public override __Array Images
        {
            get
            {
                __Array result = new __Array(new __Usual[0]);
                SQLQuery sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT id, time, username, last_name ||', '||first_name as full_name, note, position FROM existing_article_image LEFT JOIN users USING (username) WHERE existing_article_id=? ORDER BY position, time", new __Array(new __Usual[]
				{
					this.nID
				}), false);
                __Array result2;
                if (!sQLQuery.Success)
                {
                    sQLQuery.Close();
                    result2 = null;
                }
                else
                {
                    while (!sQLQuery.EOF)
                    {
                        string cTime = global::Library.Functions.FormatDateTimeString(sQLQuery.FieldGetDateTimeByName("time"));
                        ExistingArticlePicture o = new ExistingArticlePicture(this.oProject, sQLQuery.FieldGetIntByName("id"), cTime, sQLQuery.FieldGetStringByName("full_name"), sQLQuery.FieldGetStringByName("note"), sQLQuery.FieldGetIntByName("position"));
                        VulcanRTFuncs.Functions.AAdd(result, __Usual.op_Implicit(o));
                        sQLQuery.Skip(1);
                    }
                    sQLQuery.Close();
                    result2 = result;
                }
                return result2;
            }
        }
        /// <summary>
        /// Writes 0 for a missing room or article. A new record is inserted, a deleted one is
        /// removed, and any other record is updated. lDeleted is only checked when the record is
        /// not new, so a new record flagged as deleted is still inserted. lNew and lHasChanged are
        /// cleared only when the last query succeeds.
        /// </summary>
        public override bool Save()
        {
            bool result;
            int nRoomID = 0;
            int nArticleID = 0;
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRoom)))
            {
                nRoomID = this.oRoom.ID;
            }
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oArticle)))
            {
                nArticleID = this.oArticle.ID;
            }
            SQLQuery sQLQuery;
            if (this.lNew)
            {
                // Takes the id from the sequence before the insert, so the same id is known for
                // the insert and for the spec copy that follows.
                sQLQuery = new SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[]
				{
					"article_existing_equipment_id_seq"
				}), new __Array(new __Usual[]
				{
					false
				}));
                // The sequence query's Success is not checked before its value is read.
                this.nID = global::Library.Functions.FromDBToInt(sQLQuery.FieldGet(1));
                sQLQuery.Close();
                // The second array pairs one flag with each value in the first, by position; a
                // column added or moved needs a matching change in both arrays.
                sQLQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO article_existing_equipment (id, project_id, status, article_model, current_room, current_building, article_name, article_code, manufacture, supplier, price, value, barcode, transfer_cost, purcase_date, registration_no, upgrade_cost, comment, room_id, article_id, quantity_id, current_level_1, current_level_2, current_level_3, different_spec, different_spec_comment) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", new __Array(new __Usual[]
				{
					this.nID,
					this.oProject.Number,
					this.cStatus,
					this.cModel,
					this.cCurrentRoom,
					this.cCurrentBuilding,
					this.cName,
					this.cCode,
					this.cManufacture,
					this.cSupplier,
					this.nPrice,
					this.nValue,
					this.nBarcode,
					this.nTransfercost,
					this.dPurchaseDate,
					this.cRegistrationNo,
					this.nUpgradeCost,
					this.cComment,
					nRoomID,
					nArticleID,
					this.nQuantityID,
					this.CurrentLevel1,
					this.CurrentLevel2,
					this.CurrentLevel3,
					this.DifferentSpec,
					this.DifferentSpecComment
				}), new __Array(new __Usual[]
				{
					false,
					false,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					false,
					false,
					true,
					false,
					true,
					true,
					false,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true
				}));
                result = sQLQuery.Success;
                if (!VulcanRTFuncs.Functions.Empty(this.nCopySpecFromIdAtSave) && result)
                {
                    sQLQuery.Close();
                    // Copies every spec row of the source id under the new id in a single INSERT
                    // ... SELECT.
                    sQLQuery = new SQLQuery(this.oProject.Connection, "INSERT INTO existing_article_data(existing_article_id, field_no, group_element_no, group_no, flag_no, text_data, numeric_data, logical_data) SELECT ?, field_no, group_element_no, group_no, flag_no, text_data, numeric_data, logical_data FROM existing_article_data WHERE existing_article_id = ?", new __Array(new __Usual[]
					{
						this.nID,
						this.nCopySpecFromIdAtSave
					}), false);
                    // Reset so that later saves of this record do not copy the spec again.
                    this.nCopySpecFromIdAtSave = 0;
                }
            }
            else if (this.lDeleted)
            {
                sQLQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM article_existing_equipment WHERE id=?", new __Array(new __Usual[]
				{
					this.nID
				}), false);
            }
            else
            {
                // Values follow the SET list in order, with the id last for WHERE; the flag array
                // beneath it is aligned the same way.
                sQLQuery = new SQLQuery(this.oProject.Connection, "UPDATE article_existing_equipment SET status=?, article_model=?, current_room=?, current_building=?, article_name=?, article_code=?, manufacture=?, supplier=?, price=?, value=?, barcode=?, transfer_cost=?, purcase_date=?, registration_no=?, upgrade_cost=?, comment=?, room_id=?, article_id=?, quantity_id=?, current_level_1=?, current_level_2=?, current_level_3=?, different_spec=?, different_spec_comment=? WHERE id=?", new __Array(new __Usual[]
				{
					this.cStatus,
					this.cModel,
					this.cCurrentRoom,
					this.cCurrentBuilding,
					this.cName,
					this.cCode,
					this.cManufacture,
					this.cSupplier,
					this.nPrice,
					this.nValue,
					this.nBarcode,
					this.nTransfercost,
					this.dPurchaseDate,
					this.cRegistrationNo,
					this.nUpgradeCost,
					this.cComment,
					nRoomID,
					nArticleID,
					this.nQuantityID,
					this.cLevel1,
					this.cLevel2,
					this.cLevel3,
					this.lDifferentSpec,
					this.cDifferentSpecComment,
					this.nID
				}), new __Array(new __Usual[]
				{
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					false,
					false,
					true,
					false,
					true,
					true,
					false,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					true,
					false
				}));
            }
            // Reads Success of whichever query ran last: the insert, the spec copy, the delete or
            // the update.
            result = sQLQuery.Success;
            sQLQuery.Close();
            if (result)
            {
                this.lNew = false;
                this.lHasChanged = false;
            }
            return result;
        }
        /// <summary>
        /// Returns an unsaved ExistingArticleFile with id 0, linked to this record and the project,
        /// and given the project's file service manager.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override FileRecord NewFile(params __Usual[] a)
        {
            FileServiceManager fileServiceManager = this.oProject.FileServiceManager;
            ExistingArticleFile existingArticleFile = new ExistingArticleFile(new __Usual[]
			{
				0,
				__Usual.op_Implicit(this),
				__Usual.op_Implicit(this.oProject)
			});
            existingArticleFile.FileServiceManager = fileServiceManager;
            return existingArticleFile;
        }
    }
}
