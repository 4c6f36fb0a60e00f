/*
 * Models an article as it appears in one tender, layering tender values from tender_article
 * (price, name, lifetime, comments, conclusion, evaluation note) over the general Article data.
 * LoadPartly fills them from a row the caller already positioned or from its own query, and Save
 * writes them back only after a setter raised lHasChanged. The list properties run fresh queries
 * on every read: OfferedArticles builds offer objects and then attaches evaluation values through
 * _LoadEvaluationMatrixValues, Occurrences builds room occurrences with a status, and
 * EvaluationMatrix lists criteria. The field-data classes serve the item's dynamic fields
 * read-only through get_tender_article_data.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.Library;
using Library;
using Languages;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TenderArticle : Article
	{
		/// <summary>
		/// An item as offered in a tender: with lPartly, the tender's own values are read from the given
		/// query row (or, without one, from the database by its id, LoadPartly); false loads nothing, as
		/// Article's lLoad reads it.
		/// </summary>
		public TenderArticle(Project oProject, SQLQuery oQuery, Tender oTender, bool lPartly)
			: base(Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject)
		{
			this.Editable = true;
			this.oTender = oTender;
			// The row that supplied article_id is passed on, so it must also hold the columns
			// LoadPartly reads, such as ta_price, ta_name and lifetime.
			if (lPartly) this.LoadPartly(oQuery);
		}

		public TenderArticle(Project oProject, int nArticleId, Tender oTender, bool lPartly) : base(nArticleId, oProject)
		{
			this.Editable = true;
			this.oTender = oTender;
			// LoadPartly(null) queries by nID and oTender.ID, so oTender has to be set first and
			// must not be null here.
			if (lPartly) this.LoadPartly(null);
		}

		/// <summary>
		/// a[1] is cast to int, so the article arrives as its id, and a[3] chooses whether tender
		/// values are loaded.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "uArticle", "oTender", "lPartly" })]
		public TenderArticle(params __Usual[] a) : this((Project)__Usual.ToObject(a[0]), (int)a[1], (Tender)__Usual.ToObject(a[2]), (bool)a[3])
		{
		}


		// Fields
		protected Tender oTender;
		/// <summary>
		/// Tender-level values kept apart from Article's fields; LoadPartly fills them and Save
		/// writes all of them back.
		/// </summary>
		protected int nLifetime;
		protected string cProgressComment;
		protected string cConclusion;
		protected string cLifeTimeComment;
		protected string cEvaluationNote;

		// Properties
		public virtual void _LoadEvaluationMatrixValues(__Array aOfferedArticlesArray)
		{
			// Load evaluation matrix values
			var nOfferedArticleId = 0;
			// One row per offered article and criterion, sorted by offered_article_id then
			// criteria, so each offered article's rows are contiguous; part_of IS NULL keeps the
			// same top-level offers OfferedArticles builds.
			var oQuery = new SQLQuery(this.oProject.Connection, "SELECT tem.criteria, tem.weight, em.value, em.comment, oa.offered_article_id FROM offered_article oa LEFT JOIN tender_article_evaluation_matrix_criteria tem ON (oa.tender_id=tem.tender_id AND oa.article_id = tem.article_id) LEFT JOIN evaluation_matrix em ON (tem.tender_id=em.tender_id and tem.article_id=em.article_id and tem.criteria=em.criteria AND em.offered_article=oa.offered_article_id) WHERE tem.article_id=? AND tem.tender_id=? AND oa.part_of IS NULL ORDER BY oa.offered_article_id, tem.criteria", new __Array(new __Usual[] { this.nID, this.oTender.ID }), false);
			if (! oQuery.Success)
			{
				oQuery.Close();
				return;
			}
			uint nCount = VulcanRTFuncs.Functions.ALen(aOfferedArticlesArray);
			// This loop and the two DebugOutput calls after it only trace the inputs and change no
			// state.
			for (int i = 0; i < nCount; i++)
			{
				var oListedArticle = (OfferedArticle) __Usual.ToObject(aOfferedArticlesArray.__GetElement(i));
				Functions.DebugOutput("OfferedArticle: ", oListedArticle.ID);
			}
			Functions.DebugOutput(oQuery.RowCount);
			Functions.DebugOutput("SELECT tem.criteria, tem.weight, em.value, em.comment, oa.offered_article_id FROM offered_article oa LEFT JOIN tender_article_evaluation_matrix_criteria tem ON (oa.tender_id=tem.tender_id AND oa.article_id = tem.article_id) LEFT JOIN evaluation_matrix em ON (tem.tender_id=em.tender_id and tem.article_id=em.article_id and tem.criteria=em.criteria AND em.offered_article=oa.offered_article_id) WHERE tem.article_id=? AND tem.tender_id=? AND oa.part_of IS NULL ORDER BY oa.offered_article_id, tem.criteria");
			// Each matching offered article's LoadEvaluationMatrixValues is relied on to advance
			// the query; only an unmatched row is skipped here.
			while (! oQuery.EOF)
			{
				nOfferedArticleId = Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id"));
				// AScan returns a 1-based position, or 0 when no element's ID equals the row's
				// offered_article_id; a match in the third slot gives 3, read back below as
				// element 2.
				int nOAIndex = (int)VulcanRTFuncs.Functions.AScan(new __Usual[] { aOfferedArticlesArray, (Codeblock) new OfferedArticleIdBlock(nOfferedArticleId) });
				if (nOAIndex == 0)
				{
					// Error, offered article not found. Should not have happened.
					Functions.DebugOutput("ERROR: unable to find offeredarticle for item. offered_article_id, articleid, tenderid: ", nOfferedArticleId, this.nID, this.oTender.ID);
					// The unmatched row is skipped before continuing.
					oQuery.Skip();
					continue;
				}
				var oOfferedArticle = (OfferedArticle) __Usual.ToObject(aOfferedArticlesArray.__GetElement(nOAIndex - 1));
				oOfferedArticle.LoadEvaluationMatrixValues(oQuery);
			}
			oQuery.Close();
		}

		public virtual string Conclusion
		{
			get
			{
				return this.cConclusion;
			}
			set
			{
				if (! Functions.StrEquals(value, this.cConclusion))
				{
					this.cConclusion = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual __Array EvaluationMatrix
		{
			get
			{
				__Array __funcReturn;
				__Array aFound = new __Array(new __Usual[0]);
				// Unlike the other list properties, a failed query here returns null rather than
				// an empty array, so callers must test for null.
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT tem.criteria, tem.weight FROM tender_article_evaluation_matrix_criteria tem WHERE tem.article_id=? AND tem.tender_id=? ORDER BY tem.criteria", new __Array(new __Usual[] { this.nID, this.Tender.ID }), false);
				if (! oQuery.Success)
				{
					oQuery.Close();
					__funcReturn = null;
					return __funcReturn;
				}
				EvaluationMatrixRecord oEvalMatrix = null;
				while (! oQuery.EOF)
				{
					// Each record carries only criterion and weight, with a NIL id, zero value and
					// empty comment, since no evaluation_matrix score is read here.
					oEvalMatrix = new EvaluationMatrixRecord(__Usual._NIL, oQuery.FieldGetByName("criteria"), (double) Functions.FromDBToFloat(oQuery.FieldGetByName("weight")), 0, "", this.oProject);
					VulcanRTFuncs.Functions.AAdd(aFound, __Usual.op_Implicit(oEvalMatrix));
					oQuery.Skip();
				}
				oQuery.Close();
				__funcReturn = aFound;
				return __funcReturn;
			}
		}

		public virtual string EvaluationNote
		{
			get
			{
				return this.cEvaluationNote;
			}
			set
			{
				if (! Functions.StrEquals(value, this.cEvaluationNote))
				{
					this.cEvaluationNote = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual string Label
		{
			get
			{
				// For article number 12.3 and name Chair this gives "12.3 - Chair"; with tender
				// values loaded, both parts come from LoadPartly.
				return this.cArticleNumber + " - " + this.cName;
			}
		}

		public override double Price
		{
			get
			{
				// Plain pass-through to Article.Price; LoadPartly sets nPrice directly, and Save
				// does not write price to tender_article.
				return base.Price;
			}
			set
			{
				base.Price = value;
			}
		}

		public override bool Load(SQLQuery oQueryIn)
		{
			// The base load runs first, then LoadPartly overwrites article number, BIM id, price
			// and name with the tender's values from the same row; true is returned whatever
			// either step reports.
			base.Load(oQueryIn);

			this.LoadPartly(oQueryIn);

			return true;
		}

		public virtual int Lifetime
		{
			get
			{
				return this.nLifetime;
			}
			set
			{
				if (value != this.nLifetime)
				{
					this.nLifetime = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual string LifeTimeComment
		{
			get
			{
				return this.cLifeTimeComment;
			}
			set
			{
				if (! Functions.StrEquals(value, this.cLifeTimeComment))
				{
					this.cLifeTimeComment = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual bool LoadPartly(SQLQuery oQueryIn)
		{
			bool __funcReturn;
			var lInit = false;
			if (oQueryIn == null)
			{
				// Without a caller row, the method opens its own query joined with article for
				// article_func_no and bim_id; a failed query or no matching row returns false and
				// leaves every field unchanged.
				oQueryIn = new SQLQuery(this.oProject.Connection, "SELECT a.article_func_no, a.bim_id,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion  FROM tender_article ta JOIN article a USING (article_id) WHERE ta.article_id=? AND ta.tender_id=?", new __Array(new __Usual[] { this.nID, this.oTender.ID }));
				if (! oQueryIn.Success || oQueryIn.EOF)
				{
					oQueryIn.Close();
					__funcReturn = false;
					return __funcReturn;
				}
				lInit = true;
			}
			// Fields are set directly rather than through the setters, so loading never raises
			// lHasChanged.
			this.cArticleNumber = Functions.FromDBToString(oQueryIn.FieldGetByName("article_func_no"));
			this.cBimID = Functions.FromDBToString(oQueryIn.FieldGetByName("bim_id"));
			this.nPrice = (double) Functions.FromDBToFloat(oQueryIn.FieldGetByName("ta_price"));
			this.nLifetime = Functions.FromDBToInt(oQueryIn.FieldGetByName("lifetime"));
			this.cLifeTimeComment = Functions.FromDBToString(oQueryIn.FieldGetByName("lifetime_comment"));
			this.cConclusion = Functions.FromDBToString(oQueryIn.FieldGetByName("conclusion"));
			this.cEvaluationNote = Functions.FromDBToString(oQueryIn.FieldGetByName("note"));
			this.cProgressComment = Functions.FromDBToString(oQueryIn.FieldGetByName("progress_comment"));
			this.cName = Functions.FromDBToString(oQueryIn.FieldGetByName("ta_name"));
			// Only a query opened here is closed; a caller's query stays open on its current row
			// for the caller to Skip.
			if (lInit)
			{
				oQueryIn.Close();
			}
			__funcReturn = true;
			return __funcReturn;
		}

		public override __Array Occurrences
		{
			get
			{
				__Array __funcReturn;
				string cRoomAgreementName = "";
				__Array aFound = new __Array(new __Usual[0]);
				// purchase_occurrence gets the tender id and project number, and the article id
				// filters its rows; the LEFT JOINs keep occurrences with no offer or agreement,
				// leaving those columns NIL.
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.description,  p.occurrence_id as occurrence_id, p.equipment_list_type_id, p.tender_quantity as quantity, p.tender_quantity_option AS quantity_option, p.owner, p.quantity_id,  p.equipment_list_type_id, oa.article_id as offered_article_id, agreement_quantity AS aoc_quantity, ordered_quantity as oocc_quantity, ag.name as agreement_name, ag.no as agreement_no , order_count , consignation_count, received_quantity  FROM purchase_occurrence('tender',?,?) p  JOIN room r ON p.room_id = r.id   LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) AS oa ON (p.article_id=oa.article_id AND oa.tender_id=p.tender_id) LEFT JOIN agreement ag USING (agreement_id) WHERE p.article_id=?  ORDER BY r.room_func_no", new __Array(new __Usual[] { this.oTender.ID, this.oProject.Number, this.ID }));
				if (! oQuery.Success)
				{
					oQuery.Close();
					__funcReturn = aFound;
					return __funcReturn;
				}
				Room oRoom = null;
				TenderOccurrence oOccurrence = null;
				while (! oQuery.EOF)
				{
					// The Room is built from the current row, and its display fields are then
					// copied explicitly from that row.
					oRoom = new Room((int) oQuery.FieldGetByName("id"), this.oProject, oQuery, false);
					oRoom.Name = Functions.FromDBToString(oQuery.FieldGetByName("name"));
					oRoom.RoomFunctionNumber = Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
					oRoom.ArcitectNumber = Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
					oRoom.Description = Functions.FromDBToString(oQuery.FieldGetByName("description"));
					oOccurrence = new TenderOccurrence(__Usual.op_Implicit(this), __Usual.op_Implicit(oRoom), __Usual.op_Implicit(this.oProject), __Usual.op_Implicit(oQuery), this.oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")));
					oOccurrence.Quantity = (int) oQuery.FieldGetByName("quantity");
					oOccurrence.QuantityOption = (int) oQuery.FieldGetByName("quantity_option");
					oOccurrence.Owner = Functions.FromDBToString(oQuery.FieldGetByName("owner"));
					if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("agreement_no"), __Usual._NIL))
					{
						cRoomAgreementName = Functions.FromDBToString(oQuery.FieldGetByName("agreement_name"));
						// With agreement_no A7 and name Frame, AgreementNo becomes "A7 - Frame";
						// an empty name gives just "A7".
						oOccurrence.AgreementNo = Functions.FromDBToString(oQuery.FieldGetByName("agreement_no")) + (cRoomAgreementName.Length != 0 ? " - " + cRoomAgreementName : "");
					}
					// Determine and set the occurrence status
					if ((Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count"))) && (Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0))
					{
						// Purchase is received
						oOccurrence.StatusIndex = 10;
					}
					else if ((Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0) && (Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0))
					{
						// Purchase is at least one consignment
						oOccurrence.StatusIndex = 11;
					}
					else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("oocc_quantity"), __Usual._NIL))
					{
						// Ordered
						oOccurrence.StatusIndex = 5;
					}
					else if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("aoc_quantity"), __Usual._NIL))
					{
						// selected
						oOccurrence.StatusIndex = 4;
					}
					else if (Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")) > 0)
					{
						// supplier offer on article exists
						oOccurrence.StatusIndex = 3;
					}
					else
					{
						// nothing. 
						oOccurrence.StatusIndex = 2;
					}
					VulcanRTFuncs.Functions.AAdd(aFound, __Usual.op_Implicit(oOccurrence));
					oQuery.Skip();
				}
				oQuery.Close();
				__funcReturn = aFound;
				return __funcReturn;
			}
		}

		public virtual __Array OfferedArticles
		{
			get
			{
				__Array __funcReturn;
				__Array aFound = new __Array(new __Usual[0]);
				// Top-level offered articles for this tender and article, cheapest first by price
				// converted to base currency; database functions add the evaluation sum, price
				// corrections and present value per row.
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value , o.supplier_id as supplier_id, s.name as supplier_name FROM offered_article oa JOIN offer o USING (supplier_id, tender_id) JOIN supplier s USING (supplier_id) LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE oa.tender_id=? AND oa.article_id=? AND oa.part_of IS NULL ORDER BY currency_calculated_price", new __Array(new __Usual[] { this.Tender.ID, this.nID }), false);
				if (! oQuery.Success)
				{
					oQuery.Close();
					__funcReturn = aFound;
					return __funcReturn;
				}
				var oOfferedArticle = default(OfferedArticle);
				var oOffer = default(Offer);
				// Every offered article is built first; only then does _LoadEvaluationMatrixValues
				// attach scores, matching its rows against the complete array by ID.
				while (! oQuery.EOF)
				{
					// A fresh Offer is built per row from supplier_id and tender_id, so offered
					// articles from one supplier do not share an Offer object.
					oOffer = new Offer(oQuery.FieldGetByName("supplier_id"), oQuery.FieldGetByName("tender_id"), "", this.oProject, false);
					oOfferedArticle = new OfferedArticle(Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), this.oProject, oOffer, this);
					oOfferedArticle.SupplierName = Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));
					oOfferedArticle.Load(oQuery);
					VulcanRTFuncs.Functions.AAdd(aFound, __Usual.op_Implicit(oOfferedArticle));
					oQuery.Skip();
				}
				// Load evaluation matrix values
				this._LoadEvaluationMatrixValues(aFound);
				oQuery.Close();
				__funcReturn = aFound;
				return __funcReturn;
			}
		}

		public virtual Article PlannedArticle
		{
			get
			{
				// A new Article is built on every read from this item's id alone, so none of the
				// tender-level values held here carry over.
				return new Article(this.nID, this.oProject, null, true);
			}
		}

		public virtual string ProgressComment
		{
			get
			{
				return this.cProgressComment;
			}
			set
			{
				if (! Functions.StrEquals(value, this.cProgressComment))
				{
					this.cProgressComment = value;
					this.lHasChanged = true;
				}
			}
		}

		public override bool Save()
		{
			bool __funcReturn;
			bool lSuccess = false;
			// Without changes no query runs and true is returned.
			if (this.lHasChanged)
			{
				// Writes lifetime, the comment fields and name, keyed by article and tender id;
				// price, article number and BIM id are not written.
				SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "UPDATE tender_article SET lifetime=?, lifetime_comment=?, note=?, conclusion=?, progress_comment=?, name=? WHERE article_id=? AND tender_id=?", new __Array(new __Usual[] { this.nLifetime, this.cLifeTimeComment, this.cEvaluationNote, this.cConclusion, this.cProgressComment, this.cName, this.nID, this.oTender.ID }), new __Array(new __Usual[] { true, true, true, true, true, true, false, false }));
				lSuccess = oQuery.Success;
				// lHasChanged is cleared whatever the update reports, while the return value
				// carries the query's success.
				this.lHasChanged = false;
				oQuery.Close();
			}
			else
			{
				lSuccess = true;
			}
			__funcReturn = lSuccess;
			return __funcReturn;
		}

		[ClipperCallingConvention(new string[] { "cOptFlagNo" })]
		public virtual __Usual SaveDynamicFieldData(params __Usual[] args)
		{
			__Usual __funcReturn;
			// Reports success for any flag number without writing anything.
			__funcReturn = true;
			return __funcReturn;
		}

		public virtual Tender Tender
		{
			get
			{
				return this.oTender;
			}
		}

		public virtual string TenderDescription
		{
			get
			{
				// Joins the tender's number and name, for example "T4 - Kitchen"; oTender must be
				// non-null.
				return this.oTender.No + " - " + this.oTender.Name;
			}
		}

		public virtual string TypeText
		{
			get
			{
				return Language.GetLang("LANG_TENDER_ARTICLE");
			}
		}

		// Nested Types
		private sealed class OfferedArticleIdBlock : Codeblock
		{
			/// <summary>
			/// Id captured at construction; Eval compares each array element against it.
			/// </summary>
			private readonly int nOfferedArticleId;

			internal OfferedArticleIdBlock(int nOfferedArticleId) : base(1)
			{
				this.nOfferedArticleId = nOfferedArticleId;
			}

			public override __Usual Eval(params __Usual[] args)
			{
				__Usual oOA = Codeblock._BlockArg(args, 0);
				// Reads the element's ID by name through IVarGet and returns true on equality, the
				// test AScan applies to each element in turn.
				return (__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oOA), "ID") == (__Usual)this.nOfferedArticleId);
			}
		}
	}

	/// <summary>
	/// Dynamic field data of a tender article; it always reports ReadOnly, and the query-based
	/// constructor takes its layout from the project's ArticleTypeWindowCache.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TenderArticleFieldData : DynamicFieldData
	{
		// Constructors
		public TenderArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem) : base (oQuery, oProject, oItem, oProject.ArticleTypeWindowCache)
		{
		}

		public TenderArticleFieldData(FieldCache oFC, Project oProject, DBItem oItem) : base (oFC, oProject, oItem)
		{
		}

		// Properties
		public override bool ReadOnly
		{
			get
			{
				return true;
			}
		}


		// Methods
		public override void InitializeSettings(DBItem oItem)
		{
			// Settings apply only when _CheckItem accepts the item under the TENDERARTICLE symbol;
			// otherwise the current settings stay.
			if (! this._CheckItem(oItem, new __Symbol("TENDERARTICLE")))
			{
				return;
			}
			this.aIdParams = new __Array(new __Usual[0]);
			this.aIdValues = new __Array(new __Usual[0]);
			this.cDataTable = "";
		}
	}

	/// <summary>
	/// Creates and collects TenderArticleFieldData for the managed item; Get reads the stored
	/// values for that item's article and tender.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
	public class TenderArticleFieldDataManager : FieldDataManager
	{
		// Constructors
		public TenderArticleFieldDataManager(Project oProject) : base (oProject)
		{
		}

		// Methods
		public override DynamicFieldData Create(SQLQuery oQuery)
		{
			DynamicFieldData __funcReturn;
			{
				// Each new field data is registered through _Append, whose result is returned.
				__funcReturn = this._Append((DynamicFieldData) new TenderArticleFieldData(oQuery, this.oProject, this.oItem));
			}
			return __funcReturn;
		}

		public override DynamicFieldData Create(FieldCache oFieldCache)
		{
			DynamicFieldData __funcReturn;
			{
				__funcReturn = this._Append((DynamicFieldData) new TenderArticleFieldData(oFieldCache, this.oProject, this.oItem));
			}
			return __funcReturn;
		}

		public override __Array Get(string cFlagNo)
		{
			__Array __funcReturn;
			// The cast requires oItem to be a TenderArticle; another type throws
			// InvalidCastException, and a null item fails at oArticle.ID.
			var oArticle = (TenderArticle) this.oItem;
			// Rows come ordered by flag, group, group element and field number, with each field's
			// type joined from article_field; cFlagNo is passed to _Get along with the query.
			__funcReturn = this._Get(cFlagNo, "SELECT d.*, f.type FROM get_tender_article_data(?,?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[] { oArticle.ID, oArticle.Tender.ID }));
			return __funcReturn;
		}

		public override bool MarkElements
		{
			get
			{
				return false;
			}
		}

	}
}
