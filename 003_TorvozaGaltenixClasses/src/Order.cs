/*
 * Represents one order under an agreement and a tender, loading and saving its row in tender_order
 * and querying related data on demand. Load fills the scalar fields. Several getters call
 * MakeValid first, and setters raise lHasChanged only when the value really differs. Save then
 * picks insert, delete or update from the lNew, lDeleted and lHasChanged flags, checked in that
 * order. Status pairs and equipment-status sums are cached in arrays: GetStatus and
 * LoadEquipmentStatuses fill them, while SetStatus, Save and GetEquipmentStatusCount read or edit
 * them. Collection getters such as Occurrences, OccurrencesToInclude and GetFiles run fresh
 * queries each time and build new objects from the rows, and small nested codeblocks do the
 * first-column lookups in the cached arrays.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using global::Library;
using global::Languages;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An order is a LevelItem whose parent id is the agreement id; it also keeps its own tender id
    /// and order number, and SQL on tender_order filters by tender, agreement and order id
    /// together.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class Order : global::Torvoza.Galtenix.Classes.LevelItem
    {
        /// <summary>
        /// Stores the agreement id as nParentID, which the Agreement, AgreementId and ParentStrId
        /// members and the SQL filters all read; cName, nId and oProject go to the base
        /// constructor.
        /// </summary>
        public Order(int nId, string cNo, string cName, int nAgreementId, int nTenderId, Project oProject) : base(nId, cName, oProject)
        {
            this.cNo = cNo;
            this.nParentID = nAgreementId;
            this.nTenderID = nTenderId;
            // This table name is concatenated into the SQL text of LoadEquipmentStatuses rather
            // than bound as a parameter.
            this.cOccurrenceRelation = "order_occurrence";
        }

        /// <summary>
        /// Late-bound entry point that unpacks six untyped arguments in the same order as the typed
        /// constructor; a[5] is converted to an object before the cast to Project.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cNo", "cName", "nAgreementId", "nTenderId", "oProject" })]
        public Order(params __Usual[] a) : this((int)a[0], (string)a[1], (string)a[2], (int)a[3], (int)a[4], (Project)__Usual.ToObject(a[5]))
        {
        }


        /// <summary>
        /// Tender id; it is needed alongside the agreement id and order id because tender_order and
        /// the status table are filtered by all three.
        /// </summary>
        protected int nTenderID;

        protected __VODate dDeliveryDate;

        protected __VODate dConfirmedDeliveryDate;

        protected string cConsignationComment;

        protected string cConsignationSupplierComment;

        /// <summary>
        /// Cached rows of {type, status} strings. GetStatus fills it, SetStatus edits or appends to
        /// it, and Save writes it back when lStatusChanged is set.
        /// </summary>
        protected __Array aStatus;

        /// <summary>
        /// Set by GetStatus after its query runs, even when the query fails; Load and the
        /// StatusLoaded setter can clear it so the next GetStatus queries again.
        /// </summary>
        protected bool lStatusLoaded;

        /// <summary>
        /// Set by SetStatus; Save sends the status pairs only while this is true, then clears it.
        /// </summary>
        protected bool lStatusChanged;

        /// <summary>
        /// Filled only by LoadEquipmentStatuses and zero on a new object until that method
        /// succeeds.
        /// </summary>
        protected int nOrderedQuantity;

        /// <summary>
        /// Filled by the same second query in LoadEquipmentStatuses as nOrderedQuantity.
        /// </summary>
        protected int nConsignationQuantity;

        /// <summary>
        /// Rows of {status, summed quantity} ordered by the status option position; rebuilt on each
        /// LoadEquipmentStatuses call and read by GetEquipmentStatusCount.
        /// </summary>
        protected __Array aEquipmentStatuses;

        protected string cOccurrenceRelation;

        /// <summary>
        /// Owner filter for OccurrencesToInclude. Empty means no filter, the localized not-set
        /// label means owner IS NULL, and any other text is bound as ao.owner.
        /// </summary>
        protected string cRestrictToOwner;

        protected string cNo;

        protected __VODate dReceivedDate;

        /// <summary>
        /// Written to tender_order.locked by Save's UPDATE and read back by Load.
        /// </summary>
        protected bool lLocked;

        public virtual Agreement Agreement
        {
            get
            {
                // Direct cast of the parent object; a parent of any other non-null type makes the
                // cast throw.
                return (Agreement)this.oParent;
            }
        }

        public virtual int ConsignationQuantity
        {
            get
            {
                return this.nConsignationQuantity;
            }
        }

        public virtual __VODate DeliveryDate
        {
            get
            {
                // An empty date is treated as not yet loaded, so MakeValid runs first; a date that
                // stays empty after that runs MakeValid again on every read.
                if (VulcanRTFuncs.Functions.Empty(this.dDeliveryDate))
                {
                    this.MakeValid();
                }
                return this.dDeliveryDate;
            }
            set
            {
                // Only a different value sets lHasChanged, so assigning the same date does not
                // make Save issue an UPDATE.
                if (value != this.dDeliveryDate)
                {
                    this.dDeliveryDate = value;
                    this.lHasChanged = true;
                }
            }
        }

        public virtual string ConsignationComment
        {
            set
            {
                // StrEquals decides equality rather than ==, and only a difference marks the order
                // changed.
                if (global::Library.Functions.StrEquals(value, this.cConsignationComment) == false)
                {
                    this.cConsignationComment = value;
                    this.lHasChanged = true;
                }
            }
            get
            {
                // Unlike the date getters, this getter calls MakeValid on every read, not only
                // when the value is empty.
                this.MakeValid();
                return this.cConsignationComment;
            }
        }

        public virtual int AgreementId
        {
            get
            {
                return this.nParentID;
            }
        }

        /// <summary>
        /// Runs the consignation manager's accumulated query with this order id and lets the
        /// manager turn the rows into objects. A failed query returns null rather than an empty
        /// array, so callers must check for null.
        /// </summary>
        public virtual __Array ConsignationOccurrences
        {
            get
            {
                SQLQuery oQuery;
                __Array aOccurrences;
                aOccurrences = new __Array(new __Usual[0]);
                ConsignationManager manager = (ConsignationManager)this.oProject.ConsignationManager;
                oQuery = new SQLQuery(this.oProject.Connection, manager.OrderAccumulatedQuery, new __Array(new __Usual[] { this.nID }));
                if (oQuery.Success == false)
                {
                    oQuery.Close();
                    return null;
                }
                // The empty array made above is replaced by BuildAccumulated's result.
                aOccurrences = manager.BuildAccumulated(oQuery, this);
                oQuery.Close();
                return aOccurrences;
            }
        }

        public virtual __VODate ConfirmedDeliveryDate
        {
            get
            {
                if (VulcanRTFuncs.Functions.Empty(this.dConfirmedDeliveryDate))
                {
                    this.MakeValid();
                }
                return this.dConfirmedDeliveryDate;
            }
            set
            {
                if (value != this.dConfirmedDeliveryDate)
                {
                    this.dConfirmedDeliveryDate = value;
                    this.lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// A new factory instance is created on every access.
        /// </summary>
        public override global::Torvoza.Galtenix.Classes.LevelItemFactory Factory
        {
            get
            {
                return new OrderLevelItemFactory();
            }
        }

        public virtual string ConsignationSupplierComment
        {
            get
            {
                this.MakeValid();
                return this.cConsignationSupplierComment;
            }
            set
            {
                if (global::Library.Functions.StrEquals(value, this.cConsignationSupplierComment) == false)
                {
                    this.cConsignationSupplierComment = value;
                    this.lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Two entries of {id, label, flag}; the second entry has NIL as its label.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                return new __Array(new __Usual[] { new __Array(new __Usual[] { 1142, Languages.Language.GetLang("LANG_LOG"), true }), new __Array(new __Usual[] { 1140, __Usual._NIL, true }) });
            }
        }

        public override string TypeText
        {
            get
            {
                return Languages.Language.GetLang("LANG_ORDER");
            }
        }

        /// <summary>
        /// Looks up a status in the cache built by LoadEquipmentStatuses and returns its summed
        /// quantity. It returns 0 when the cache is empty, the status is absent or its sum is
        /// empty. AScanExact gives a 1-based position while __GetElement is 0-based, hence nPos -
        /// 1, and column 1 holds the sum. Example: with rows {{"Delivered",5},{"Mounted",3}} and
        /// "Mounted", nPos is 2, the element read is [1,1] and the result is 3.
        /// </summary>
        public virtual int GetEquipmentStatusCount(
                string cStatusType)
        {
            // The scope carries the search text into EquipmentStatusBlock, which compares each
            // row's first column with it.
            EquipmentStatusScope scope = new EquipmentStatusScope();
            scope.cStatusType = cStatusType;
            int nPos;
            if (VulcanRTFuncs.Functions.Empty(this.aEquipmentStatuses))
            {
                return 0;
            }
            nPos = (int)VulcanRTFuncs.Functions.AScanExact(this.aEquipmentStatuses, (Codeblock)new EquipmentStatusBlock(scope));
            if (nPos > 0)
            {
                if (VulcanRTFuncs.Functions.Empty(this.aEquipmentStatuses.__GetElement(new int[] { nPos - 1, 1 })))
                {
                    return 0;
                }
                return (int)this.aEquipmentStatuses.__GetElement(new int[] { nPos - 1, 1 });
            }
            return 0;
        }

        /// <summary>
        /// Returns the order's own files and its agreement's files in one list sorted by document
        /// name. A UNION ALL adds a table_name literal to each row so the loop knows which class to
        /// build. Each record gets the project's FileServiceManager, and records that are not
        /// OrderFile are marked read-only with overlay icon 2. A failed query returns null.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override __Array GetFiles(
                params __Usual[] a)
        {
            string cTableName;
            SQLQuery oQuery;
            __Array aFiles;
            FileRecord oFile;
            FileServiceManager fsm;
            cTableName = "";
            fsm = this.oProject.FileServiceManager;
            aFiles = new __Array(new __Usual[0]);
            global::Torvoza.Galtenix.SQL.cSQLConnection connection = this.oProject.Connection;
            // Parameters bind in text order: the order id fills order_id and the parent id fills
            // agreement_id.
            oQuery = new SQLQuery(connection, "SELECT *, 'order_file' as table_name FROM order_file JOIN order_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE order_id = ? UNION ALL SELECT *, 'agreement_file' as table_name FROM agreement_file JOIN agreement_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE agreement_id = ? ORDER BY document_name", new __Array(new __Usual[] { this.nID, this.nParentID }), false);
            if (oQuery.Success == false)
            {
                oQuery.Close();
                return null;
            }
            while (oQuery.EOF == false)
            {
                cTableName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("table_name"));
                // Rows tagged order_file become OrderFile objects owned by this order.
                if (cTableName == "order_file")
                {
                    oFile = new OrderFile(oQuery.FieldGetByName("fileid"), this, this.oProject);
                }
                else if (cTableName == "agreement_file")
                {
                    // Rows tagged agreement_file become AgreementFile objects owned by the
                    // Agreement object, not by this order.
                    oFile = new AgreementFile(oQuery.FieldGetByName("fileid"), this.Agreement, this.oProject);
                }
                else
                {
                    new ErrorBox(__Usual._NIL, "Unable to load file - unknown type: " + cTableName).Show();
                    continue;
                }
                oFile.Load(oQuery);
                oFile.FileServiceManager = fsm;
                // This class-name check leaves only OrderFile instances writable.
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oFile), "ORDERFILE") == false)
                {
                    oFile.ReadOnly = true;
                    oFile.OverlayIconIndex = 2;
                }
                VulcanRTFuncs.Functions.AAdd(aFiles, __Usual.op_Implicit(oFile));
                oQuery.Skip(1);
            }
            oQuery.Close();
            return aFiles;
        }

        /// <summary>
        /// Returns the status text stored for the type in a[0], or an empty string when that type
        /// is absent, has an empty status or the cache is empty. The first call after a load
        /// queries consignation_order_status_value for this tender, agreement and order and caches
        /// the {type, status} pairs. Later calls only scan the cache, so values set through
        /// SetStatus are visible before Save.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "uType" })]
        public virtual string GetStatus(
                params __Usual[] a)
        {
            StatusTypeScope scope = new StatusTypeScope();
            if (a != null && a.Length > 0)
            {
                scope.uType = a[0];
            }
            if (this.lStatusLoaded == false)
            {
                // The cache is replaced with a new array before reading, so a reload never keeps
                // earlier pairs.
                this.aStatus = new __Array(new __Usual[0]);
                SQLQuery oQuery;
                oQuery = new SQLQuery(this.oProject.Connection, "SELECT type, status FROM consignation_order_status_value WHERE tender_id=? AND agreement_id=? AND order_id=? ORDER BY type", new __Array(new __Usual[] { this.nTenderID, this.AgreementId, this.nID }), false);
                if (oQuery.Success)
                {
                    while (oQuery.EOF == false)
                    {
                        VulcanRTFuncs.Functions.AAdd(this.aStatus, new __Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type")), global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status")) }));
                        oQuery.Skip(1);
                    }
                }
                // The flag is set whether or not the query succeeded, so a failed read leaves an
                // empty cache until the flag is cleared.
                this.lStatusLoaded = true;
            }
            if (VulcanRTFuncs.Functions.Empty(this.aStatus))
            {
                return "";
            }
            int nPos;
            // AScanExact is 1-based; nPos - 1 converts to __GetElement's 0-based row, and column 1
            // holds the status.
            nPos = (int)VulcanRTFuncs.Functions.AScanExact(this.aStatus, (Codeblock)new StatusTypeBlock(scope));
            if (nPos > 0)
            {
                if (VulcanRTFuncs.Functions.Empty(this.aStatus.__GetElement(new int[] { nPos - 1, 1 })))
                {
                    return "";
                }
                return (string)this.aStatus.__GetElement(new int[] { nPos - 1, 1 });
            }
            return "";
        }

        /// <summary>
        /// Chooses the display text: "No - Name" when both are set, the name alone when only the
        /// number is empty, "??" when both are empty, and the number alone when only the name is
        /// empty. For example, cNo "0042" and cName "Pumps" give "0042 - Pumps".
        /// </summary>
        public override string Label
        {
            get
            {
                if ((VulcanRTFuncs.Functions.Empty(this.cName) == false) && (VulcanRTFuncs.Functions.Empty(this.cNo) == false))
                {
                    return this.cNo + " - " + this.cName;
                }
                else
                {
                    if (VulcanRTFuncs.Functions.Empty(this.cNo))
                    {
                        if (VulcanRTFuncs.Functions.Empty(this.cName))
                        {
                            return "??";
                        }
                        else
                        {
                            return this.cName;
                        }
                    }
                }
                return this.cNo;
            }
        }

        /// <summary>
        /// Ignores the query passed in and runs its own by tender, agreement and order id. The LEFT
        /// JOIN to the change log keeps the order row even without log entries, and ORDER BY l.time
        /// DESC LIMIT 1 keeps only the newest log row. Returns false when the query fails, or,
        /// after showing an error message box, when no row matches.
        /// </summary>
        public override bool Load(
                SQLQuery oQuery)
        {
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT o.*, l.username as log_changed_by, l.time FROM tender_order o LEFT JOIN tender_order_log l USING (order_id, agreement_id, tender_id) WHERE tender_id=? AND agreement_id=? AND order_id=? ORDER BY l.time DESC LIMIT 1", new __Array(new __Usual[] { this.TenderId, this.AgreementId, ((DBRecord)this).ID }));
            if (oQuery.Success == false)
            {
                oQuery.Close();
                return false;
            }
            if (oQuery.RowCount < 1)
            {
                global::Library.Functions.ErrorMsgBox("Feil", "Kan ikke lenger finne bestillingen. Den er sannsyneligvis slettet. Lukk vindu og åpne det igjen", (Window)null);
                return false;
            }
            this.cName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
            this.lLocked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
            this.cCreated = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created"));
            this.cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            // The change time and user come from the log join, not from columns of tender_order
            // itself.
            this.cChanged = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
            this.cChangedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("log_changed_by"));
            this.cNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
            this.dDeliveryDate = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("delivery_date"));
            this.dConfirmedDeliveryDate = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("confirmed_delivery_date"));
            this.dReceivedDate = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("received_date"));
            this.cConsignationComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("consignation_comment"));
            this.cConsignationSupplierComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_comment"));
            oQuery.Close();
            // Clearing these flags marks the object as freshly loaded: no UPDATE is pending, and
            // the next GetStatus queries the statuses again.
            this.lIsEmpty = false;
            this.lHasChanged = false;
            this.lStatusLoaded = false;
            this.lStatusChanged = false;
            return true;
        }

        /// <summary>
        /// Builds an unsaved OrderFile with id 0, bound to this order and to the project's file
        /// service; nothing is written to the database here.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override FileRecord NewFile(
                params __Usual[] a)
        {
            FileServiceManager fsm;
            OrderFile oFile;
            fsm = this.oProject.FileServiceManager;
            oFile = new OrderFile(0, this, this.oProject);
            oFile.FileServiceManager = fsm;
            return oFile;
        }

        /// <summary>
        /// Rebuilds the equipment-status cache and the two quantity totals with two queries;
        /// GetEquipmentStatusCount, OrderedQuantity and ConsignationQuantity read what it leaves.
        /// Returns false if either query fails. If only the second query fails, the status cache is
        /// already rebuilt but the totals keep their previous values.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual bool LoadEquipmentStatuses(
                params __Usual[] a)
        {
            this.aEquipmentStatuses = new __Array(new __Usual[0]);
            SQLQuery oQuery;
            // Sums consigned equipment quantity per status through the occurrence table named by
            // cOccurrenceRelation, grouped and ordered by the status option's position so the
            // cache follows that order.
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT status, sum(ce.quantity) as sum_status FROM consignation_equipment ce JOIN consignation_equipment_status_option so USING (status)  JOIN " + this.cOccurrenceRelation + " ooc USING (occurrence_id) WHERE ooc.order_id =? GROUP BY status, so.position ORDER BY so.position ASC", new __Array(new __Usual[] { this.nID }), false);
            if (oQuery.Success == false)
            {
                oQuery.Close();
                return false;
            }
            while (oQuery.EOF == false)
            {
                VulcanRTFuncs.Functions.AAdd(this.aEquipmentStatuses, new __Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status")), global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("sum_status")) }));
                oQuery.Skip(1);
            }
            oQuery.Close();
            // Two scalar subqueries return one row holding the total ordered quantity and the
            // total consignation quantity. The tender, agreement and order triple is bound twice
            // because each subquery has its own three placeholders.
            oQuery = new SQLQuery(this.oProject.Connection, "SELECT (SELECT sum(quantity) FROM " + this.cOccurrenceRelation + " WHERE tender_id=? AND agreement_id=? AND order_id=?) AS quantity_ordered, " + "(SELECT sum(c.quantity) FROM " + this.cOccurrenceRelation + " o JOIN consignation_equipment c USING (occurrence_id) " + "\t\tWHERE o.tender_id=? AND o.agreement_id=? AND o.order_id=?) AS quantity_consignation ", new __Array(new __Usual[] { this.TenderId, this.AgreementId, ((DBRecord)this).ID, this.TenderId, this.AgreementId, ((DBRecord)this).ID }), false);
            if (oQuery.Success == false)
            {
                oQuery.Close();
                return false;
            }
            this.nOrderedQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_ordered"));
            this.nConsignationQuantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_consignation"));
            oQuery.Close();
            return true;
        }

        /// <summary>
        /// The getter runs MakeValid before every read. The setter flags a change only on a real
        /// difference, and Save writes the value in its UPDATE.
        /// </summary>
        public virtual bool Locked
        {
            get
            {
                this.MakeValid();
                return this.lLocked;
            }
            set
            {
                if (value != this.lLocked)
                {
                    this.lLocked = value;
                    this.lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Plain accessor; assigning it does not set lHasChanged, so it affects only the next
        /// OccurrencesToInclude read and is never saved.
        /// </summary>
        public virtual string RestrictToOwner
        {
            get
            {
                return this.cRestrictToOwner;
            }
            set
            {
                this.cRestrictToOwner = value;
            }
        }

        /// <summary>
        /// For a new order, Save overwrites this with the number from create_order_no, replacing
        /// any number assigned before the first save.
        /// </summary>
        public virtual string No
        {
            get
            {
                return this.cNo;
            }
            set
            {
                if (global::Library.Functions.StrEquals(value, this.cNo) == false)
                {
                    this.cNo = value;
                    this.lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Same pattern as the other dates: only a different value marks a change, and an empty
        /// value runs MakeValid before it is returned.
        /// </summary>
        public virtual __VODate ReceivedDate
        {
            set
            {
                if (value != this.dReceivedDate)
                {
                    this.dReceivedDate = value;
                    this.lHasChanged = true;
                }
            }
            get
            {
                if (VulcanRTFuncs.Functions.Empty(this.dReceivedDate))
                {
                    this.MakeValid();
                }
                return this.dReceivedDate;
            }
        }

        /// <summary>
        /// Builds the order's accumulated occurrences from purchase_occurrence('order', …), one row
        /// per offered article with summed counts. Rows are sorted by the parent article's function
        /// number joined to the article's own number when the article is part of another, and
        /// otherwise by the article's function number. A failed query returns an empty array,
        /// unlike GetFiles and ConsignationOccurrences, which return null.
        /// </summary>
        public override __Array Occurrences
        {
            get
            {
                __Array aOccs;
                aOccs = new __Array(new __Usual[0]);
                SQLQuery oQuery;
                OrderOccurrenceAccumulated oOcc;
                TenderArticle oTenderArticle;
                OfferedArticle oOfferedArticle;
                global::Torvoza.Galtenix.SQL.cSQLConnection connection = this.oProject.Connection;
                oQuery = new SQLQuery(connection, "SELECT a.article_func_no, a.bim_id,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id as ta_article_id, sum(p.net_quantity) AS quantity, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  ,sum(addition_order_quantity) as addition_order_quantity, sum(p.individual_count) AS individual_count, sum(p.order_count) AS order_count, sum(p.consignation_count) AS consignation_count, count(received_quantity) AS received_count, count(received_quantity) AS received_quantity FROM purchase_occurrence('order',?,?) p JOIN offered_article oa USING (offered_article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) LEFT JOIN article a ON a.article_id=p.article_id " + " LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id " + "  GROUP BY a.article_func_no, a.bim_id,  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , ta.article_id, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name ORDER BY COALESCE(a_part_of.article_func_no||COALESCE(a.article_func_no, oa.article_no, '/'),a.article_func_no) ", new __Array(new __Usual[] { this.nID, this.oProject.Number, this.nTenderID, this.nParentID }));
                if (oQuery.Success == false)
                {
                    oQuery.Close();
                    return aOccs;
                }
                while (oQuery.EOF == false)
                {
                    // Each row yields a partly loaded TenderArticle and an OfferedArticle loaded
                    // from the same row, and both are passed into the occurrence.
                    oTenderArticle = new TenderArticle(this.oProject, oQuery, this.Agreement.Tender, false);
                    oTenderArticle.LoadPartly(oQuery);
                    oOfferedArticle = new OfferedArticle((int)oQuery.FieldGetByName("offered_article_id"), this.oProject, this.Agreement.Offer, oTenderArticle);
                    oOfferedArticle.Load(oQuery);
                    // A non-NIL addition_order_quantity marks the row as an addition order and
                    // selects the AdditionOrderOccurrenceAccumulated subclass; both kinds then
                    // load from the same row.
                    if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("addition_order_quantity"), __Usual._NIL))
                    {
                        oOcc = new AdditionOrderOccurrenceAccumulated(oOfferedArticle, this, this.oProject);
                    }
                    else
                    {
                        oOcc = new OrderOccurrenceAccumulated(oOfferedArticle, this, this.oProject);
                    }
                    oOcc.Load(oQuery);
                    VulcanRTFuncs.Functions.AAdd(aOccs, __Usual.op_Implicit(oOcc));
                    oQuery.Skip(1);
                }
                return aOccs;
            }
        }

        /// <summary>
        /// Sums each price converted to base currency times the ordered quantity over the order's
        /// purchase occurrences. The query runs on every read, and a failed query returns the
        /// default value.
        /// </summary>
        public virtual __VOFloat Value
        {
            get
            {
                SQLQuery oQ;
                oQ = new SQLQuery(this.oProject.Connection, "select sum(value_to_base_currency(oa.price, oa.currency)*po.ordered_quantity) FROM purchase_occurrence('order',?,?) po JOIN offered_article oa USING (offered_article_id)", new __Array(new __Usual[] { this.nID, this.oProject.Number }), false);
                __VOFloat result = default(__VOFloat);
                if (oQ.Success)
                {
                    result = global::Library.Functions.FromDBToFloat(oQ.FieldGet(1));
                }
                oQ.Close();
                return result;
            }
        }

        /// <summary>
        /// Lists agreement occurrences that are in no order yet, as candidates to add to this one:
        /// one accumulated entry per offered article, with its per-room occurrences nested inside.
        /// cSQL sums quantities per offered article, while cSQLQty returns one row per occurrence
        /// and room. Both are sorted by offered_article_id, so a single pass can pair them. Returns
        /// null if either query fails.
        /// </summary>
        public virtual __Array OccurrencesToInclude
        {
            get
            {
                __Array aOccs;
                aOccs = new __Array(new __Usual[0]);
                SQLQuery oQuery;
                SQLQuery oQueryQty;
                string cSQL;
                string cSQLQty;
                __Array aWhere;
                cSQL = "";
                cSQLQty = "";
                aWhere = new __Array(new __Usual[0]);
                cSQL = "SELECT a.article_func_no, a.article_id, a.name, a.bim_id, a.budget_group, a.responsibility, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value , sum(ao.quantity) as quantity, sum(ao.quantity_option) as quantity_option FROM agreement_occurrence ao, offered_article oa LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN article a USING (article_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE (ao.offered_article_id=oa.offered_article_id) AND ao.tender_id=? AND ao.agreement_id=? AND NOT EXISTS (SELECT * FROM order_occurrence oc WHERE oc.occurrence_id=ao.occurrence_id) ";
                cSQLQty = "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, oa.offered_article_id, ao.quantity, ao.quantity_option, ao.owner, a.article_id, r.id as room_id, ao.occurrence_id, 0 as quantity_id, ao.agreement_id, ? as order_id FROM agreement_occurrence ao, room r, offered_article oa LEFT JOIN article a USING (article_id) WHERE (ao.offered_article_id=oa.offered_article_id) AND (ao.room_id=r.id) AND ao.tender_id=? AND ao.agreement_id=? AND NOT EXISTS (SELECT * FROM order_occurrence oc WHERE oc.occurrence_id=ao.occurrence_id) ";
                // The same owner filter is appended to both statements so their row sets stay
                // aligned. Only the explicit-owner case adds a bound parameter, which both share
                // through aWhere.
                if (VulcanRTFuncs.Functions.Empty(this.cRestrictToOwner) == false)
                {
                    // The localized not-set label stands for occurrences with no owner.
                    if (this.cRestrictToOwner == Languages.Language.GetLang("LANG_NOT_SET"))
                    {
                        cSQL = cSQL + " AND ao.owner IS NULL ";
                        cSQLQty = cSQLQty + " AND ao.owner IS NULL ";
                    }
                    else
                    {
                        cSQL = cSQL + " AND ao.owner = ? ";
                        cSQLQty = cSQLQty + " AND ao.owner = ? ";
                        VulcanRTFuncs.Functions.AAdd(aWhere, this.cRestrictToOwner);
                    }
                }
                cSQL = cSQL + "GROUP BY a.article_func_no, a.article_id, a.name, a.bim_id, a.budget_group, a.responsibility, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name ORDER BY oa.offered_article_id ";
                cSQLQty = cSQLQty + "ORDER BY ao.offered_article_id, r.room_func_no ";
                global::Torvoza.Galtenix.SQL.cSQLConnection connection = this.oProject.Connection;
                // Parameters in placeholder order: tender id, agreement id, then the optional
                // owner.
                oQuery = new SQLQuery(connection, cSQL, global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { this.nTenderID, this.nParentID }), aWhere));
                if (oQuery.Success == false)
                {
                    oQuery.Close();
                    return null;
                }
                // The order id fills the "? as order_id" select column, which comes before the
                // WHERE placeholders, so it is bound first.
                oQueryQty = new SQLQuery(this.oProject.Connection, cSQLQty, global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { this.nID, this.nTenderID, this.nParentID }), aWhere));
                if (oQueryQty.Success == false)
                {
                    oQueryQty.Close();
                    return null;
                }
                while (oQuery.EOF == false)
                {
                    TenderArticle oTenderArticle = null;
                    // Rows without an article get no TenderArticle, and the OfferedArticle is
                    // built with null in its place.
                    if (VulcanRTFuncs.Functions.Empty(oQuery.FieldGetByName("article_id")) == false)
                    {
                        oTenderArticle = new TenderArticle(this.oProject, oQuery, this.Agreement.Tender, false);
                        oTenderArticle.ArticleNumber = (string)oQuery.FieldGetByName("article_func_no");
                        oTenderArticle.Name = (string)oQuery.FieldGetByName("name");
                        oTenderArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
                        oTenderArticle.BudgetGroup = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("budget_group"));
                        oTenderArticle.Responsibility = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("responsibility"));
                    }
                    OfferedArticle oOfferedArticle;
                    oOfferedArticle = new OfferedArticle((int)oQuery.FieldGetByName("offered_article_id"), this.oProject, this.Agreement.Offer, oTenderArticle);
                    oOfferedArticle.Load(oQuery);
                    OrderOccurrenceAccumulatedToInclude oOccAccToInclude;
                    oOccAccToInclude = new OrderOccurrenceAccumulatedToInclude(oOfferedArticle, this, this.oProject);
                    oOccAccToInclude.Quantity = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
                    oOccAccToInclude.QuantityOption = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity_option"));
                    // An article whose summed quantity is 0 starts excluded.
                    if (oOccAccToInclude.Quantity == 0)
                    {
                        oOccAccToInclude.Include = false;
                    }
                    // Merge step: room rows are consumed while their offered_article_id equals the
                    // summary row's. Example: summary ids 5 then 8 and room rows 5, 5, 8 give two
                    // rooms to the first entry and one to the second. This only works while both
                    // queries keep the same sort key.
                    while ((oQueryQty.EOF == false) && (oQueryQty.FieldGetByName("offered_article_id") == oQuery.FieldGetByName("offered_article_id")))
                    {
                        Room oRoom;
                        oRoom = new Room((int)oQueryQty.FieldGetByName("id"), this.oProject, oQueryQty, false);
                        oRoom.Name = global::Library.Functions.FromDBToString(oQueryQty.FieldGetByName("name"));
                        oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQueryQty.FieldGetByName("room_func_no"));
                        oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQueryQty.FieldGetByName("arcitect_no"));
                        oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(oQueryQty.FieldGetByName("user_room_no"));
                        OrderOccurrenceToInclude oOccToInclude;
                        oOccToInclude = new OrderOccurrenceToInclude(oOccAccToInclude, oRoom, this.oProject, oQueryQty);
                        oOccToInclude.Quantity = global::Library.Functions.FromDBToInt(oQueryQty.FieldGetByName("quantity"));
                        oOccToInclude.QuantityOption = global::Library.Functions.FromDBToInt(oQueryQty.FieldGetByName("quantity_option"));
                        oOccToInclude.Owner = global::Library.Functions.FromDBToString(oQueryQty.FieldGetByName("owner"));
                        // Rooms with any option quantity or with zero quantity start excluded;
                        // other rooms keep Include as the constructor set it.
                        if (oOccToInclude.QuantityOption > 0)
                        {
                            oOccToInclude.Include = false;
                        }
                        if (oOccToInclude.Quantity == 0)
                        {
                            oOccToInclude.Include = false;
                        }
                        oOccAccToInclude.AddOccurrence(oOccToInclude);
                        oQueryQty.Skip(1);
                    }
                    VulcanRTFuncs.Functions.AAdd(aOccs, __Usual.op_Implicit(oOccAccToInclude));
                    oQuery.Skip(1);
                }
                oQuery.Close();
                oQueryQty.Close();
                return aOccs;
            }
        }

        public virtual int OrderedQuantity
        {
            get
            {
                return this.nOrderedQuantity;
            }
        }

        /// <summary>
        /// Example: a parent id of 17 gives "Agreement17".
        /// </summary>
        public override string ParentStrId
        {
            get
            {
                return "Agreement" + VulcanRTFuncs.Functions.AsString(this.nParentID);
            }
        }

        public virtual int TenderId
        {
            get
            {
                return this.nTenderID;
            }
        }

        /// <summary>
        /// Handles only one case per call, checked in the order new, deleted, changed. Returns
        /// false when a query fails and true otherwise, including when none of the cases applies.
        /// </summary>
        public override bool Save()
        {
            // A new order gets its id from tender_order_order_id_seq and its number from
            // create_order_no for the agreement in one round trip. The INSERT writes only the ids,
            // name and number. lHasChanged is not cleared here, so other fields set before the
            // first save are written by a later Save.
            if (this.lNew)
            {
                SQLQuery oQueryGet;
                oQueryGet = new SQLQuery(this.oProject.Connection, "SELECT nextval(?), create_order_no(?)", new __Array(new __Usual[] { "tender_order_order_id_seq", this.nParentID }));
                if (oQueryGet.Success == false)
                {
                    oQueryGet.Close();
                    return false;
                }
                this.nID = global::Library.Functions.FromDBToInt(oQueryGet.FieldGet(1));
                this.cNo = global::Library.Functions.FromDBToString(oQueryGet.FieldGet(2));
                oQueryGet.Close();
                SQLQuery oQueryNew;
                oQueryNew = new SQLQuery(this.oProject.Connection, "INSERT INTO tender_order (order_id, agreement_id, tender_id, name, no) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { this.nID, this.AgreementId, this.nTenderID, this.cName, this.cNo }));
                if (oQueryNew.Success == false)
                {
                    oQueryNew.Close();
                    return false;
                }
                this.lNew = false;
                oQueryNew.Close();
                // Creating an order locks the parent agreement and saves it.
                this.Agreement.Locked = true;
                this.Agreement.Save();
                return true;
            }
            if (this.lDeleted)
            {
                SQLQuery oQuery;
                oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM tender_order WHERE tender_id=? AND agreement_id=? AND order_id=?", new __Array(new __Usual[] { this.nTenderID, this.AgreementId, this.nID }));
                if (oQuery.Success == false)
                {
                    oQuery.Close();
                    return false;
                }
                oQuery.Close();
                return true;
            }
            if (this.lHasChanged)
            {
                SQLQuery oQueryPut;
                // The second array holds one flag per bound value, eleven in all. last_changed and
                // last_changed_by are filled by the database through now() and _current_user().
                oQueryPut = new SQLQuery(this.oProject.Connection, "UPDATE tender_order SET name=?, locked=?, no=?, delivery_date=?, received_date=?, confirmed_delivery_date=?, consignation_comment=?, supplier_comment=?, last_changed=now(), last_changed_by=_current_user() WHERE tender_id=? AND agreement_id=? AND order_id=?", new __Array(new __Usual[] { this.cName, this.lLocked, this.cNo, this.dDeliveryDate, this.dReceivedDate, this.dConfirmedDeliveryDate, this.cConsignationComment, this.cConsignationSupplierComment, this.nTenderID, this.AgreementId, this.nID }), new __Array(new __Usual[] { true, false, true, true, true, true, true, true, false, false, false }));
                if (oQueryPut.Success == false)
                {
                    oQueryPut.Close();
                    return false;
                }
                oQueryPut.Close();
                // lHasChanged is cleared before the status loop, and statuses are only sent after
                // a successful UPDATE.
                this.lHasChanged = false;
                if (this.lStatusChanged)
                {
                    // Every cached {type, status} pair is sent to update_order_status with the
                    // tender, agreement and order ids, whether or not that pair changed; the loop
                    // index is 1-based, hence i - 1 for __GetElement.
                    uint nCount = VulcanRTFuncs.Functions.ALen(this.aStatus);
                    for (uint i = 1; i <= nCount; i++)
                    {
                        SQLQuery oQuery2;
                        oQuery2 = new SQLQuery(this.oProject.Connection, "SELECT update_order_status(?,?,?,?,?)", new __Array(new __Usual[] { this.aStatus.__GetElement(new int[] { (int)i - 1, 0 }), this.aStatus.__GetElement(new int[] { (int)i - 1, 1 }), this.nTenderID, this.AgreementId, this.nID }), new __Array(new __Usual[] { false, true, false, false, false }));
                    }
                    this.lStatusChanged = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the status for the type in a[0] to a[1]. An existing pair is updated only when
        /// StrEquals finds the text different; otherwise a new pair is appended. Both paths set
        /// lStatusChanged and lHasChanged so Save writes the statuses. It does not load aStatus
        /// itself, and a first GetStatus made after it replaces the cache with database rows.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "uType", "uVal" })]
        public virtual void SetStatus(
                params __Usual[] a)
        {
            SetStatusScope scope = new SetStatusScope();
            __Usual uVal = default(__Usual);
            if (a != null && a.Length > 0)
            {
                scope.uType = a[0];
                if (a.Length > 1)
                {
                    uVal = a[1];
                }
            }
            int nPos;
            nPos = (int)VulcanRTFuncs.Functions.AScanExact(this.aStatus, (Codeblock)new SetStatusBlock(scope));
            if (nPos > 0)
            {
                // An unchanged value returns without touching the flags, so re-setting the same
                // status does not trigger a save.
                if (global::Library.Functions.StrEquals((string)this.aStatus.__GetElement(new int[] { nPos - 1, 1 }), (string)uVal) == false)
                {
                    this.aStatus.__SetElement(uVal, new int[] { nPos - 1, 1 });
                    this.lStatusChanged = true;
                    this.lHasChanged = true;
                }
                return;
            }
            // When the scan finds nothing, an empty cache is replaced by a new array before the
            // new pair is appended.
            if (VulcanRTFuncs.Functions.Empty(this.aStatus))
            {
                this.aStatus = new __Array(new __Usual[0]);
            }
            VulcanRTFuncs.Functions.AAdd(this.aStatus, new __Array(new __Usual[] { scope.uType, uVal }));
            this.lStatusChanged = true;
            this.lHasChanged = true;
        }

        /// <summary>
        /// Lets callers clear or force the flag that makes Save send the status pairs.
        /// </summary>
        public virtual bool StatusChanged
        {
            set
            {
                this.lStatusChanged = value;
            }
        }

        /// <summary>
        /// Setting this to false makes the next GetStatus query the database again and discard the
        /// cached pairs.
        /// </summary>
        public virtual bool StatusLoaded
        {
            set
            {
                this.lStatusLoaded = value;
            }
        }

        /// <summary>
        /// Example: an order id of 42 gives "ORDER42".
        /// </summary>
        public override string StrId
        {
            get
            {
                return "ORDER" + VulcanRTFuncs.Functions.AsString(this.nID);
            }
        }

        public override int TreeImageIndex
        {
            get
            {
                return 7;
            }
        }

        /// <summary>
        /// One-parameter codeblock for AScanExact in GetEquipmentStatusCount; it matches a cache
        /// row whose first column equals the captured status text.
        /// </summary>
        private sealed class EquipmentStatusBlock : Codeblock
        {
            private EquipmentStatusScope scope;

            internal EquipmentStatusBlock(EquipmentStatusScope scope) : base(1)
            {
                this.scope = scope;
            }

            private __Usual Matches(__Usual x)
            {
                return ((__Array)x).__GetElement(0) == (__Usual)this.scope.cStatusType;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                return this.Matches(Codeblock._BlockArg(a, 0));
            }
        }

        /// <summary>
        /// Codeblock for GetStatus that matches a row whose first column equals the captured type.
        /// </summary>
        private sealed class StatusTypeBlock : Codeblock
        {
            private StatusTypeScope scope;

            internal StatusTypeBlock(StatusTypeScope scope) : base(1)
            {
                this.scope = scope;
            }

            private __Usual Matches(__Usual x)
            {
                return ((__Array)x).__GetElement(0) == this.scope.uType;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                return this.Matches(Codeblock._BlockArg(a, 0));
            }
        }

        /// <summary>
        /// Codeblock for SetStatus; it has the same comparison as StatusTypeBlock but its own scope
        /// class.
        /// </summary>
        private sealed class SetStatusBlock : Codeblock
        {
            private SetStatusScope scope;

            internal SetStatusBlock(SetStatusScope scope) : base(1)
            {
                this.scope = scope;
            }

            private __Usual Matches(__Usual x)
            {
                return ((__Array)x).__GetElement(0) == this.scope.uType;
            }

            public override __Usual Eval(params __Usual[] a)
            {
                return this.Matches(Codeblock._BlockArg(a, 0));
            }
        }

        /// <summary>
        /// Holds the status text captured when EquipmentStatusBlock is created.
        /// </summary>
        private sealed class EquipmentStatusScope
        {
            public string cStatusType;
        }

        /// <summary>
        /// Holds the type GetStatus searches for, taken from its first argument.
        /// </summary>
        private sealed class StatusTypeScope
        {
            public __Usual uType;
        }

        /// <summary>
        /// Holds the type SetStatus searches for and, when no row matches, also stores in the new
        /// pair.
        /// </summary>
        private sealed class SetStatusScope
        {
            public __Usual uType;
        }
    }
}
