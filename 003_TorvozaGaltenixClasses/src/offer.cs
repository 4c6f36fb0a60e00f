/*
 * Represents a supplier's offer on a tender, keyed by the tender id (kept as nParentID) together
 * with the supplier id, and stores it in the offer table. Each setter compares the incoming value
 * with the field and sets lHasChanged only when they differ. Save then picks insert, delete or
 * update from lNew, IsDeleted and lHasChanged, tested in that order. Load reads the row back by
 * the same key pair, and most getters call MakeValid first. Offered articles, tender articles not
 * yet offered, attached files, the contact and the total sum are queried anew on each read.
 */
using System;
using Vulcan;
namespace Torvoza.Galtenix.Classes{
	using Vo.Library;
	using Torvoza.Galtenix.Library;
	using Torvoza.Galtenix.SQL;
	
	
	public class Offer : LevelItem {
		/// <summary>The offer of a supplier on a tender; lNew marks one that Save must insert.</summary>
		public Offer(int nSupplierId, int nTenderId, string cName, Project oProject, bool lNew) : base(nSupplierId, cName, oProject)
		{
			this.nSupplierId = nSupplierId;
			// The tender id doubles as the parent id. Load, the UPDATE, TenderID and StrId key on
			// it, while the INSERT and DELETE use oParent.ID.
			this.nParentID = nTenderId;
			this.lNew = lNew;
		}

		/// <summary>
		/// Positional form: the attribute names the order in which array items are unpacked. a[3]
		/// goes through __Usual.ToObject before the cast to Project.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nSupplierId", "nTenderId", "cName", "oProject", "lNew" })]
		public Offer(params __Usual[] a) : this((int)a[0], (int)a[1], (string)a[2], (Project)__Usual.ToObject(a[3]), (bool)a[4])
		{
		}


		/// <summary>
		/// Cache for the Supplier getter, filled from the database on first read while empty.
		/// </summary>
		protected Supplier oSupplier;
		// referenced supplier persion
		protected int nSupplierId;
		/// <summary>
		/// Zero means no contact is set; the TenderContact getter loads by this id when the cached
		/// object is empty.
		/// </summary>
		protected int nTenderContactID;
		protected int nNo;
		protected DateTime oReceived;
		protected String cEvaluation;
		protected string cOfferApprovedComment;
		protected string cSupplierApprovedComment;
		protected string cOpeningComment;
		protected bool lOfferApproved;
		protected bool lSupplierApproved;
		protected SupplierContact oTenderContact;
		/// <summary>
		/// Read from and written to the opening_sum column.
		/// </summary>
		protected __VOFloat nSum;

		
		/// <summary>
		/// True only when both the offer and the supplier have been approved.
		/// </summary>
		virtual public bool Approved {
			get {
				MakeValid();
				bool result = lOfferApproved && lSupplierApproved;
				return (result);
			}
			
		}
		
		public override string ChildType {
			get {
				string result;
				
				result = Languages.Language.GetLang("LANG_AGREEMENT");
				return result;
			}
		}
		
		public override bool Save() {
			bool result;
			
			// Without a parent tender or a supplier id, no query runs and Save returns false.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oParent)) || VulcanRTFuncs.Functions.Empty(nSupplierId)) {
				result = false;
				return (result);
			}

			SQLQuery oQuery;

