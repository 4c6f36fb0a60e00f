/*
 * Represents a supplier agreement whose parent is a tender, and maps it to the agreement table and
 * related occurrence tables. Editable properties call MakeValid before returning a field and set
 * lHasChanged only when a new value differs, so Save issues an UPDATE only after a real change.
 * Monetary totals are computed by three SQL sums in LoadValues and cached behind lValuesLoaded
 * until Load or the ValuesLoaded setter clears the flag. OccurrencesToAgreement lists the
 * supplier's tender occurrences that no agreement holds yet. Occurrences lists what this agreement
 * already holds, one accumulated entry per offered article.
 */
using System.Linq;
using Vulcan;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    using Torvoza.Galtenix.Library;
    using Languages;
    using Torvoza.Galtenix.SQL;
    using Vo.Library;

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class Agreement : LevelItem
    {
        /// <summary>
        /// The tender id is stored as nParentID, which TenderId, ParentStrId, Save and every query
        /// read. Id, name and project go to the base class.
        /// </summary>
        public Agreement(int nId, int nSupplierId, int nTenderId, string cNo, string cName, Project oProject) : base(nId, cName, oProject)
        {
            this.nSupplierId = nSupplierId;
            this.nParentID = nTenderId;
            this.cNo = cNo;
        }

        /// <summary>
        /// The six usual values map by position to the named parameters, in the order shown. An
        /// array with fewer than six elements fails when it is indexed.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "nSupplierId", "nTenderId", "cNo", "cName", "oProject" })]
        public Agreement(params __Usual[] a) : this((int)a[0], (int)a[1], (int)a[2], (string)a[3], (string)a[4], (Project)__Usual.ToObject(a[5]))
        {
        }


        /// <summary>
        /// Filters OccurrencesToAgreement and is written by the INSERT in Save. It is kept apart
        /// from oSupplier, which only the Offer and Supplier setters fill.
        /// </summary>
        protected int nSupplierId;
        /// <summary>
        /// SupplierName returns an empty string when this is null, but Label reads its Name
        /// directly, so Label needs a supplier set first.
        /// </summary>
        protected Supplier oSupplier;
        /// <summary>
        /// Passed to every OfferedArticle built by the two occurrence lists.
        /// </summary>
        protected Offer oOffer;
        protected __VODate dAgreementDate;
        protected string cComment;
        protected string cNo;
        protected bool lLocked;
        protected bool lDirectPurchase;
        /// <summary>
        /// nSumPurchase and nSumOption are stored agreement columns, read by Load and written by
        /// Save; they are not the computed totals below.
        /// </summary>
        protected __VOFloat nSumPurchase;
        protected __VOFloat nSumOption;
        /// <summary>
        /// The fields from here through nValueAdditionOrder are filled only by LoadValues from sums
        /// over occurrence rows and are never saved.
        /// </summary>
        protected __VOFloat nValue;
        protected __VOFloat nValueOption;
        protected __VOFloat nSumValue;
        protected __VOFloat nValueOrder;
        protected __VOFloat nValueAdditionOrder;
        /// <summary>
        /// Cache flag for the computed totals. Load clears it, the ValuesLoaded setter can clear
        /// it, and LoadValues sets it.
        /// </summary>
        protected bool lValuesLoaded;

        /// <summary>
        /// Like Value, ValueOption, SumValue and OrderValue, this triggers LoadValues without
        /// forcing a reload, then returns the field as it stands, even if a query failed.
        /// </summary>
        public virtual __VOFloat AdditionOrderValue
        {
            get
            {
                LoadValues(false);
                return nValueAdditionOrder;
            }
        }

        /// <summary>
        /// Builds one AgreementOccurrenceAccumulatedToInclude per offered article the supplier
        /// offered for this tender, limited to occurrences not yet in any agreement (the NOT EXISTS
        /// clause). A second query supplies the per-room rows. Both queries sort by
        /// article_func_no, alternative_no and offered_article_id first, so the room rows for each
        /// article follow in the same order and one merge pass can consume them.
        /// </summary>
        public virtual __Array OccurrencesToAgreement
        {
            get
            {
                __Array aReturn;
                SQLQuery qOccurrence;
                SQLQuery qRoom;
                AgreementOccurrenceAccumulatedToInclude oIncParent;
                AgreementOccurrenceForPurchase oAgreementOccurrenceForPurchase;
                OfferedArticle oOA;
                TenderArticle oArticle;
                // Returned empty on either query failure, so a caller cannot tell a failure from
                // an empty result.
                aReturn = new __Array(new __Usual[0]);
                qOccurrence = new SQLQuery(oProject.Connection, @"
		SELECT a.article_id, a.article_func_no, a.bim_id, a.budget_group, a.responsibility, ta.name, 
		oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, 
		oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
		oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, 
		oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  
		offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, 
		value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, 
		present_value(oa.offered_article_id) AS present_value 
		FROM tender_occurrence toc, purchase_occurrence po, article a, tender_article ta, offered_article oa 
		LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id)
		LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id)
		LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) 
		WHERE (toc.occurrence_id=po.occurrence_id) AND (a.article_id=po.article_id) AND (po.article_id = ta.article_id AND po.article_tender_id = ta.tender_id) 
		AND (oa.article_id = po.article_id AND oa.tender_id=po.article_tender_id) 
		AND NOT EXISTS (
		SELECT occurrence_id FROM agreement_occurrence ao
		WHERE toc.occurrence_id = ao.occurrence_id
		) AND oa.supplier_id=? AND toc.tender_id=? 
		GROUP BY a.article_id, a.article_func_no, ta.name, a.bim_id, a.budget_group, a.responsibility, 
		oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, 
		oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
		oa.comment, oa.evaluation, oa.alternative_to, 
		oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, 
		offered_article_price_correction(oa.offered_article_id), 
		value_to_base_currency(oa.price, oa.currency), 
		present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name
		ORDER BY a.article_func_no, oa.alternative_no, oa.offered_article_id", new __Array(new __Usual[] { nSupplierId, ((DBRecord)oParent).ID }));

                if (qOccurrence.Success == false)
                {
                    qOccurrence.Close();
                    return aReturn;
                }
                // The first placeholder is this agreement's nID, selected back as agreement_id so
                // each room row carries it. The parameters run in order: agreement, supplier,
                // tender.
                qRoom = new SQLQuery(oProject.Connection,
                @"SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, oa.offered_article_id, toc.quantity, toc.quantity_option, toc.owner, a.article_id, r.id as room_id, toc.occurrence_id, 0 as quantity_id, toc.tender_id, ? as agreement_id
		FROM tender_occurrence toc, purchase_occurrence po, room r, article a, tender_article ta, offered_article oa 
		LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id)
		LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) 
		WHERE (toc.occurrence_id=po.occurrence_id) AND (po.room_id=r.id) AND (a.article_id=po.article_id) AND (po.article_id = ta.article_id AND po.article_tender_id = ta.tender_id) 
		AND (oa.article_id = po.article_id AND oa.tender_id=po.article_tender_id) 
		AND NOT EXISTS (
		SELECT occurrence_id FROM agreement_occurrence ao
		WHERE toc.occurrence_id = ao.occurrence_id
		) AND oa.supplier_id=? AND toc.tender_id=? 
		ORDER BY a.article_func_no, oa.alternative_no, oa.offered_article_id, r.room_func_no ", new __Array(new __Usual[] { nID, nSupplierId, ((DBRecord)oParent).ID }));
                if (qRoom.Success == false)
                {
                    qRoom.Close();
                    return aReturn;
                }
                // Each pass turns one offered-article row into a parent entry and attaches the
                // room rows that follow it.
                while (qOccurrence.EOF == false)
                {
                    // The TenderArticle is built from the current row, then its name, function
                    // number and BIM id are set from named columns.
                    oArticle = new TenderArticle(oProject, qOccurrence, (Tender)oParent, false);
                    oArticle.Name = (string)qOccurrence.FieldGetByName("name");
                    oArticle.ArticleNumber = (string)qOccurrence.FieldGetByName("article_func_no");
                    oArticle._BimID = global::Library.Functions.FromDBToString(qOccurrence.FieldGetByName("bim_id"));
                    oOA = new OfferedArticle(global::Library.Functions.FromDBToInt(qOccurrence.FieldGetByName("offered_article_id")), oProject, oOffer, oArticle);
                    oOA.Load(qOccurrence);

                    // The parent starts at zero quantities and included. The room children created
                    // below hold the actual quantities.
                    oIncParent = new AgreementOccurrenceAccumulatedToInclude(oOA, this, oProject);
                    oIncParent.Quantity = 0;
                    oIncParent.QuantityOption = 0;
                    oIncParent.Include = true;
                    // Consumes room rows while their offered_article_id matches the current
                    // parent. For example, parents 10 and 11 with room rows 10, 10, 11 give the
                    // first parent two rooms and the second one. The qRoom cursor persists across
                    // parents, so the shared ordering matters.
                    while (qRoom.EOF == false && qOccurrence.FieldGetByName("offered_article_id") == qRoom.FieldGetByName("offered_article_id"))
                    {
                        Room oRoom;
                        oRoom = new Room((int)qRoom.FieldGetByName("id"), oProject, qRoom, false);
                        oRoom.Name = global::Library.Functions.FromDBToString(qRoom.FieldGetByName("name"));
                        oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(qRoom.FieldGetByName("room_func_no"));
                        oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(qRoom.FieldGetByName("arcitect_no"));
                        oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(qRoom.FieldGetByName("user_room_no"));
                        oAgreementOccurrenceForPurchase = new AgreementOccurrenceForPurchase(oIncParent, oRoom, oProject, qRoom);
                        oAgreementOccurrenceForPurchase.Quantity = global::Library.Functions.FromDBToInt(qRoom.FieldGetByName("quantity"));
                        oAgreementOccurrenceForPurchase.QuantityOption = global::Library.Functions.FromDBToInt(qRoom.FieldGetByName("quantity_option"));
                        oAgreementOccurrenceForPurchase.Owner = global::Library.Functions.FromDBToString(qRoom.FieldGetByName("owner"));
                        oIncParent.AddRoomOccurrence(oAgreementOccurrenceForPurchase);
                        qRoom.Skip(1);
                    }
                    // An alternative offer is attached to the entry for the offer it replaces and
                    // marked not included, but it is still added to the result as its own element.
                    // Only entries added earlier in this loop can be found.
                    if (Empty(oOA.AlternativeToId) == false)
                    {
                        // VO arrays are 1-based for ALen, while __GetElement is 0-based, hence
                        // nPos - 1.
                        for (uint nPos = 1; nPos <= ALen(aReturn); nPos++)
                        {
                            // Reads each entry's Item (its OfferedArticle) late-bound, to compare
                            // ids with AlternativeToId.
                            OfferedArticle oItem = (OfferedArticle)__Usual.ToObject(IVarGet(__Usual.ToObject(aReturn.__GetElement((int)nPos - 1)), "Item"));
                            if (oItem.ID == oOA.AlternativeToId)
                            {
                                AgreementOccurrenceAccumulatedToInclude oAgr;
                                oAgr = (AgreementOccurrenceAccumulatedToInclude)__Usual.ToObject(aReturn.__GetElement((int)nPos - 1));
                                oAgr.AppendAlternative(oIncParent);
                                oIncParent.Include = false;
                                break;
                            }
                        }
                    }

                    AAdd(aReturn, __Usual.op_Implicit(oIncParent));

                    qOccurrence.Skip(1);
                }
                return aReturn;
            }
        }

        /// <summary>
        /// The setter sets lHasChanged only when the date differs, so assigning the current value
        /// leaves Save a no-op. DirectPurchase, SumOption, SumPurchase and Locked follow the same
        /// pattern.
        /// </summary>
        public virtual __VODate AgreementDate
        {
            get
            {
                this.MakeValid();
                return dAgreementDate;
            }

            set
            {
                if (value != dAgreementDate)
                {
                    dAgreementDate = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual bool DirectPurchase
        {
            set
            {
                if (value != lDirectPurchase)
                {
                    lDirectPurchase = value;
                    lHasChanged = true;
                }
            }
            get
            {
                this.MakeValid();
                return lDirectPurchase;
            }
        }

        public virtual string Comment
        {
            get
            {
                this.MakeValid();
                return cComment;
            }
            set
            {
                // Strings are compared with StrEquals rather than !=, and the result decides
                // whether the change is recorded.
                if (!global::Library.Functions.StrEquals(value, cComment))
                {
                    cComment = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// The stored option sum saved by Save; ValueOption is the computed counterpart from
        /// LoadValues.
        /// </summary>
        public virtual __VOFloat SumOption
        {
            get
            {
                this.MakeValid();
                return nSumOption;
            }

            set
            {
                if (value != nSumOption)
                {
                    nSumOption = value;
                    lHasChanged = true;
                }
            }
        }

        public virtual bool Locked
        {
            set
            {
                if (value != lLocked)
                {
                    lLocked = value;
                    lHasChanged = true;
                }
            }
            get
            {
                this.MakeValid();
                return lLocked;
            }
        }

        /// <summary>
        /// Caption for the kind of child item listed under an agreement.
        /// </summary>
        public override string ChildType
        {
            get
            {
                return Language.GetLang("LANG_ORDER");
            }
        }

        /// <summary>
        /// Has three paths. A new record takes its id and number from the database and is inserted,
        /// then the parent tender is locked and saved. A deleted record deletes its row. Otherwise
        /// the record runs an UPDATE only when lHasChanged is set. Every path closes its query
        /// before returning.
        /// </summary>
        public override bool Save()
        {
            SQLQuery qResult;

            if (lNew)
            {
                // One round trip returns the next sequence value and a new agreement number
                // generated for this tender.
                qResult = new SQLQuery(oProject.Connection, "SELECT nextval(?), create_agreement_no(?)", new __Array(new __Usual[] { "agreement_agreement_id_seq", nParentID }));
                if (qResult.Success == false)
                {
                    qResult.Close();
                    return false;
                }

                // FieldGet uses 1-based column positions: column 1 is the id and column 2 is the
                // number.
                nID = global::Library.Functions.FromDBToInt(qResult.FieldGet(1));
                cNo = global::Library.Functions.FromDBToString(qResult.FieldGet(2));

                qResult.Close();
                // Only these five columns are inserted. Date, comment, flags and sums reach the
                // table through the UPDATE path, on a later Save once lNew is false.
                qResult = new SQLQuery(oProject.Connection, "INSERT INTO agreement (agreement_id, tender_id, supplier_id, name, no) VALUES (?,?,?,?,?)", new __Array(new __Usual[] { nID, nParentID, nSupplierId, cName, cNo }));
                if (qResult.Success == true)
                {
                    lNew = false;
                    qResult.Close();
                    // Once the insert succeeds, the tender is locked. This branch returns true
                    // whatever the tender's Save returns.
                    this.Tender.Locked = true;
                    this.Tender.Save();
                    return true;
                }
                else
                {
                    qResult.Close();
                    return false;
                }
            }
            else if (lDeleted)
            {
                // Deletes by both agreement id and tender id.
                qResult = new SQLQuery(oProject.Connection, "DELETE FROM agreement WHERE agreement_id=? AND tender_id=?", new __Array(new __Usual[] { nID, nParentID }));

                if (qResult.Success == true)
                {
                    qResult.Close();
                    return true;
                }
                else
                {
                    qResult.Close();
                    return false;
                }
            }
            else
            {
                if (lHasChanged)
                {
                    // The second array holds one flag per parameter, in the same order as the
                    // values.
                    qResult = new SQLQuery(oProject.Connection, @"UPDATE agreement SET name=?, no=?, 
                              locked=?, agreement_date=?, direct_purchase=?, comment=?, sum_purchase=?, sum_option=?,
							  last_changed=now(), last_changed_by=_current_user() WHERE tender_id = ? AND agreement_id = ?",
                        new __Array(new __Usual[] { cName, cNo, lLocked, dAgreementDate, lDirectPurchase, cComment, nSumPurchase, nSumOption, ((DBRecord)oParent).ID, ID }),
                        new __Array(new __Usual[] { true, true, false, true, false, true, true, true, false, false }));

                    if (qResult.Success == false)
                    {
                        qResult.Close();
                        return false;
                    }
                    qResult.Close();
                    // The flag is cleared only after a successful update, so a failed update
                    // leaves the changes pending for the next Save.
                    lHasChanged = false;
                }

                return true;
            }
        }

        /// <summary>
        /// Each entry is an id, a caption and a flag. The last entry has a NIL caption.
        /// </summary>
        public override __Array ContextMenuAIDs
        {
            get
            {
                return new __Array(new __Usual[] {
                    new __Array(new __Usual[] { 1141, Language.GetLang("LANG_ADD_ORDER"), true }),
                    new __Array(new __Usual[] { 1139, Language.GetLang("LANG_ADD_ADDITIONAL_ORDER"), true }),
                    new __Array(new __Usual[] { 1142, Language.GetLang("LANG_LOG"), true }),
                    new __Array(new __Usual[] { 1140, __Usual._NIL, true }) });
            }
        }

        public override string TypeText
        {
            get
            {
                return Language.GetLang("LANG_AGREEMENT");
            }
        }

        /// <summary>
        /// Returns a new factory on every access.
        /// </summary>
        public override LevelItemFactory Factory
        {
            get
            {
                return new AgreementLevelItemFactory();
            }
        }

        public virtual __VOFloat SumPurchase
        {
            get
            {
                this.MakeValid();
                return nSumPurchase;
            }

            set
            {
                if (value != nSumPurchase)
                {
                    nSumPurchase = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Returns null if the query fails, an empty array if there are no files, and otherwise
        /// AgreementFile objects ordered by document_name. Each file gets the project's
        /// FileServiceManager. The LEFT JOIN on users adds uploader columns without dropping files
        /// that have no matching user.
        /// </summary>
        public override __Array GetFiles(params __Usual[] args)
        {
            SQLQuery qRow;
            __Array aFiles;
            AgreementFile oFile;
            FileServiceManager file_service;

            file_service = oProject.FileServiceManager;

            aFiles = new __Array(new __Usual[0]);

            qRow = new SQLQuery(oProject.Connection, "SELECT * FROM agreement_file JOIN agreement_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE agreement_id = ? ORDER BY document_name", new __Array(new __Usual[] { nID }), false);

            if (qRow.Success == false)
            {
                qRow.Close();
                return null;
            }

            while (qRow.EOF == false)
            {
                oFile = new AgreementFile(qRow.FieldGetByName("fileid"), this, oProject);
                oFile.Load(qRow);

                oFile.FileServiceManager = file_service;

                AAdd(aFiles, __Usual.op_Implicit(oFile));
                qRow.Skip(1);
            }
            qRow.Close();

            return aFiles;
        }

        /// <summary>
        /// Formats the number, name and supplier name, for example "A-3 - Doors / S1" for number
        /// "A-3", name "Doors" and supplier "S1".
        /// </summary>
        public override string Label
        {
            get
            {
                return cNo + " - " + cName + " / " + oSupplier.Name;
            }
        }

        public virtual __VOFloat ValueOption
        {
            get
            {
                LoadValues(false);
                return nValueOption;
            }
        }

        /// <summary>
        /// Ignores the query it receives and runs its own by tender and agreement id. It returns
        /// false when the query fails or finds no row. The name is not reloaded here. Clearing
        /// lValuesLoaded makes the next total getter recompute.
        /// </summary>
        public override bool Load(SQLQuery oQuery)
        {
            oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM agreement WHERE tender_id = ? AND agreement_id = ?", new __Array(new __Usual[] { nParentID, nID }));
            if (oQuery.Success == false || oQuery.EOF)
            {
                oQuery.Close();
                return false;
            }

            cNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no"));
            lLocked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
            dAgreementDate = global::Library.Functions.FromDBToDate(oQuery.FieldGetByName("agreement_date"));
            lDirectPurchase = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("direct_purchase"));
            cComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("comment"));
            nSumPurchase = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_purchase"));
            nSumOption = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_option"));
            cCreated = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("created"));
            cCreatedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
            cChanged = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("last_changed"));
            cChangedBy = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed_by"));
            oQuery.Close();

            lIsEmpty = false;
            lHasChanged = false;
            lValuesLoaded = false;
            return true;
        }

        /// <summary>
        /// Builds an unsaved AgreementFile with id 0 and this agreement as owner, with the file
        /// service attached the same way GetFiles attaches it.
        /// </summary>
        public override FileRecord NewFile(params __Usual[] args)
        {
            AgreementFile oNew;
            FileServiceManager file_service;

            file_service = oProject.FileServiceManager;

            oNew = new AgreementFile(0, this, oProject);
            oNew.FileServiceManager = file_service;

            return oNew;
        }

        /// <summary>
        /// Runs three aggregate queries unless the values are cached and no reload is forced. The
        /// flag is set before querying, so after a failure later unforced calls return true without
        /// retrying. Fields from queries that succeeded hold new values, and the rest keep their
        /// old ones.
        /// </summary>
        public virtual bool LoadValues(bool lForceReload)
        {
            if (lValuesLoaded && lForceReload == false)
            {
                return true;
            }
            lValuesLoaded = true;
            SQLQuery qResult;
            // Prices are converted to base currency before multiplying. For example, price 100
            // with quantity 2 and option 1 gives sum_quantity 200, sum_option 100 and sum_tot 300.
            qResult = new SQLQuery(oProject.Connection, @"SELECT sum(value_to_base_currency(oa.price, oa.currency)*ao.quantity) AS sum_quantity, 
sum(value_to_base_currency(oa.price, oa.currency)*ao.quantity_option) AS sum_option, 
sum(value_to_base_currency(oa.price, oa.currency)*(ao.quantity+ao.quantity_option)) AS sum_tot
FROM agreement_occurrence ao, offered_article oa
WHERE (ao.offered_article_id=oa.offered_article_id AND 
ao.tender_id=oa.tender_id) 
AND agreement_id=? AND ao.tender_id=? ", new __Array(new __Usual[] { nID, TenderId }));
            if (qResult.Success == false)
            {
                qResult.Close();
                return false;
            }
            nValue = global::Library.Functions.FromDBToFloat(qResult.FieldGetByName("sum_quantity"));
            nValueOption = global::Library.Functions.FromDBToFloat(qResult.FieldGetByName("sum_option"));
            nSumValue = global::Library.Functions.FromDBToFloat(qResult.FieldGetByName("sum_tot"));
            qResult.Close();
            // Ordered value counts order_occurrence quantities only for occurrences that belong to
            // an agreement_occurrence of this tender.
            qResult = new SQLQuery(oProject.Connection, @"SELECT sum(value_to_base_currency(oa.price, oa.currency)*oo.quantity) AS sum_quantity
		FROM order_occurrence oo JOIN agreement_occurrence ao USING (occurrence_id, tender_id)  JOIN offered_article oa USING (offered_article_id, tender_id)
		WHERE oo.agreement_id=? AND tender_id=? ", new __Array(new __Usual[] { nID, TenderId }));
            if (qResult.Success == false)
            {
                qResult.Close();
                return false;
            }
            nValueOrder = global::Library.Functions.FromDBToFloat(qResult.FieldGetByName("sum_quantity"));
            qResult.Close();
            // Addition orders are priced through their own offered_article_id, with no
            // agreement_occurrence join.
            qResult = new SQLQuery(oProject.Connection, @"SELECT sum(value_to_base_currency(oa.price, oa.currency)*aoo.quantity) AS sum_quantity
		FROM addition_order_occurrence aoo JOIN offered_article oa USING (offered_article_id, tender_id) 
		WHERE agreement_id=? AND tender_id=? ", new __Array(new __Usual[] { nID, TenderId }));
            if (qResult.Success == false)
            {
                qResult.Close();
                return false;
            }
            nValueAdditionOrder = global::Library.Functions.FromDBToFloat(qResult.FieldGetByName("sum_quantity"));
            qResult.Close();

            return true;
        }

        /// <summary>
        /// Unlike the other editable properties, this getter does not call MakeValid.
        /// </summary>
        public virtual string No
        {
            get
            {
                return cNo;
            }
            set
            {
                if (!global::Library.Functions.StrEquals(value, cNo))
                {
                    cNo = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Adds the two cached totals. For example, 500 ordered plus 120 in addition orders gives
        /// 620. The first getter loads the values, so the second reuses them.
        /// </summary>
        public virtual __VOFloat SumOrderValue
        {
            get
            {
                return OrderValue + AdditionOrderValue;
            }
        }

        /// <summary>
        /// Lists what this agreement already holds, through the purchase_occurrence function called
        /// with 'agreement', this id and the project number. The rows are grouped to one per
        /// offered article, with sums and counts of quantities.
        /// </summary>
        public override __Array Occurrences
        {
            get
            {
                __Array aReturn;
                SQLQuery qOccurrence;
                AgreementOccurrenceAccumulated oAgreementOccurrenceAccumulated;
                OfferedArticle oOA;
                TenderArticle oArticle;

                aReturn = new __Array(new __Usual[0]);

                // The sort key joins the parent part's function number, '.', its alternative
                // number and the item's own number. When there is no parent part, the
                // concatenation is NULL and COALESCE falls back to article_func_no. So a part with
                // parent "12", alternative 1 and own number "40" gets "12.140" and sorts just
                // after "12".
                qOccurrence = new SQLQuery(oProject.Connection,
                @"
		SELECT a.article_func_no, a.bim_id, sum(p.agreement_quantity) AS quantity, sum(p.agreement_quantity_option) AS quantity_option, sum(ordered_quantity) as oocc_sum, 
		ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion 
		, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, 
		oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
		oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, 
		oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  
		offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, 
		value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, 
		present_value(oa.offered_article_id) AS present_value 
		, count(addition_order_quantity) as aoocc_count, count(ordered_quantity) as oocc_count, 
		count(agreement_quantity) as aoc_count,  
		sum(p.individual_count) AS individual_count, 
		sum(p.order_count) AS order_count, sum(p.consignation_count) AS consignation_count, count(received_quantity) AS received_quantity
		FROM purchase_occurrence('agreement',?,?) p 
		LEFT JOIN article a ON a.article_id=p.article_id
		LEFT JOIN tender_article ta ON p.article_id = ta.article_id AND p.tender_id = ta.tender_id
		, offered_article oa
		LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id)
		LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id)
		LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) 
		WHERE oa.offered_article_id=p.offered_article_id 
		GROUP BY a.article_func_no, a.bim_id, 
		ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion 
		, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, 
		oa.price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate,
		oa.comment, oa.evaluation, oa.alternative_to, 
		oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no, 
		offered_article_price_correction(oa.offered_article_id), 
		value_to_base_currency(oa.price, oa.currency), 
		present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name
		ORDER BY COALESCE(a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'')||COALESCE(a.article_func_no, oa.article_no, ''),a.article_func_no)", new __Array(new __Usual[] { nID, oProject.Number }), false);

                if (qOccurrence.Success == false)
                {
                    qOccurrence.Close();
                    return aReturn;
                }
                while (qOccurrence.EOF == false)
                {
                    oArticle = null;
                    // Rows with no article_id get no TenderArticle, and the OfferedArticle is then
                    // built with a null article.
                    if (Empty(qOccurrence.FieldGetByName("article_id")) == false)
                    {
                        oArticle = new TenderArticle(oProject, qOccurrence, (Tender)oParent, false);
                        oArticle.LoadPartly(qOccurrence);
                    }
                    oOA = new OfferedArticle(global::Library.Functions.FromDBToInt(qOccurrence.FieldGetByName("offered_article_id")), oProject, oOffer, oArticle);
                    oOA.Load(qOccurrence);

                    // The accumulated entry loads its quantity sums and counts from the same
                    // grouped row.
                    oAgreementOccurrenceAccumulated = new AgreementOccurrenceAccumulated(oOA, this, oProject);
                    oAgreementOccurrenceAccumulated.Load(qOccurrence);

                    AAdd(aReturn, __Usual.op_Implicit(oAgreementOccurrenceAccumulated));

                    qOccurrence.Skip(1);
                }
                return aReturn;
            }
        }

        public virtual __VOFloat Value
        {
            get
            {
                LoadValues(false);
                return nValue;
            }
        }

        /// <summary>
        /// Setting an offer also replaces oSupplier with the offer's supplier. A null value throws
        /// when its Supplier is read.
        /// </summary>
        public virtual Offer Offer
        {
            get
            {
                return oOffer;
            }

            set
            {
                oSupplier = value.Supplier;
                oOffer = value;
            }
        }

        public virtual __VOFloat OrderValue
        {
            get
            {
                LoadValues(false);
                return nValueOrder;
            }
        }

        /// <summary>
        /// For example, tender 7 gives "Tender7". StrId builds "Agreement15" the same way for
        /// agreement 15.
        /// </summary>
        public override string ParentStrId
        {
            get
            {
                return "Tender" + AsString(nParentID);
            }
        }

        public virtual string SupplierName
        {
            get
            {
                if (oSupplier != null)
                {
                    return oSupplier.Name;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// The parent tender id, used as the tender filter in LoadValues.
        /// </summary>
        public virtual int TenderId
        {
            get
            {
                return nParentID;
            }
        }

        public override string StrId
        {
            get
            {
                return "Agreement" + AsString(nID);
            }
        }

        public virtual __VOFloat SumValue
        {
            get
            {
                LoadValues(false);
                return nSumValue;
            }
        }

        /// <summary>
        /// Sets only the supplier object; nSupplierId, which Save inserts and the candidate query
        /// filters on, stays as the constructor set it.
        /// </summary>
        public virtual Supplier Supplier
        {
            get
            {
                return oSupplier;
            }

            set
            {
                oSupplier = value;
            }
        }

        public virtual int SupplierId
        {
            get
            {
                return nSupplierId;
            }
        }

        /// <summary>
        /// Casts the parent, so Save's tender locking requires the parent to be a Tender.
        /// </summary>
        public virtual Tender Tender
        {
            get
            {
                return (Tender)oParent;
            }
        }

        public override int TreeImageIndex
        {
            get
            {
                return 6;
            }
        }

        /// <summary>
        /// Write-only. Setting it to false makes the next total getter rerun LoadValues.
        /// </summary>
        public virtual bool ValuesLoaded
        {
            set
            {
                lValuesLoaded = value;
            }
        }
    }
}