			if (lNew) {
				// Only the key columns are given. The received time is now() and the number comes
				// from next_offer_no for the tender, which is why oParent.ID is passed twice.
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO offer (supplier_id, tender_id, recived, no) VALUES (?,?,now(), (SELECT next_offer_no(?)))", new __Array(new __Usual[] {nSupplierId, oParent.ID, oParent.ID}));

				if (oQuery.Success) {
					// Cleared only on success, so a failed insert is retried by the next Save.
					lNew = false;
					oQuery.Close();
					result = true;
				}
				else {
					oQuery.Close();
					result = false;
				}
			}
			else if (IsDeleted) {
				// Deletes by the supplier and tender pair; lHasChanged is left as it is.
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM offer WHERE supplier_id=? AND tender_id=?", new __Array(new __Usual[] {nSupplierId, oParent.ID}), false);

				if (oQuery.Success) {
					oQuery.Close();
					result = true;
				}
				else {
					oQuery.Close();
					result = false;
				}
			}
			else if (lHasChanged) {
				// Writes every editable field at once and stamps last_changed and last_changed_by
				// in the database. The flag array is true for the ten data values and false for
				// the two key values, tender_id and supplier_id, which come last.
				oQuery = new SQLQuery(oProject.Connection, "UPDATE offer SET recived=?, offer_approved=?, offer_approved_comment=?, supplier_approved=?, supplier_approved_comment=?, evaluation=?, supplier_contact_id=?, last_changed=now(), last_changed_by=_current_user(), opening_sum=?, opening_comment=?, no=? WHERE tender_id=? AND supplier_id=?", new __Array(new __Usual[] {oReceived, lOfferApproved, cOfferApprovedComment, lSupplierApproved, cSupplierApprovedComment, cEvaluation, nTenderContactID, nSum, cOpeningComment, nNo, nParentID, nSupplierId}), new __Array(new __Usual[] {true, true, true, true, true, true, true, true, true, true, false, false}));
				if(!oQuery.Success){
					oQuery.Close();
					result = false;
				}else{
					oQuery.Close();
					// Reset only after a successful update, so failed changes stay pending.
					lHasChanged = false;
					result = true;
				}
			}
			else {
				// Nothing is pending, so Save returns false here too; false does not always mean a
				// failed query.
				result = false;
			}

			return (result);
		}
		
		public override __Array ContextMenuAIDs {
			get {
				// Three entries, each {id, text, true}; only 1142 carries a text (the log label),
				// and the other two pass NIL.
				return new __Array(new __Usual[] {new __Array(new __Usual[] {1159, __Usual._NIL, true}), new __Array(new __Usual[] {1142, Languages.Language.GetLang("LANG_LOG"), true}), new __Array(new __Usual[] {1140, __Usual._NIL, true})});
			}
			
		}
		
		public override string TypeText {
			get {
				string result;

				result = Languages.Language.GetLang("LANG_OFFER");
				return result;
			}
			
		}
		
		virtual public int No {
			set {
				// The same value leaves lHasChanged alone, so assigning the loaded number does not
				// force an update.
				if (value != nNo) {
					nNo = value;
					lHasChanged = true;
				}
			}
			get {
				int result = nNo;
				return (result);
			}
			
		}
		virtual public String Evaluation {
			set {
				// Compared with StrEquals rather than reference equality, so an equal string does
				// not mark a change.
				if (!global::Library.Functions.StrEquals(value, cEvaluation)) {
					cEvaluation = value;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				String result = cEvaluation;
				return (result);
			}
			
		}
		
		virtual public bool OfferApproved {
			set {
				if (value != lOfferApproved) {
					lHasChanged = true;
					lOfferApproved = value;
				}
			}
			get {
				MakeValid();
				bool result = lOfferApproved;
				return (result);
			}
		}
		
		public override LevelItemFactory Factory {
			get {
				// A new factory object is built on every read.
				return new OfferLevelItemFactory();
			}
		}
		
		public override string Label {
			get {
				string result;

				// A positive number is left-padded to two places before the name, e.g. nNo 7 and
				// cName "Acme" give " 7 - Acme"; zero or less shows the name alone.
				if (nNo > 0) {
					result = VulcanRTFuncs.Functions.PadL(nNo, 2) + " - " + cName;
				}
				else {
					result = cName;
				}
				return result;
			}
		}

		public override bool Load(SQLQuery oQuery) {
			bool result;
			// The oQuery argument is ignored and replaced with a query by tender and supplier. On
			// failure or no row, the fields keep their values and false is returned.
			oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM offer WHERE tender_id=? AND supplier_id=?", new __Array(new __Usual[] {nParentID, nSupplierId}), false);
			if (!oQuery.Success || oQuery.EOF) {
				oQuery.Close();
				result = false;
			}else{
				lOfferApproved   = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("offer_approved"));
				cOfferApprovedComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("offer_approved_comment"));
				lSupplierApproved = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("supplier_approved"));
				cSupplierApprovedComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_approved_comment"));
				cCreated         = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created"));
				cCreatedBy       = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("created_by"));
				cChanged         = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed"));
				cChangedBy       = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("last_changed_by"));
				oReceived        = oQuery.FieldGetDateTimeByName("recived");
				cEvaluation      = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("evaluation"));
				nTenderContactID = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier_contact_id"));
				nSum             = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("opening_sum"));
				cOpeningComment  = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("opening_comment"));
				nNo              = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("no"));
				
				// Marks the object as filled from the database once all fields are read.
				lIsEmpty = false;
				oQuery.Close();
				result = true;
			}
			return (result);
		}

		/// <summary>
		/// Returns an unsaved OfferFile with id 0 that shares the project's FileServiceManager; the
		/// parameters are not used.
		/// </summary>
		override public FileRecord NewFile(params __Usual[] p) {
			FileRecord result;

			FileServiceManager fsmTmp = oProject.FileServiceManager;
			OfferFile oFile = new OfferFile(0, this, oProject);
			oFile.FileServiceManager = fsmTmp;
			result = oFile;

			return (result);
		}

		override public __Array GetFiles(params __Usual[] p) {
			__Array result;

			FileServiceManager fsmTmp = oProject.FileServiceManager;

			__Array aResult = new __Array(new __Usual[0]);
			// Lists the files mapped to this offer by tender and supplier, sorted by document
			// name, with the uploader joined from users.
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM offer_file JOIN offer_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE tender_id = ? AND supplier_id=? ORDER BY document_name", new __Array(new __Usual[] {TenderID, SupplierID}), false);
			if (!oQuery.Success) {
				oQuery.Close();
				// A failed query yields null here, while no matching rows yield an empty array;
				// callers must handle both.
				result = null;
				return result;
			}

			while (!oQuery.EOF) {
				OfferFile oFile = new OfferFile(oQuery.FieldGetByName("fileid"), this, oProject);
				// Each file fills itself from the current row before the manager is attached.
				oFile.Load(oQuery);
				oFile.FileServiceManager = fsmTmp;

				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oFile));
				oQuery.Skip(1);
			}
			oQuery.Close();
			result = aResult;
			return result;
		}
		
		// articles
		override public __Array Occurrences {
			get {
				__Array result;

				__Array aResult = new __Array(new __Usual[0]);
				// Only top-level offered articles (part_of IS NULL) are selected. The LEFT JOINs
				// to agreement_occurrence and order_occurrence feed two counts, and order
				// occurrences are reached only through agreement occurrences.
				string queryStr = "SELECT a.article_func_no, a.bim_id,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
					 ", oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, " +
					 "oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of" +
					 ", a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no" +
					 ", evaluation_sum(oa.offered_article_id) AS evaluation_sum" +
					 ", m.name as manufacturer_name" +
					 ",  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections" +
					 ", value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price" +
					 ", present_value(oa.offered_article_id) AS present_value " +
					 " ,count(aocc.occurrence_id) as aocc_count, count(oocc.occurrence_id) AS oocc_count " +
					 " FROM offered_article oa " +
					 "LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) " +
					 "LEFT JOIN tender_article ta USING (tender_id, article_id) " +
					 "LEFT JOIN article a USING (article_id) " +
					 " LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " +
					 " LEFT JOIN agreement_occurrence aocc ON (aocc.offered_article_id = oa.offered_article_id) " +
					 " LEFT JOIN order_occurrence oocc ON (oocc.occurrence_id = aocc.occurrence_id) " +
					 " WHERE oa.supplier_id = ? AND oa.tender_id = ? AND oa.part_of IS NULL ";
				// Supplier first, then tender, in the order of the WHERE placeholders; a sub-group
				// filter appends a third.
				__Array aParameters = new __Array(new __Usual[] {nSupplierId, Tender.ID});

				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(Tender.SubGroupFilter))) {
					// Narrows the list to articles whose tender_id is the filter's ID.
					queryStr += " AND a.article_id IN (SELECT article_id FROM article WHERE tender_id=?) ";
					VulcanRTFuncs.Functions.AAdd(aParameters, Tender.SubGroupFilter.ID);
				}
				// The GROUP BY repeats every non-aggregate select expression, so a column added to
				// the SELECT must be added here as well. In the ORDER BY, concatenation with NULL
				// yields NULL, so rows without a parent or alternative number fall back to
				// article_func_no alone.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, (string)(queryStr + " GROUP BY a.article_func_no, a.bim_id, m.name" +
                    ",  ta.price, ta.name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion " +
					", oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price, oa.currency, oa.article_no, " +
					"oa.article_name, oa.article_model, oa.fabricate, oa.comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of" +
					", a_part_of.article_func_no, offered_article_price_correction(oa.offered_article_id), value_to_base_currency(oa.price, oa.currency), present_value(oa.offered_article_id), oa_part_of.alternative_no, m.name" +
					 " ORDER BY COALESCE(a_part_of.article_func_no||COALESCE(a.article_func_no, oa.article_no, ''),a.article_func_no||oa.alternative_no, a.article_func_no)"), aParameters, false);
				if (!oQuery.Success) {
					oQuery.Close();
					// On query failure, an empty array is returned rather than null.
					result = aResult;
					return result;
				}
				
				while (!oQuery.EOF) {
					TenderArticle ta = null;
					// A row without article_id gets no TenderArticle, and OfferedArticle receives
					// null for it; others are only partly loaded from the same row.
					if (!VulcanRTFuncs.Functions.Empty(oQuery.FieldGetByName("article_id"))) {
						ta = new TenderArticle(oProject, oQuery, Tender, false);
						ta.LoadPartly(oQuery);
						// not fully
					}
					OfferedArticle oa = new OfferedArticle(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), oProject, this, ta);
					oa.Load(oQuery);
                    // Overrides the loaded status: any order occurrence sets 5, otherwise any
                    // agreement occurrence sets 4. With both counts positive, 5 wins because it is
                    // tested first.
                    if (oQuery.FieldGetByName("oocc_count") > 0) {
                       oa.StatusIndex = 5;
                    }
                    else if (oQuery.FieldGetByName("aocc_count") > 0) {
                       oa.StatusIndex = 4;
                    }

					VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oa));
					oQuery.Skip(1);
				}
				oQuery.Close();
				result = aResult;
				return result;
			}
		}
		
		virtual public __Array OccurrencesToOffer {
			get {
				__Array result;

				__Array aResult = new __Array(new __Usual[0]);
				// Lists the tender's articles for which this supplier has no offered_article row
				// yet, by function number; Tender.ID fills both tender placeholders.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT a.article_id, a.article_func_no, a.bim_id, a.budget_group, a.responsibility, ta.price AS ta_price, ta.name as ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion, ta.tender_id FROM article a JOIN tender_article ta USING (article_id) WHERE ta.tender_id = ? AND NOT EXISTS (SELECT * FROM offered_article oa WHERE oa.supplier_id = ? AND oa.tender_id = ? AND oa.article_id = ta.article_id) ORDER BY a.article_func_no", new __Array(new __Usual[] {Tender.ID, nSupplierId, Tender.ID}));
				if (!oQuery.Success) {
					oQuery.Close();
					result = aResult;
					return result;
				}
				
				while (!oQuery.EOF) {
					TenderArticle ta = new TenderArticle(oProject, oQuery, Tender, false);
					ta.LoadPartly(oQuery);

					VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(ta));
					oQuery.Skip(1);
				}
				oQuery.Close();
				result = aResult;
			return result;
			}
		}
		
		virtual public string OfferApprovedComment {
			set {
				if(!global::Library.Functions.StrEquals(value, cOfferApprovedComment)){
					cOfferApprovedComment = value;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				string result = cOfferApprovedComment;
				return (result);
			}
		}
		
		virtual public Supplier Supplier {
			set {
				// Replaces the cached supplier without marking the offer changed, and nSupplierId
				// is not updated.
				oSupplier = value;
			}
			get {
				// An empty cache triggers a load by nSupplierId, and the loaded object is then
				// reused.
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier))) {
					oSupplier = new Supplier(__Usual.op_Implicit(oProject), nSupplierId);
					oSupplier.LoadFromDB();
				}
				return oSupplier;
			}
			
		}
		virtual public string OpeningComment {
			set {
				if (!global::Library.Functions.StrEquals(value, cOpeningComment)) {
					cOpeningComment = value;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				string result = cOpeningComment;
				return (result);
			}
		}
		virtual public __VOFloat OpeningSum {
			set {
				// Unlike the other getters, the getter below returns the field without calling
				// MakeValid.
				if (value != nSum) {
					nSum = value;
					lHasChanged = true;
				}
			}
			get {
				__VOFloat result = nSum;
				return (result);
			}
		}
		
		public override string ParentStrId {
			get {
				return "Tender" + VulcanRTFuncs.Functions.AsString(nParentID);
			}
		}
		virtual public int TenderID {
			get {
				int result = nParentID;
				return (result);
			}
		}
		virtual public string ReceivedISODateTimeText {
			set {
				// The ISO text is parsed first; a change is recorded only when the resulting
				// DateTime differs.
				DateTime oNewReceived = global::Library.Functions.ISOStringToDateTime(value);
				if (oReceived != oNewReceived) {
					oReceived = oNewReceived;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				string result = global::Library.Functions.DateTimeToISOString(oReceived);
				return (result);
			}
		}
		virtual public int SupplierID {
			get {
				int result = nSupplierId;
				return (result);
			}
		}
		public override string StrId {
			get {
				// Combines both keys, so two suppliers on one tender get distinct ids.
				return "Offer" + VulcanRTFuncs.Functions.AsString(nParentID) + "Supplier" + VulcanRTFuncs.Functions.AsString(nSupplierId);
			}
		}
		
		virtual public bool SupplierApproved {
			set {
				if (value != lSupplierApproved) {
					lHasChanged = true;
					lSupplierApproved = value;
				}
			}
			get {
				MakeValid();
				bool result = lSupplierApproved;
				return (result);
			}
		}
		virtual public string SupplierApprovedComment {
			set {
				if (!global::Library.Functions.StrEquals(value, cSupplierApprovedComment)) {
					cSupplierApprovedComment = value;
					lHasChanged = true;
				}
			}
			get {
				MakeValid();
				string result = cSupplierApprovedComment;
				return (result);
			}
		}
		virtual public Tender Tender {
			get {
				// A hard cast: a parent of another type throws here, and Occurrences and
				// OccurrencesToOffer read Tender.ID through it.
				Tender result = (Tender)oParent;
				return (result);
			}
		}
		virtual public SupplierContact TenderContact {
			set {
				// Compared by reference. The setter stores only the id (0 for an empty value) and
				// drops the cached object, so the next read loads by that id.
				if ((object)value != (object)oTenderContact) {
					lHasChanged = true;

					if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(value))) {
						nTenderContactID = 0;
					}
					else {
						nTenderContactID = value.ID;
					}
					oTenderContact = null;
				}
			}
			get {
				SupplierContact result;

				// The cached contact is returned as is, or the empty one when the id is 0;
				// otherwise the contact is fetched by id.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTenderContact)) || nTenderContactID == 0) {
					result = oTenderContact;
				}
				else {
					SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM supplier_contact WHERE id=?", new __Array(new __Usual[] {nTenderContactID}), false);
					if (oQuery.Success) {
						oTenderContact = new SupplierContact((int)oQuery.FieldGetByName("id"), oProject);
						oTenderContact.Load(oQuery);
						oQuery.Close();
					}
					// If the query fails, the still-empty cache is returned.
					result = oTenderContact;
				}
				return result;
			}
		}
		virtual public __VOFloat TotalSum {
			get {
				__VOFloat result;

				__VOFloat nResult = default(__VOFloat);
				// Sums quantity times price over non-alternative offered articles matched to their
				// tender occurrences. The second column adds option quantities, but only the first
				// is read.
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT sum(toc.quantity*oa.price), sum((toc.quantity+toc.quantity_option)*oa.price) FROM offered_article oa, purchase_occurrence poc, tender_occurrence toc WHERE poc.occurrence_id=toc.occurrence_id AND oa.article_id=poc.article_id AND oa.tender_id = poc.article_tender_id AND oa.supplier_id=? AND oa.tender_id=? AND alternative_to IS NULL", new __Array(new __Usual[] {nSupplierId, nParentID}), false);
				if (oQuery.Success) {
					nResult = global::Library.Functions.FromDBToFloat(oQuery.FieldGet(1));
				}
				oQuery.Close();
				// A failed query leaves the default value.
				result = nResult;
				return result;
			}

		}
		override public int TreeImageIndex {
			get {
				return 5;
			}
		}

	}
}
