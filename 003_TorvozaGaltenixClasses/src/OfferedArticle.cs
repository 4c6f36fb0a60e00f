/*
 * Maps one offered_article row, an offer line, to an object and builds the records linked to it.
 * Load fills the fields from a query row, and _LoadPrices adds the three price values that
 * database functions derive. Save then inserts, deletes or updates the row according to the
 * inherited lNew, IsDeleted and lHasChanged flags. Most setters raise lHasChanged only when the
 * value really differs, and Price and Currency also raise lUpdatePrices, so that a successful
 * update reloads the derived prices. The remaining methods each run one SQL query on
 * oProject.Connection, wrap every row, skip to the next and close the query. When the query fails
 * they return an empty array, except GetFiles, which returns null. The evaluation matrix is filled
 * by LoadEvaluationMatrixValues and searched by GetEvaluationMatrixValue.
 */
namespace Torvoza.Galtenix.Classes
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using global::System.Text;
	using global::Vulcan.VO;
	using global::Vulcan;

	/// <summary>
	/// Offer line
	/// 
	/// Business case 1:
	/// 
	/// Utvalda fabrikat
	///     Fabrikat1         Alternativ 1
	///     Fabrikat1         Alternativ 2
	///     Fabrikat2         Alternativ 1
	///     
	/// Business case 2
	/// 
	/// Fabrikatgrupper
	///     Fabrikgrupp1      Fabrikat1
	///     Fabrikgrupp1      Fabrikat2
	///     Fabrikgrupp2      Fabrikat1
	///     Fabrikgrupp2      Fabrikat2
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)] 

	public class OfferedArticle : DBItem
	{
		// foreign keys
		protected int nSupplierId;
		/// <summary>
		/// Tender of the offer given to the constructor; filters the occurrence and individual
		/// queries and is written only when the row is inserted.
		/// </summary>
		protected int nTenderId;
		/// <summary>
		/// ID of the tender article given to the constructor, or zero when none was given; zero
		/// makes GetFiles skip the article file branches of its union.
		/// </summary>
		protected int nArticleId;
		/// <summary>
		/// ID of the offer line this one is an alternative to; zero marks an original line and
		/// selects the other WHERE clause in Alternatives.
		/// </summary>
		protected int nAlternativeToId;
		/// <summary>
		/// Manufacturer, kept as a supplier row: Load joins supplier m on this ID to read
		/// manufacturer_name.
		/// </summary>
		protected int nManufacturerId;
		/// <summary>
		/// Empty means no currency chosen; the Currency getter then fills in the application
		/// default, and Save writes the default-currency preference instead.
		/// </summary>
		protected string cCurrency;

		/// <summary>
		/// Saved as article_no; ArticleNumber and TenderArticleNumber append it after "/" when the
		/// line is part of another one.
		/// </summary>
		protected string cModelNo;
		/// <summary>
		/// Saved as article_model.
		/// </summary>
		protected string cModelName;

		/// <summary>
		/// Saved in the fabricate column, compared with StrEquals by its setter.
		/// </summary>
		protected string cFabricate;
		/// <summary>
		/// Saved as comment; queries read it back under the alias offered_comment.
		/// </summary>
		protected string cComment;
		/// <summary>
		/// Saved as alternative_no; AddAlternative builds it from a prefix and a counter, and
		/// TenderArticleNumber appends it after a dot.
		/// </summary>
		protected string cAlternativeToNo;
		/// <summary>
		/// Free-text evaluation, saved in the evaluation column.
		/// </summary>
		protected string cEvaluation;
		/// <summary>
		/// Text status from oa_status; it is separate from the integer nStatus used for icons.
		/// </summary>
		protected string cStatus;
		/// <summary>
		/// Built by the load queries from the parent's article number and alternative number; Save
		/// never writes it.
		/// </summary>
		protected string cPartOfArticleNo;
		/// <summary>
		/// Filled only by the lazy-load path of Load, because only that query selects
		/// supplier_name.
		/// </summary>
		protected string cSupplierName;
		/// <summary>
		/// Name from the joined manufacturer row; shown only, never saved.
		/// </summary>
		protected string cManufacturerName;

		/// <summary>
		/// Price in cCurrency as stored in the row; the converted value is kept separately in
		/// nCurrencyCalculatedPrice.
		/// </summary>
		protected global::Vulcan.__VOFloat nPrice;
		/// <summary>
		/// Result of the database function evaluation_sum for this line; nothing here writes it
		/// back.
		/// </summary>
		protected global::Vulcan.__VOFloat nEvaluationSum;
		/// <summary>
		/// ID of the offer line this one is part of, zero for a top-level line; Save writes it only
		/// in the INSERT.
		/// </summary>
		protected int nPartOf;
		//Local article;
		protected Article oTenderArticle;
		//Offer associated with this article
		protected Offer oOffer;
		//Status
		protected int nStatus;

		/// <summary>
		/// Set by the Price and Currency setters; after a successful UPDATE, Save calls
		/// UpdatePrices and clears it.
		/// </summary>
		protected bool lUpdatePrices;

		/// <summary>
		/// Must be assigned before AgreementNo is read, since that property reads its No directly.
		/// </summary>
		protected Agreement oAgreement;

        /// <summary>
        /// Price converted by value_to_base_currency; only _LoadPrices sets it.
        /// </summary>
        protected global::Vulcan.__VOFloat nCurrencyCalculatedPrice;
        /// <summary>
        /// Sum returned by offered_article_price_correction; added to the converted price in
        /// CorrectedPrice.
        /// </summary>
        protected global::Vulcan.__VOFloat nSumPriceCorrections;
        /// <summary>
        /// Value from present_value; added to CorrectedPrice in LifetimeCostPrice.
        /// </summary>
        protected global::Vulcan.__VOFloat nPresentValue;

		//array with EvaluationMatrixRecords
		protected Vulcan.__Array aEvaluationMatrix;

        /// <summary>
        /// Reads the three derived price columns from the current row of the given query. The row
        /// must carry the aliases currency_calculated_price, sum_price_corrections and
        /// present_value. Load passes its own row, and UpdatePrices passes a fresh one-row query.
        /// The method always returns true.
        /// </summary>
        public virtual bool _LoadPrices(Vo.Library.SQLQuery oQuery)
		{
			nCurrencyCalculatedPrice = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("currency_calculated_price"));

			nSumPriceCorrections = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("sum_price_corrections"));

			nPresentValue = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("present_value"));


			return true;
		}

		/// <summary>
		/// Creates a new line as an alternative to this one and stores it in two steps. It copies
		/// price, currency, name, model data, fabricate, comment and manufacturer and sets
		/// AlternativeToId to this ID, then inserts the line. It then gives the line a number made
		/// of a prefix and a counter and saves again, which this time updates. The args are
		/// ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public virtual OfferedArticle AddAlternative(params global::Vulcan.__Usual[] args)
		{
			OfferedArticle oOfferedArticle;
			Vo.Library.SQLQuery oQuery;
			string cPrefix;

			cPrefix = "";

			// ID 0 makes the new object a new record. The constructor takes supplier and tender
			// IDs from the shared offer and the article ID from the shared tender article.
			oOfferedArticle = new OfferedArticle(0, this.oProject, this.oOffer, this.oTenderArticle);
			
			// Through the setter, a differing price marks the copy changed and flags
			// lUpdatePrices, which matters for the second Save.
			oOfferedArticle.Price = this.nPrice;




			// Copies the raw field rather than the Currency getter, so an empty currency stays
			// empty and Save falls back to the default-currency preference.
			oOfferedArticle.Currency = this.cCurrency;


			oOfferedArticle.ModelNo = this.cModelNo;
			oOfferedArticle.Name = this.cName;
			oOfferedArticle.ModelName = this.cModelName;
			oOfferedArticle.Fabricate = this.cFabricate;
			oOfferedArticle.Comment = this.cComment;


			// AlternativeToId has no change flag, but the insert writes alternative_to anyway,
			// since the INSERT lists every column.
			oOfferedArticle.AlternativeToId = this.nID;
			oOfferedArticle.ManufacturerId = this.nManufacturerId;

			oOfferedArticle.ManufacturerName = this.cManufacturerName;

			// Inserts the new row and assigns its ID from the sequence, so the count query below
			// already finds it among the rows with alternative_to set to this ID.
			oOfferedArticle.Save();


			// Prefix for alternative numbers, read through the preference service that AppData is
			// cast to.
			cPrefix = global::Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue((global::Infrastructure.Preferences.IUserPreferenceService)this.oProject.AppData, "default-alternative-prefix");

			// With no preference set, an error box is shown and "A" is used, so numbering still
			// goes on.
			if (VulcanRTFuncs.Functions.Empty((__Usual)cPrefix))
			{
				new global::Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)"No default alternative prefix. Set preference with key 'default-alternative-prefix' in preference table. Using 'A' as default").Show();
				cPrefix = "A";
			}
			// Counts every row that names this line as its original; the parameter is this line's
			// ID.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT count(*) FROM offered_article WHERE alternative_to=?", new Vulcan.__Array(this.nID), false);
			// On failure the alternative is already inserted, but it is returned without a number.
			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return oOfferedArticle;
			}

			// The first column holds the count, and adding 1 gives the counter. With the prefix
			// "A" and a count of 2, the number becomes "A3".
			oOfferedArticle.AlternativeToNo = cPrefix + VulcanRTFuncs.Functions.AsString(oQuery.FieldGet(1) + (__Usual)1);

			oQuery.Close();


			// lNew is now false, so this Save takes the UPDATE path. The AlternativeToNo setter
			// has marked the line changed, and a flagged price or currency makes Save reload the
			// derived prices.
			oOfferedArticle.Save();
			
			return oOfferedArticle;
		}

		
		
		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual int AlternativeToId
		{
			get
			{
				return this.nAlternativeToId;
			}
			// Unlike most setters here, it does not set lHasChanged, so changing only this value
			// does not make Save write it.
			set
			{
				this.nAlternativeToId = value;
			}
		}

		
		

		/// <summary>
		/// Lists this line's occurrences in one addition order of one agreement, one
		/// AdditionOrderOccurrence per room occurrence. The query groups by occurrence and counts
		/// the joined rows as order_count and the consignation rows as received_count. It also sums
		/// the consignation quantities as received_quantity.
		/// </summary>
		public virtual global::Vulcan.__Array AdditionOrderOccurrences(int nOrderId, int nAgreementID)
		{
			Room oRoom;
			AdditionOrderOccurrence newAdditionOrderOccurrence;

			global::Vulcan.__Array aOccurrences;
			Vo.Library.SQLQuery oQuery;

			// Created before the query so that a failed query still returns an empty array.
			aOccurrences = new global::Vulcan.__Array();


			// The parameters fill the placeholders in order: order ID, agreement ID, this line's
			// tender and this line's ID.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no,  ooa.occurrence_id as occurrence_id, ooa.quantity, 0 as quantity_id, ooa.agreement_id, ooa.order_id, ooa.owner, count(*) as order_count, count(ce.occurrence_id) as received_count, sum(ce.quantity) as received_quantity FROM addition_order_occurrence ooa JOIN purchase_occurrence p USING (occurrence_id) JOIN room r ON ooa.room_id = r.id  LEFT JOIN article_individual ai ON (ooa.occurrence_id=ai.occurrence_id) LEFT JOIN consignation_equipment ce ON ((ce.occurrence_id=ooa.occurrence_id AND ai.individual_id IS NULL ) OR (ce.occurrence_id=ooa.occurrence_id AND ai.individual_id=ce.individual_id)) WHERE ooa.order_id=? AND ooa.agreement_id=? AND ooa.tender_id=? AND ooa.offered_article_id=? GROUP BY r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, ooa.occurrence_id, ooa.quantity, ooa.agreement_id, ooa.order_id, ooa.owner ORDER BY r.room_func_no",(Vulcan.__Array) new Vulcan.__Array(nOrderId,nAgreementID,this.nTenderId,this.nID));

			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return aOccurrences;
			}

			// Each pass wraps the current row and calls Skip(1); without the skip the loop would
			// never reach EOF.
			while(!__Usual.ToLogic(oQuery.EOF))
			{
				// The Room is built from the current row, and its name and numbers are then set
				// explicitly from the row columns.
				oRoom = new Room((int)oQuery.FieldGetByName("id"), this.oProject, oQuery, false);

				oRoom.Name = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				oRoom.UserRoomNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));


				// The query goes to the constructor along with this line, the room and the
				// project, so the occurrence can read its own columns from the same row.
				newAdditionOrderOccurrence = new AdditionOrderOccurrence(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)oRoom), __Usual.op_Implicit((object)this.oProject), __Usual.op_Implicit((object)oQuery));

				// Quantity is cast directly, while received_quantity goes through FromDBToInt,
				// since SUM over left-joined rows is NULL when nothing has been received.
				newAdditionOrderOccurrence.Quantity = (int)oQuery.FieldGetByName("quantity");
				// This query selects no agreement quantity, so the value is set to zero.
				newAdditionOrderOccurrence.QuantityInAgreement = 0;
				newAdditionOrderOccurrence.QuantityInConsignation = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity"));


                // count(*) is at least 1 for each group, so equal counts mean every joined row has
                // a consignation row. For example, 3 and 3 gives status 10, 3 and 1 gives 11, and
                // 3 and 0 gives 6.
                if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_count")))
				{
					newAdditionOrderOccurrence.StatusIndex = 10;//OrderOccurrence::orderDelivered;
				}
				else
				{
					if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_count")) > 0)
					{
						newAdditionOrderOccurrence.StatusIndex = 11;//OrderOccurrence::orderPartlyDelivered;
					}
					else
					{
						newAdditionOrderOccurrence.StatusIndex = 6;//OrderOccurrence::additionOrdered;
					}
				}


				newAdditionOrderOccurrence.Owner = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));

				// Occurrences keep the room order of the query, by room_func_no.
				VulcanRTFuncs.Functions.AAdd(aOccurrences, __Usual.op_Implicit((object)newAdditionOrderOccurrence));

				oQuery.Skip(1);
			}


			oQuery.Close();


			return aOccurrences;
		}
		
		/// <summary>
		/// Returns an unsaved correction with ID 0 tied to this line, in the application's default
		/// currency. The caller must save it, and the args are ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public virtual PriceCorrection AddPriceCorrection(params global::Vulcan.__Usual[] args)
		{
			PriceCorrection newPriceCorrection;

			newPriceCorrection = new PriceCorrection(this, 0, this.oProject);
			newPriceCorrection.Currency = (string)this.oProject.AppData.DefaultCurrency;

			return newPriceCorrection;
		}

		
		
		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual Agreement Agreement
		{
			get
			{
				return this.oAgreement;
			}
			set
			{
				this.oAgreement = value;
			}
		}

		
		

		/// <summary>
		/// Lists this line's occurrences in one agreement, with rows taken from the set-returning
		/// function purchase_occurrence called with 'agreement', the agreement ID and the project
		/// number. Each row becomes an AgreementOccurrence with its room, equipment list type,
		/// quantities, owner and a status.
		/// </summary>
		public virtual global::Vulcan.__Array AgreementOccurrences(int nAgreementId)
		{
			Room oRoom;
			Domain.EquipmentListType oEquipmentListType;
			AgreementOccurrence newAgreementOccurrence;
			global::Vulcan.__Array aOccurrences;
			Vo.Library.SQLQuery oQuery;

			aOccurrences = new global::Vulcan.__Array();


			// The placeholders are, in order, the agreement ID, the project number and this line's
			// ID, the last used in the WHERE clause.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.room_func_no, r.arcitect_no, r.description, r.user_room_no,  occurrence_id, po.agreement_quantity as quantity, po.agreement_quantity_option as quantity_option, po.agreement_id, po.quantity_id, po.equipment_list_type_id , order_count , consignation_count, received_quantity, tender_quantity, tender_quantity_option , ordered_quantity, po.owner  FROM purchase_occurrence('agreement',?,?) po, room r    WHERE po.offered_article_id=? AND po.room_id = r.id ORDER BY r.room_func_no",(Vulcan.__Array) new Vulcan.__Array(nAgreementId,this.oProject.Number,((DBRecord)this).ID));

			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return aOccurrences;
			}

			while(!__Usual.ToLogic(oQuery.EOF))
			{
				oRoom = new Room((int)oQuery.FieldGetByName("id"), this.oProject, oQuery, false);

				oRoom.Name = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));

				oRoom.RoomFunctionNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));

				oRoom.ArcitectNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));

				oRoom.Description = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));

				oRoom.UserRoomNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));



				// The equipment list type is looked up by ID for each row and passed to the
				// occurrence.
				oEquipmentListType = this.oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id"));


				newAgreementOccurrence = new AgreementOccurrence(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)oRoom), __Usual.op_Implicit((object)this.oProject), __Usual.op_Implicit((object)oQuery), oEquipmentListType);


				// quantity and quantity_option are aliases of agreement_quantity and
				// agreement_quantity_option.
				newAgreementOccurrence.Quantity = (int)oQuery.FieldGetByName("quantity");

				newAgreementOccurrence.QuantityOption = (int)oQuery.FieldGetByName("quantity_option");


				// Status 4 is the default, kept when none of the checks below apply.
				newAgreementOccurrence.StatusIndex = 4;//OrderOccurrence::ordered;


				newAgreementOccurrence.Owner = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));

				// A NIL tender_quantity sets the text status to the language string
				// LANG_NEW_IN_AGREEMENT. The cast to PurchaseOccurrence is needed to reach Status.
				if (oQuery.FieldGetByName("tender_quantity") == __Usual._NIL)
				{
					((PurchaseOccurrence)newAgreementOccurrence).Status = global::Languages.Language.GetLang("LANG_NEW_IN_AGREEMENT");
				}

				// The checks run in order. Equal order and consignation counts with a positive
				// received quantity give 10. Any consignation with a positive received quantity
				// gives 11. Otherwise a non-NIL ordered_quantity gives 5. For example, order_count
				// 2, consignation_count 1 and received_quantity 3 gives 11.
				if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
				{
					newAgreementOccurrence.StatusIndex = 10;//AgreementOccurrence::Ordered;
				}
				else
				{
					if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("consignation_count")) > 0 && global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity")) > 0)
					{
						newAgreementOccurrence.StatusIndex = 11;//AgreementOccurrence::PartlyOrdered;
					}
					else
					{
						if (__Usual.__InexactNotEquals(oQuery.FieldGetByName("ordered_quantity"), __Usual._NIL))
						{
							newAgreementOccurrence.StatusIndex = 5;//AgreementOccurrence::AddedToConsignation;
						}
					}
				}

				VulcanRTFuncs.Functions.AAdd(aOccurrences, __Usual.op_Implicit((object)newAgreementOccurrence));

				oQuery.Skip(1);
			}
			oQuery.Close();

			return aOccurrences;

		}

		/// <summary>
		/// Fills the fields from one row. With an empty query it runs its own query for nID, which
		/// must be set beforehand. A caller's query is neither advanced nor closed, so callers such
		/// as Alternatives can loop over it. It returns false only when the lazy query fails.
		/// </summary>
		public override bool Load(Vo.Library.SQLQuery oQuery)
		{
			bool lLazyLoad = false;

			// Lazy load 
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oQuery)))
			{
				lLazyLoad = true;

				// part_of_func_no joins the parent article's number, a dot and the parent's
				// alternative number; for example, "100" and "A1" give "100.A1". In PostgreSQL,
				// '.' joined to NULL is NULL, so COALESCE leaves just "100" when the parent has no
				// alternative number.
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT s.name as supplier_name, oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM offered_article oa " +
					"\tJOIN supplier s USING (supplier_id) " +
					"\tLEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) " +
					"\tLEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) " +
					"\tLEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) " +
					"WHERE oa.offered_article_id=?",
					new global::Vulcan.__Array(this.nID), false);

				// When the lazy query fails, the fields are left as they were and false is
				// returned.
				if (System.Convert.ToBoolean(!oQuery.Success))
				{
					global::Library.Functions.DebugOutput("Error - unable to load offered article using lazy load");
					return false;
				}

			}


			// Every column goes through a FromDBTo converter, and the string results are cast to
			// string.
			this.nPrice = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("oa_price"));




			this.cCurrency = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("currency"));


			
			this.cModelNo = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_no"));
			this.cName = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
			this.cModelName = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
			this.cFabricate = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fabricate"));
			this.cComment = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("offered_comment"));
			this.cEvaluation = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("evaluation"));

			this.cAlternativeToNo = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("alternative_no"));
			this.nAlternativeToId = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("alternative_to"));
			this.nEvaluationSum = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("evaluation_sum"));

			this.nPartOf = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("part_of"));
			this.cPartOfArticleNo = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("part_of_func_no"));

			this.cStatus = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("oa_status"));

			this.nManufacturerId = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("manufacturer_id"));
			this.cManufacturerName = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name"));



            // Reads the derived prices from the same row, so every query passed to Load must
            // select the three price aliases.
            this._LoadPrices(oQuery);




			// lazy load
			if (lLazyLoad)
			{
				// supplier_name exists only in the lazy query. The lazy query is closed here, and
				// a caller's query is left open.
				this.cSupplierName = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_name"));

				oQuery.Close();
			}



			return true;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual global::Vulcan.__VOFloat Price
		{
			get
			{
				return this.nPrice;
			}
			set
			{
				// Equal values change nothing. A new price marks the line changed and flags
				// lUpdatePrices, so that the converted price is read again after Save updates it.
				if (!(value == this.nPrice))
				{
					this.lHasChanged = true;
					this.lUpdatePrices = true;
					this.nPrice = value;
				}
			}
		}

		/// <summary>
		/// Returns an unsaved OfferedArticleFile with ID 0 attached to this line, with the
		/// project's FileServiceManager assigned. The args are ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public override FileRecord NewFile(params global::Vulcan.__Usual[] args)
		{
			OfferedArticleFile newFile;

			FileServiceManager fileManager;

			fileManager = this.oProject.FileServiceManager;

			
			newFile = new OfferedArticleFile((__Usual)0, this, this.oProject);
			newFile.FileServiceManager = fileManager;

			return newFile;
		}

		/// <summary>
		/// Reads the number of oAgreement, which must have been assigned first.
		/// </summary>
		public virtual string AgreementNo
		{
			get
			{
				return this.oAgreement.No;
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string Fabricate
		{
			get
			{
				return this.cFabricate;
			}
			set
			{
				// StrEquals decides whether the value differs; only a real change marks the line
				// for the next Save.
				if (!global::Library.Functions.StrEquals(value, this.cFabricate))
				{
					this.cFabricate = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual global::Vulcan.__Array Alternatives
		{
			get
			{
				string cQuery;
				global::Vulcan.__Array aParameters;
				global::Vulcan.__Array aAlternatives;
				Vo.Library.SQLQuery oQuery;
				OfferedArticle oAlternative;
				TenderArticle oAlternativeTenderArticle;

				aAlternatives = new global::Vulcan.__Array();

				// Selects the same columns as Load, plus the article and tender_article columns,
				// so that each row can also build its own TenderArticle.
				cQuery = "SELECT a.article_func_no, a.bim_id, a.responsibility, a.budget_group,  ta.price AS ta_price, ta.name AS ta_name, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion , oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM offered_article oa LEFT JOIN tender_article ta USING (tender_id, article_id) LEFT JOIN article a USING (article_id)  LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) ";

				// An ID of zero counts as Empty, which marks this line as an original.
				if (!VulcanRTFuncs.Functions.Empty((__Usual)this.nAlternativeToId))
				{
					// An alternative: the original and its other alternatives
					cQuery = cQuery + " WHERE (oa.alternative_to=? OR oa.offered_article_id=?) AND oa.offered_article_id !=?";
					// The first two parameters fill both branches of the OR, and the third
					// excludes this line.
					aParameters = new global::Vulcan.__Array(this.nAlternativeToId, this.nAlternativeToId, this.nID);
				}
				else
				{
					cQuery = cQuery + " WHERE oa.alternative_to=?";
					aParameters = new global::Vulcan.__Array(this.nID);
				}

				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, aParameters, false);

				if (!oQuery.Success)
				{
					oQuery.Close();
					return aAlternatives;
				}

				while (!oQuery.EOF)
				{
					// Reset on every row, so a row without article_id gets a null tender article
					// and does not reuse the previous one.
					oAlternativeTenderArticle = null;

					if (!VulcanRTFuncs.Functions.Empty(oQuery.FieldGetByName("article_id")))
					{
						// Uses the Tender of this line's own tender article, which must therefore
						// be set and be a TenderArticle. LoadPartly then reads that article's
						// columns from the row.
						oAlternativeTenderArticle = new TenderArticle(this.oProject, oQuery, ((TenderArticle)this.oTenderArticle).Tender, false);
						oAlternativeTenderArticle.LoadPartly(oQuery);
					}

					oAlternative = new OfferedArticle(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), this.oProject, this.oOffer, oAlternativeTenderArticle);
					// Load reads the current row only, without moving or closing the query.
					oAlternative.Load(oQuery);

					VulcanRTFuncs.Functions.AAdd(aAlternatives, __Usual.op_Implicit((object)oAlternative));

					oQuery.Skip(1);
				}

				oQuery.Close();

				return aAlternatives;
			}
		}

		/// <summary>
		/// Sum of the converted price and the corrections; for example, 1000 and -50 give 950. Both
		/// values come from _LoadPrices and hold until the next Load or UpdatePrices.
		/// </summary>
		public virtual global::Vulcan.__VOFloat CorrectedPrice
		{
			get
			{
				return this.CurrencyCalculatedPrice + this.nSumPriceCorrections;
			}
		}

		/// <summary>
		/// Lists the lines whose part_of is this line's ID, one PartOfOfferedArticle each, sharing
		/// this line's offer and tender article and given this ID as their parent. The args are
		/// ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
		public virtual global::Vulcan.__Array GetSubComponents(params global::Vulcan.__Usual[] args)
		{
			Vo.Library.SQLQuery oQuery;
			PartOfOfferedArticle oSubComponent;
			global::Vulcan.__Array aSubComponents;

			aSubComponents = new global::Vulcan.__Array();

			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT oa.offered_article_id, oa.supplier_id, oa.manufacturer_id, oa.tender_id, oa.article_id, oa.price as oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, evaluation_sum(oa.offered_article_id) AS evaluation_sum, m.name as manufacturer_name,  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM offered_article oa LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of = oa_part_of.offered_article_id) LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) WHERE oa.part_of=?", new Vulcan.__Array(((DBRecord)this).ID), false);

			if (!oQuery.Success)
			{
				oQuery.Close();
				return new global::Vulcan.__Array();
			}

			while (!oQuery.EOF)
			{
				oSubComponent = new PartOfOfferedArticle(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("offered_article_id")), this.oProject, this.oOffer, this.oTenderArticle, this.nID);
				oSubComponent.Load(oQuery);

				VulcanRTFuncs.Functions.AAdd(aSubComponents, __Usual.op_Implicit((object)oSubComponent));

				oQuery.Skip(1);
			}

			oQuery.Close();

			return aSubComponents;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string AlternativeToNo
		{
			get
			{
				return this.cAlternativeToNo;
			}
			set
			{
				// Only a value that differs under StrEquals marks the line changed.
				if (!global::Library.Functions.StrEquals(value, this.cAlternativeToNo))
				{
					this.cAlternativeToNo = value;
					this.lHasChanged = true;
				}
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string Status
		{
			get
			{
				return this.cStatus;
			}
			set
			{
				// Only a value that differs under StrEquals marks the line changed; the text goes
				// to oa_status.
				if (!global::Library.Functions.StrEquals(value, this.cStatus))
				{
					this.cStatus = value;
					this.lHasChanged = true;
				}
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual int ArticleId
		{
			get
			{
				return this.nArticleId;
			}
			// Sets no change flag, and the UPDATE in Save does not write article_id.
			set
			{
				this.nArticleId = value;
			}
		}

		/// <summary>
		/// Uses the tender article's number when there is one. Otherwise a line that is part of
		/// another gives the parent number, "/" and the model number, for example "100.A1/X-2". Any
		/// other line gives just the model number.
		/// </summary>
		public virtual string ArticleNumber
		{
			get
			{
				string result;

				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oTenderArticle)))
				{
					result = this.oTenderArticle.ArticleNumber;
				}
				else
				{
					if (!VulcanRTFuncs.Functions.Empty((__Usual)this.cPartOfArticleNo))
					{
						return this.cPartOfArticleNo + "/" + this.cModelNo;
					}
					result = this.cModelNo;
				}
				return result;
			}
		}

		public virtual void LoadEvaluationMatrixValues(Vo.Library.SQLQuery oQuery)
		{
			EvaluationMatrixRecord oRecord;

			// For an empty query the existing matrix is kept; any other call replaces it, and the
			// new matrix is empty if the current row belongs to another line.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oQuery)))
			{
				return;
			}

			this.aEvaluationMatrix = new global::Vulcan.__Array();

			// The query holds rows for several offered articles; take the rows of this one
			while (!oQuery.EOF && oQuery.FieldGetByName("offered_article_id") == (__Usual)this.nID)
			{
				// Each record holds the criterion name, its weight, its value and a comment read
				// from the row.
				oRecord = new EvaluationMatrixRecord(__Usual.op_Implicit((object)this), oQuery.FieldGetByName("criteria"), (__Usual)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("weight")), (__Usual)global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("value")), (__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("comment")), this.oProject);
				// A criterion with a stored row is not new, so saving it updates that row instead of adding a second one.
				oRecord.IsNew = VulcanRTFuncs.Functions.IsNil(oQuery.FieldGetByName("value")) && VulcanRTFuncs.Functions.IsNil(oQuery.FieldGetByName("comment"));

				VulcanRTFuncs.Functions.AAdd(this.aEvaluationMatrix, __Usual.op_Implicit((object)oRecord));

				oQuery.Skip(1);
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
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
					this.cComment = value;
					this.lHasChanged = true;
				}
			}
		}

		public virtual global::Vulcan.__VOFloat CurrencyCalculatedPrice
		{
			get
			{
				return this.nCurrencyCalculatedPrice;
			}
		}

		/// <summary>
		/// Builds an unsaved addition-order occurrence for one room, with status 6 and the given
		/// order and agreement IDs. The Room gets a null query and a true flag, and no row is
		/// passed to the occurrence.
		/// </summary>
		public virtual AdditionOrderOccurrence CreateAdditionOrderOccurrence(int nOrderId, int nAgreementId, int nRoomId)
		{
			AdditionOrderOccurrence newAdditionOrderOccurrence;

			newAdditionOrderOccurrence = new AdditionOrderOccurrence(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)new Room(nRoomId, this.oProject, (Vo.Library.SQLQuery)null, true)), __Usual.op_Implicit((object)this.oProject), __Usual.op_Implicit((object)null));

			newAdditionOrderOccurrence.AgreementId = nAgreementId;
			newAdditionOrderOccurrence.OrderId = nOrderId;
			newAdditionOrderOccurrence.StatusIndex = 6;//OrderOccurrence::additionOrdered;

			return newAdditionOrderOccurrence;
		}

		/// <summary>
		/// Builds an unsaved agreement occurrence for one room, with status 4 and no equipment list
		/// type. The Room gets a null query and a true flag.
		/// </summary>
		public virtual AgreementOccurrence CreateAgreementOccurrence(int nAgreementId, int nRoomId)
		{
			AgreementOccurrence newAgreementOccurrence;

			newAgreementOccurrence = new AgreementOccurrence(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)new Room(nRoomId, this.oProject, (Vo.Library.SQLQuery)null, true)), __Usual.op_Implicit((object)this.oProject), __Usual.op_Implicit((object)null), null);

			newAgreementOccurrence.AgreementId = nAgreementId;
			newAgreementOccurrence.StatusIndex = 4;//OrderOccurrence::ordered;

			return newAgreementOccurrence;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string PartOfArticleNumber
		{
			get
			{
				return this.cPartOfArticleNo;
			}
			// Sets no change flag, and Save never writes this value.
			set
			{
				this.cPartOfArticleNo = value;
			}
		}

		public virtual int PartOfId
		{
			get
			{
				return this.nPartOf;
			}
		}

		/// <summary>
		/// Calls the database function that creates individuals for this line in an agreement, an
		/// addition order or an order. The item's class is checked in that order, and ADDITIONORDER
		/// is tested before ORDER, so an item matching both uses the addition-order function. Any
		/// other item writes a debug message and returns false without a query.
		/// </summary>
		public virtual bool CreateIndividuals(LevelItem oLI)
		{
			Vo.Library.SQLQuery oQuery;

			if (VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "AGREEMENT"))
			{
				Agreement oAgreement = (Agreement)(object)oLI;

				// The arguments are this line's ID, the agreement ID and its tender ID.
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT create_agreement_individuals(?,?,?)", new Vulcan.__Array(this.nID, ((DBRecord)oAgreement).ID, oAgreement.TenderId));
			}
			else
			{
				if (VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "ADDITIONORDER"))
				{
					AdditionOrder oOrder = (AdditionOrder)(object)oLI;

					// The arguments are this line's ID, the order ID and its agreement and tender
					// IDs.
					oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT create_addition_order_individuals(?,?,?,?)", new Vulcan.__Array(this.nID, ((DBRecord)oOrder).ID, oOrder.AgreementId, oOrder.TenderId));
				}
				else
				{
					if (VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "ORDER"))
					{
						Order oOrder = (Order)(object)oLI;

						oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT create_order_individuals(?,?,?,?)", new Vulcan.__Array(this.nID, ((DBRecord)oOrder).ID, oOrder.AgreementId, oOrder.TenderId));
					}
					else
					{
						global::Library.Functions.DebugOutput("ERROR: unknown item: " + VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit((object)oLI)));
						return false;
					}
				}
			}

			// The result is taken before Close, so the query is closed on both outcomes.
			bool succeeded = oQuery.Success;
			oQuery.Close();
			return succeeded;
		}

        /// <summary>
        /// Writes the line in one of four ways. A new line gets an ID from the sequence and is
        /// inserted. A deleted line is removed. A changed line is updated, and its derived prices
        /// are reloaded when price or currency changed. An unchanged line writes nothing and
        /// returns true. A failed query returns false and leaves the flags as they were.
        /// </summary>
        public override bool Save()
        {
            Vo.Library.SQLQuery oQuery;
            Vulcan.__Array aParameters;
            string sql = "";

            // Read on every call, because both the INSERT and the UPDATE use it as the currency
            // when cCurrency is empty.
            sql = global::Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue((global::Infrastructure.Preferences.IUserPreferenceService)this.oProject.AppData, "default-currency");

            if (lNew)
            {
                // A new line needs the preference, so without it an error box is shown and nothing
                // is inserted.
                if (VulcanRTFuncs.Functions.Empty((__Usual)sql))
                {
                    new global::Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)"No default currency. Set preference with key 'default-currency' in preference table.").Show();
                    return false;
                }
                // The ID is taken from the sequence before the INSERT, so nID is known as soon as
                // the insert succeeds.
                oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT nextval(?)", new Vulcan.__Array((__Usual)"offered_article_offered_article_id_seq"));

                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }
                this.nID = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
                oQuery.Close();

                // The seventeen values follow the INSERT column list in order, with the default
                // currency used for an empty cCurrency.
                aParameters = new global::Vulcan.__Array((__Usual)this.nID, (__Usual)this.nSupplierId, (__Usual)this.nTenderId, (__Usual)this.nArticleId, (__Usual)this.nPrice, (__Usual)(!VulcanRTFuncs.Functions.Empty((__Usual)this.cCurrency) ? this.cCurrency : sql), (__Usual)this.cModelNo, (__Usual)this.cName, (__Usual)this.cModelName, (__Usual)this.cFabricate, (__Usual)this.cComment, (__Usual)this.cEvaluation, (__Usual)this.nPartOf, (__Usual)this.nAlternativeToId, (__Usual)this.cAlternativeToNo, (__Usual)this.cStatus, (__Usual)this.nManufacturerId);

                // The last argument holds one flag for each of the seventeen parameters, in the
                // same order.
                oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "INSERT INTO offered_article(offered_article_id, supplier_id, tender_id, article_id, price, currency, article_no, article_name, article_model, fabricate, comment, evaluation, part_of, alternative_to, alternative_no, oa_status, manufacturer_id) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", aParameters, (__Usual)new Vulcan.__Array(false, false, false, true, false, false, true, true, true, true, true, true, true, true, true, true, true));



                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }

                // lNew is cleared only after a successful insert. lHasChanged is left as it is, so
                // a later Save still updates if a setter flagged a change.
                lNew = false;
                oQuery.Close();


            }
            else
            {
                // A deleted line is removed by ID, and its flags are left as they were.
                if (IsDeleted)
                {
                    oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "DELETE FROM offered_article WHERE offered_article_id =?", new Vulcan.__Array(this.nID), false);

                    if (!oQuery.Success)
                    {
                        oQuery.Close();
                        return false;
                    }
                    oQuery.Close();


                }
                else
                {
                    //Changed
                    if (lHasChanged)
                    {
                        // Thirteen values in the order of the SET list, with this line's ID last
                        // for the WHERE clause. The UPDATE writes neither part_of, supplier,
                        // tender nor article.
                        aParameters = new global::Vulcan.__Array((__Usual)this.nPrice, (__Usual)(!VulcanRTFuncs.Functions.Empty((__Usual)this.cCurrency) ? this.cCurrency : sql), (__Usual)this.cModelNo, (__Usual)this.cName, (__Usual)this.cModelName, (__Usual)this.cFabricate, (__Usual)this.cComment, (__Usual)this.cEvaluation, (__Usual)this.nAlternativeToId, (__Usual)this.cAlternativeToNo, (__Usual)this.cStatus, (__Usual)this.nManufacturerId, (__Usual)this.nID);

                        oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "UPDATE offered_article SET price = ?, currency = ?, article_no=?, article_name = ?, article_model = ?, fabricate = ?, comment =  ? , evaluation = ?, alternative_to=?, alternative_no=?, oa_status=?, manufacturer_id=? WHERE offered_article_id = ?", aParameters, (__Usual)new Vulcan.__Array(false, false, true, true, true, true, true, true, true, true, true, true, false));

                        if (!oQuery.Success)
                        {
                            oQuery.Close();
                            return false;
                        }

                        oQuery.Close();

                        // The derived prices are computed by database functions from the stored
                        // price and currency, so they are read again only after the update has
                        // stored the new values.
                        if (this.lUpdatePrices)
                        {
                            this.UpdatePrices();
                            this.lUpdatePrices = false;
                        }

                        // lHasChanged is cleared only after the update succeeded.
                        lHasChanged = false;
                    }
                }
            }

            return true;
        }

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual int StatusIndex
		{
			// Write-only; the value is read back through StatusIconIndex, and the constructor
			// starts it at 3.
			set
			{
				this.nStatus = value;
			}
		}


        public virtual int SupplierId
        {
            get
            {
                return this.nSupplierId;
            }
        }

        /// <summary>
        /// Returns the stored article cast to TenderArticle; Article returns the same object
        /// without the cast.
        /// </summary>
        public virtual TenderArticle TenderArticle
        {
            get
            {
                return (TenderArticle)(object)oTenderArticle;
            }
        }

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
        public virtual Article Article
		{
			get
			{
				return this.oTenderArticle;
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual string TenderArticleBimid
		{
			get
			{
                string result;
				// Returns "" without a tender article, and otherwise its _BimID as a string.
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oTenderArticle)))
				{
					result = "";
				}
				else
				{
					result = (string)this.oTenderArticle._BimID;
				}
				return result;
            }
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual string TenderArticleName
		{
			get
			{
				string result;

				// Returns "-" when there is no tender article or its name is empty.
				if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oTenderArticle)) || VulcanRTFuncs.Functions.Empty((__Usual)this.oTenderArticle.Name)))
				{
					result = "-";
				}
				else
				{
					result = this.oTenderArticle.Name;
				}
				return result;
            }
		}

        public virtual string Responsibility
        {
            get
            {
                string result;

                // Each link in the chain from tender article to planned article to responsibility
                // is checked before it is read, and "-" is returned when any link is missing or
                // empty.
                if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.TenderArticle)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.TenderArticle.PlannedArticle)) || VulcanRTFuncs.Functions.Empty((__Usual)this.TenderArticle.PlannedArticle.Responsibility)))
                {
                    result = "-";
                }
                else
                {
                    result = this.TenderArticle.PlannedArticle.Responsibility;
                }
                return result;
            }
        }

        public virtual string BudgetGroup
        {
            get
            {
                string result;

                // Same checks as Responsibility, ending at BudgetGroup, with "-" when anything is
                // missing or empty.
                if ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.TenderArticle)) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.TenderArticle.PlannedArticle)) || VulcanRTFuncs.Functions.Empty((__Usual)this.TenderArticle.PlannedArticle.BudgetGroup)))
                {
                    result = "-";
                }
                else
                {
                    result = this.TenderArticle.PlannedArticle.BudgetGroup;
                }
                return result;
            }
        }

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual string TenderArticleNumber
		{
			// Works like ArticleNumber, with two differences. A number from the tender article
			// gets ".", plus the alternative number when there is one; for example, "100" and "A2"
			// give "100.A2". A line with neither a tender article number nor a parent number gives
			// "-".
			get
			{
				string result;
				if (System.Convert.ToBoolean(System.Convert.ToBoolean(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oTenderArticle))) || System.Convert.ToBoolean(VulcanRTFuncs.Functions.Empty((__Usual)this.oTenderArticle.ArticleNumber))))
				{
					if (System.Convert.ToBoolean(!VulcanRTFuncs.Functions.Empty((__Usual)this.cPartOfArticleNo)))
					{
						result = this.cPartOfArticleNo + "/" + this.cModelNo;
					}
					else
					{
						result = "-";
					}
				}
				else
				{
					if (System.Convert.ToBoolean(!VulcanRTFuncs.Functions.Empty((__Usual)this.cAlternativeToNo)))
					{
						result = this.oTenderArticle.ArticleNumber + "." + this.cAlternativeToNo;
					}
					else
					{
						result = this.oTenderArticle.ArticleNumber;
					}
				}
				return result;
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual global::Vulcan.__VOFloat TenderArticlePrice
		{
			get
			{
				global::Vulcan.__VOFloat result;

				// Without a tender article the price is a zero float.
				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oTenderArticle)))
				{
					result = new global::Vulcan.__VOFloat(0, 0, 0);
				}
				else
				{
					result = (global::Vulcan.__VOFloat)this.oTenderArticle.Price;
				}

				return result;
            }
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual int ManufacturerId
		{
			get
			{
				return this.nManufacturerId;
			}
			set
			{
				// Only a different ID marks the line changed and is written by the next Save.
				if (!(this.nManufacturerId == value))
				{
					this.nManufacturerId = value;
					this.lHasChanged = true;
                }
            }
        }

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string ManufacturerName
		{
			get
			{
				return this.cManufacturerName;
			}
			set
			{
				// Sets no change flag, and Save never writes this name.
				this.cManufacturerName = value;
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string ModelName
		{
			get
			{
				return this.cModelName;
			}
			set
			{
				// Only a value that differs under StrEquals marks the line changed.
				if (!global::Library.Functions.StrEquals(value, this.cModelName))
				{
					this.cModelName = value;
					this.lHasChanged = true;
                }
            }
        }

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string ModelNo
		{
			get
			{
				return this.cModelNo;
			}
			set
			{
				// Only a value that differs under StrEquals marks the line changed; the value goes
				// to article_no.
				if (!global::Library.Functions.StrEquals(value, this.cModelNo))
				{
					this.cModelNo = value;
					this.lHasChanged = true;
                }
            }
        }

		/// <summary>
		/// Lists this line's occurrences in one tender group, one RoomArticleOccurrence per room
		/// occurrence. Rows come from purchase_occurrence called with 'tender-group'. A left join
		/// with the distinct article and tender pairs of offered_article fills oa_id only when some
		/// offer line exists for that article in that tender.
		/// </summary>
		public virtual global::Vulcan.__Array OccurrencesInRoom(int nTenderGroupID)
		{
			string cQuery;
			Vo.Library.SQLQuery oQuery;
			global::Vulcan.__Array aOccurrences;
			Room oRoom;
			RoomArticleOccurrence newRoomArticleOccurrence;

			// ps.* follows the named columns, so the room ID is read under the alias room_id and
			// the equipment type under equipment_type_code.
			cQuery = "SELECT r.id as room_id, r.name, r.room_func_no, r.arcitect_no, ps.gross_quantity, ps.net_quantity, ps.existing_quantity, ps.planned_priority, ps.owner, ps.equipment_list_type_id, oa.article_id AS oa_id, ps.id as ps_id, ps.*, a.responsibility, tender.locked as tender_lock, ret.type AS equipment_type_code, occ.category_id AS equipment_list_category_id, occ.article_sub_category_id as article_sub_category_id, occ.classification_number as occ_classification_number FROM purchase_occurrence('tender-group',?,?) ps JOIN room r ON (r.id=ps.room_id) LEFT JOIN article a USING (article_id) LEFT JOIN room_equipment_type ret ON (r.id=ret.room_id AND ps.equipment_list_type_id=ret.equipment_list_type_id) LEFT JOIN occurrence occ ON (occ.occurrence_id = ps.id) LEFT JOIN tender ON ps.tender_id=tender.tender_id LEFT JOIN (SELECT DISTINCT article_id, tender_id FROM offered_article) as oa ON (ps.article_id=oa.article_id AND oa.tender_id=ps.tender_id)  WHERE ps.offered_article_id = ?" +

				" ORDER BY r.room_func_no ";

			// The placeholders are the tender group ID, the project number and this line's ID.
			oQuery = new Vo.Library.SQLQuery(
			                                               this.oProject.Connection,
			                                               cQuery, 
			                                               new Vulcan.__Array(
			                                               			nTenderGroupID,
			                                               			this.oProject.Number,
			                                               			this.nID
			                                               ) );

			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return new global::Vulcan.__Array();
			}

			aOccurrences = new global::Vulcan.__Array();

			while(!__Usual.ToLogic(oQuery.EOF)) 
			{
				oRoom = new Room((int)oQuery.FieldGetByName("room_id"), this.oProject, oQuery, false);

				oRoom.Name = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));


				// The equipment list type is looked up by ID for each row before the occurrence is
				// built.
				newRoomArticleOccurrence = new RoomArticleOccurrence(this, oRoom, this.oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")), this.oProject);


				// Load reads the rest of the occurrence from the same row, including the status
				// checked next.
				newRoomArticleOccurrence.Load(oQuery);


				// A status of 2 is raised to 3 only when oa_id is not NIL, that is, when an offer
				// line exists for the article in that tender.
				if ((newRoomArticleOccurrence.StatusIndex == 2/*OrderOccurrence::notPlanned*/) && __Usual.__InexactNotEquals(oQuery.FieldGetByName("oa_id"), __Usual._NIL))
				{
					newRoomArticleOccurrence.StatusIndex = 3; // OrderOccurrence::planned
				}


				VulcanRTFuncs.Functions.AAdd(aOccurrences, __Usual.op_Implicit((object)newRoomArticleOccurrence));

				oQuery.Skip(1);
			}

			oQuery.Close();

			return aOccurrences;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual Offer Offer
		{
			get
			{
				return this.oOffer;
			}
		}

		

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string Currency
		{
			get
			{
				// An empty currency is filled from the application default and stored without
				// marking a change, so reading it alone never causes an UPDATE.
				if (VulcanRTFuncs.Functions.Empty((__Usual)this.cCurrency))
				{
					this.cCurrency = (string) this.oProject.AppData.DefaultCurrency;
                }
				return this.cCurrency;
			}
			set
			{
				// A new currency marks the line changed and flags lUpdatePrices, because the
				// converted price depends on it.
				if (!global::Library.Functions.StrEquals(value, this.cCurrency))
				{
					this.cCurrency = value;
					this.lHasChanged = true;
					this.lUpdatePrices = true;
				}
            }
        }

		

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual TenderArticle TenderArticel
		{
			// Replaces the stored article only; nArticleId keeps the value set in the constructor.
			set
			{
				this.oTenderArticle = value;
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual string SupplierName
		{
			get
			{
				return this.cSupplierName;
			}
			set
			{
				this.cSupplierName = value;
			}
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual int TenderId
		{
			get
			{
				return this.nTenderId;
			}
			set
			{
				this.nTenderId = value;
			}
		}

		/// <summary>
		/// Returns the value of the matrix record whose Name equals the given name. AScan runs
		/// CriteriaNameMatch over the matrix and gives a 1-based position, or 0 for no match.
		/// __GetElement counts from zero, so a match at position 3 is element 2. An empty matrix or
		/// a missing name writes a debug message and gives a zero float.
		/// </summary>
		public virtual global::Vulcan.__VOFloat GetEvaluationMatrixValue(string cName)
		{
			EvaluationCriteria oCriteria;
			uint nPosition;
			EvaluationMatrixRecord oRecord;

			oCriteria = new EvaluationCriteria();
			// The name is wrapped in an EvaluationCriteria object so the codeblock can hold it and
			// compare each record against it.
			oCriteria.cName = cName;

			if (VulcanRTFuncs.Functions.Empty((__Usual)this.aEvaluationMatrix))
			{
				global::Library.Functions.DebugOutput("ERROR: empty matrix");
				return new global::Vulcan.__VOFloat(0, 0, 0);
			}

			nPosition = VulcanRTFuncs.Functions.AScan((__Usual)this.aEvaluationMatrix, (__Usual)(global::Vulcan.Codeblock)new OfferedArticle.CriteriaNameMatch(oCriteria));

			if (nPosition == 0)
			{
				global::Library.Functions.DebugOutput("ERROR: Unable to find record for criteria: ", oCriteria.cName);
				return new global::Vulcan.__VOFloat(0, 0, 0);
			}
			oRecord = (EvaluationMatrixRecord)__Usual.ToObject(this.aEvaluationMatrix.__GetElement((int)nPosition - 1));

			return oRecord.Value;
		}

		/// <summary>
		/// Removes every lifetime cost row of this line and returns whether the delete succeeded.
		/// The args are ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public virtual bool DeleteLifetimeCosts(params global::Vulcan.__Usual[] args)
		{
			Vo.Library.SQLQuery oQuery;
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "DELETE from article_lifetime_cost WHERE offered_article_id=?", new global::Vulcan.__Array(this.nID), false);
			
			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return false;
			}
			
			oQuery.Close();
			return true;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual string Evaluation
		{
			get
			{
				return this.cEvaluation;
			}
			set
			{
				// Only a value that differs under StrEquals marks the line changed.
				if (!global::Library.Functions.StrEquals(value, this.cEvaluation))
				{
					this.cEvaluation = value;
					this.lHasChanged = true;
                }
            }
        }

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual global::Vulcan.__Array EvaluationMatrix
		{
			get
			{
				return this.aEvaluationMatrix;
			}
		}

		/// <summary>
		/// Lists this line's occurrences in one order of one agreement, one OrderOccurrence per
		/// room occurrence. The line is matched through agreement_occurrence.offered_article_id.
		/// The agreement quantity is quantity plus quantity_option; for example, 4 and 1 give 5.
		/// The equipment list type comes from the room quantity first and from the standard room
		/// quantity otherwise.
		/// </summary>
		public virtual global::Vulcan.__Array OrderOccurrences(int nOrderId, int nAgreementID)
		{
			Room oRoom;
			OrderOccurrence newOrderOccurrence;

			global::Vulcan.__Array aOccurrences;
			Vo.Library.SQLQuery oQuery;


            aOccurrences = new global::Vulcan.__Array();

			// The placeholders are the order ID, the agreement ID, this line's tender and this
			// line's ID.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT r.id, r.name, r.description, r.room_func_no, r.arcitect_no, r.user_room_no,  ooa.occurrence_id AS occurrence_id, ooa.quantity, ao.quantity+ao.quantity_option AS agreement_quantity, COALESCE(arq.equipment_list_type_id, asrq.equipment_list_type_id) AS equipment_list_type_id, p.quantity_id AS quantity_id, ao.agreement_id, ooa.order_id, ooa.owner, count(*) as order_count, count(ce.occurrence_id) as received_count, sum(ce.quantity) as received_quantity FROM order_occurrence ooa LEFT JOIN article_individual ai ON (ooa.occurrence_id=ai.occurrence_id) LEFT JOIN consignation_equipment ce ON ((ce.occurrence_id=ooa.occurrence_id AND ai.individual_id IS NULL ) OR (ce.occurrence_id=ooa.occurrence_id AND ai.individual_id=ce.individual_id)), purchase_occurrence p LEFT JOIN article_room_quantity arq ON p.quantity_id = arq.quantity_id LEFT JOIN article_std_room_quantity asrq ON p.quantity_id = asrq.quantity_id, agreement_occurrence ao, room r  WHERE ooa.order_id=? AND ooa.agreement_id=? AND ooa.tender_id=? AND ao.offered_article_id=? AND ooa.room_id = r.id  AND p.occurrence_id=ooa.occurrence_id AND ao.occurrence_id=ooa.occurrence_id GROUP BY r.id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no,  ooa.occurrence_id, ooa.quantity, ao.quantity,ao.quantity_option, p.quantity_id, ao.agreement_id, ooa.order_id, ooa.owner, arq.equipment_list_type_id, asrq.equipment_list_type_id ORDER BY r.room_func_no",(Vulcan.__Array) new Vulcan.__Array(nOrderId,nAgreementID,this.nTenderId,this.nID));

			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return aOccurrences;
			}


			while(!__Usual.ToLogic(oQuery.EOF))
			{
				oRoom = new Room((int)oQuery.FieldGetByName("id"), this.oProject, oQuery, false);

				oRoom.Name = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.Description = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
				oRoom.RoomFunctionNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				oRoom.UserRoomNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));


				newOrderOccurrence = new OrderOccurrence(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)oRoom), __Usual.op_Implicit((object)this.oProject), __Usual.op_Implicit((object)oQuery), this.oProject.RoomPreferencesManager.EquipmentListTypeByID(oQuery.FieldGetIntByName("equipment_list_type_id")));
				
				
				// All three quantities go through FromDBToInt, since received_quantity is a SUM
				// over left-joined rows.
				newOrderOccurrence.Quantity = (int) global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("quantity"));
				newOrderOccurrence.QuantityInAgreement = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("agreement_quantity"));
				newOrderOccurrence.QuantityInConsignation = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_quantity"));
				
				

				// Same counting as in AdditionOrderOccurrences, with one difference: with nothing
				// received, the status here is 5, where an addition order gets 6.
				if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_count")) == global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_count")))
				{
					newOrderOccurrence.StatusIndex = 10;//OrderOccurrence::orderDelivered;
				}
				else
				{
					if (global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("received_count")) > 0)
					{
						newOrderOccurrence.StatusIndex = 11;//OrderOccurrence::orderPartlyDelivered;
					}
					else
					{
						newOrderOccurrence.StatusIndex = 5;//OrderOccurrence::ordered;
					}
				}


				newOrderOccurrence.Owner = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("owner"));


				VulcanRTFuncs.Functions.AAdd(aOccurrences, __Usual.op_Implicit((object)newOrderOccurrence));

				oQuery.Skip(1);
			}
			

			oQuery.Close();
			
			return aOccurrences;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual global::Vulcan.__VOFloat EvaluationSum
		{
			get
			{
				// Returns the sum through FloatFormat with one decimal; the field itself keeps the
				// value as loaded.
				return VulcanRTFuncs.Functions.FloatFormat(this.nEvaluationSum, -1, 1);
			}
			set
			{
				this.nEvaluationSum = value;
			}
		}

		/// <summary>
		/// Builds a query that calls remove_individuals_for_occurrence for each matching
		/// occurrence. For an agreement, it reads from agreement_occurrence with the shared WHERE
		/// clause. An addition order adds an order_id filter to the same clause. An order joins
		/// order_occurrence with agreement_occurrence and writes its own WHERE clause, because both
		/// tables carry these columns.
		/// </summary>
		public virtual bool RemoveIndividuals(LevelItem oLI)
		{
			// Function for removing ArticleIndividual from the application, not for deleting from the DB
			// They are deleted when we save the connected offered_article_occurrence
			string cQuery;
			string cWhere;
			Vo.Library.SQLQuery oQuery;
			Vulcan.__Array aParameters;

			cQuery = "SELECT remove_individuals_for_occurrence(occurrence_id) FROM ";

			cWhere = " WHERE offered_article_id=? AND agreement_id = ? AND tender_id = ? ";

			if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "AGREEMENT")))
			{
				Agreement oAgreement = (Agreement)(object)oLI;

				cQuery = cQuery + " agreement_occurrence " + cWhere;

				// Three parameters matching the shared WHERE clause: this line, the agreement and
				// its tender.
				aParameters = new Vulcan.__Array(this.nID, oAgreement.ID, oAgreement.TenderId);


			}
			else
			{
				if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "ADDITIONORDER")))
				{
					AdditionOrder oOrder = (AdditionOrder)(object)oLI;

					cQuery = cQuery + " addition_order_occurrence " + cWhere + " AND order_id =? ";


					// The agreement and tender come from the order, and the order ID fills the
					// added order_id placeholder.
					aParameters = new Vulcan.__Array(this.nID, oOrder.AgreementId, oOrder.TenderId, oOrder.ID);


				}
				else
				{
					if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "ORDER")))
					{
						Order oOrder = (Order)(object)oLI;

						// offered_article_id is taken from the agreement occurrence, while the
						// agreement and tender filters use the order occurrence.
						cQuery = cQuery + " order_occurrence oo JOIN agreement_occurrence ao USING (occurrence_id) " + "WHERE ao.offered_article_id=? AND oo.agreement_id = ? AND oo.tender_id = ? " + " AND order_id =? ";


						aParameters = new Vulcan.__Array(this.nID, oOrder.AgreementId, oOrder.TenderId, oOrder.ID);


					}
					else
					{
						global::Library.Functions.DebugOutput("ERROR: unknown item: " + VulcanRTFuncs.Functions.AsString(__Usual.op_Implicit((object)oLI)));
						return false;
					}
				}
			}

			// All branches that reach here have set both cQuery and aParameters; an unknown item
			// has already returned false.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, aParameters, false);
			
			// The result is taken before Close, so the query is closed in both cases.
			bool failed = !oQuery.Success;
			oQuery.Close();
			return !failed;
		}

		/// <summary>
		/// Lists the consignation equipment of this line in one order. The base query comes from
		/// the ConsignationManager, the addition-order variant for an addition order and the order
		/// variant otherwise. The WHERE and ORDER BY are appended without a leading space, so the
		/// base text must end with whitespace and provide room_func_no, article_func_no and the ai
		/// alias.
		/// </summary>
		public virtual global::Vulcan.__Array GetConsignationOrderEquipment(Order oOrder)
		{
			string cQuery;
			Vo.Library.SQLQuery oQuery;
			global::Vulcan.__Array aArticleConsignationOccurrences;
			Room oRoom;
			ConsignationOrderEquipment oConsignationOrderEquipment;

			ConsignationManager oManager;

			aArticleConsignationOccurrences = new global::Vulcan.__Array();

			oManager =  (ConsignationManager)(object)this.oProject.ConsignationManager;

			if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oOrder), "ADDITIONORDER")))
			{
				cQuery = oManager.EquipmentAdditionOrderQuery;
			}
			else
			{
				cQuery = oManager.EquipmentOrderQuery;
			}

			cQuery = cQuery + "WHERE order_id=? AND agreement_id=? AND offered_article_id=?" + " ORDER BY room_func_no, article_func_no, ai.no ";


			// The placeholders are the order ID, the ID of the order's agreement, which must be
			// set, and this line's ID.
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, new Vulcan.__Array(oOrder.ID, oOrder.Agreement.ID, this.nID));


			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return aArticleConsignationOccurrences;
			}


			while(!__Usual.ToLogic(oQuery.EOF))
			{

				oRoom = new Room((int) oQuery.FieldGetByName("room_id"), this.oProject, oQuery, false);

				oRoom.Name = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
				oRoom.UserRoomNumber = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
				oRoom.Description = (string) global::Library.Functions.FromDBToString(oQuery.FieldGetByName("description"));
				
				oConsignationOrderEquipment = new ConsignationOrderEquipment(this, oRoom, this.oProject, oQuery);
				
				// Each piece of equipment keeps a reference to the order it was listed for.
				oConsignationOrderEquipment.Order = oOrder;
				VulcanRTFuncs.Functions.AAdd(aArticleConsignationOccurrences, __Usual.op_Implicit((object)oConsignationOrderEquipment));
	

			
				oQuery.Skip(1);
			}
			oQuery.Close();
			return aArticleConsignationOccurrences;
		}

		/// <summary>
		/// Returns the files of this line, followed by the files of its article and of that
		/// article's parents when an article ID is set. Article files are marked read-only and get
		/// overlay icon 2. A failed query returns null instead of an empty array.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public override global::Vulcan.__Array GetFiles(params global::Vulcan.__Usual[] args)
		{
			Vo.Library.SQLQuery oQuery;
			global::Vulcan.__Array aFiles, aParameters;
			FileRecord oFileRecord;

			FileServiceManager fileManager;
			
			fileManager = this.oProject.FileServiceManager;

			aFiles = new global::Vulcan.__Array();

			// Get my files -- See source: #ArticleFile:GetFiles()
			//  In the app, we show also the files for related objects. Inherited?  
			//  I'm not sure this is a good idea though. Anyways, it exists in the app. Therefore also here. (Ie treat an Offer line as an article)
			// This query unions different queries
			//  First: Offer Line's own
			//  Second: The tender article's file
			//  Third: Files on the article that this tenderarticle is based on. (If any)

			string cSQL = "(SELECT *, false as inherit FROM offered_article_file JOIN offered_article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) " +
					      " WHERE offered_article_id = ? ORDER BY document_name)";


			// Holds one value for each placeholder: this line's ID now, and the article ID twice
			// more when the article branches are added.
			aParameters = new global::Vulcan.__Array(this.nID);


			if (System.Convert.ToBoolean(!VulcanRTFuncs.Functions.Empty((__Usual)this.nArticleId)))
			{
				// The parent branch marks its rows with inherit true, and ORDER BY inherit DESC
				// puts inherited files first within the article part.
				cSQL = cSQL + " UNION ALL " +

					"((SELECT *, false as inherit FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id = ? ORDER BY document_name) UNION " +
					"(SELECT *, true as inherit FROM article_file JOIN article_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id=?))" +
					" ORDER BY inherit DESC)";



				VulcanRTFuncs.Functions.AAdd(aParameters, (__Usual)this.nArticleId);
				VulcanRTFuncs.Functions.AAdd(aParameters, (__Usual)this.nArticleId);


			}

			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cSQL, aParameters, false);
			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();

				return null;
			}

			while(!__Usual.ToLogic(oQuery.EOF))
			{

				// Rows from the first branch carry this line's ID in offered_article_id; any other
				// row is treated as a file of an article.
				if (oQuery.FieldGetByName("offered_article_id") == (__Usual)this.nID)
				{
					oFileRecord = new OfferedArticleFile(oQuery.FieldGetByName("fileid"), this, this.oProject);

				}
				else
				{
					// The file is attached to an article, and not an Offered article. It is an article file from another article that is connected to this one.
					oFileRecord = new ArticleFile(oQuery.FieldGetByName("fileid"), new Article(this.nArticleId, this.oProject, (Vo.Library.SQLQuery)null, false), this.oProject, oQuery.FieldGetByName("inherit"));
					oFileRecord.ReadOnly = true;
					oFileRecord.OverlayIconIndex = 2;
				}

                // The record is loaded from the row before the file service is assigned.
                oFileRecord.Load(oQuery);

				oFileRecord.FileServiceManager = fileManager;

				VulcanRTFuncs.Functions.AAdd(aFiles, __Usual.op_Implicit((object)oFileRecord));

				oQuery.Skip(1);
			}

			oQuery.Close();

			return aFiles;
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
		public virtual int StatusIconIndex
		{
			// Returns the integer set through StatusIndex; the constructor starts it at 3.
			get
			{
				return this.nStatus;

			}
		}


		/// <summary>
		/// Groups this line's lifetime costs by year, ordered by year and category number. A
		/// LifetimeCostYear is added each time the year changes, and the last one after the loop.
		/// For example, rows for years 1, 1 and 2 give two years, the first holding two costs. No
		/// rows give an empty array. The args are ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public virtual global::Vulcan.__Array GetLifetimeCosts(params global::Vulcan.__Usual[] args)
		{
			global::Vulcan.__Array aMyLifetimeCosts;
			Vo.Library.SQLQuery oQuery;

			int nYear = 0;
			LifetimeCost oLifetimeCost;
			LifetimeCostYear oLifetimeCostYear = null;

			aMyLifetimeCosts = new global::Vulcan.__Array();
			
			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT offered_article_id, type, year, price FROM article_lifetime_cost JOIN lifetimecost_category ON (type=name) WHERE offered_article_id=? ORDER BY year, no", new global::Vulcan.__Array(this.nID), false);
			
			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return aMyLifetimeCosts;
			}
			
			while(!__Usual.ToLogic(oQuery.EOF))
			{


				// nYear starts at 0, so the first row starts a new group.
				if (nYear != (int)oQuery.FieldGetByName("year"))
				{
					if (System.Convert.ToBoolean(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLifetimeCostYear))))
					{
						VulcanRTFuncs.Functions.AAdd(aMyLifetimeCosts, __Usual.op_Implicit((object)oLifetimeCostYear));
					}

					nYear = (int)oQuery.FieldGetByName("year");
					oLifetimeCostYear = new LifetimeCostYear(nYear, this.oProject);
				}

				// Each cost is built from the row's offered_article_id and then loaded from the
				// same row.
				oLifetimeCost = new LifetimeCost((int)oQuery.FieldGetByName("offered_article_id"), this.oProject);
				oLifetimeCost.Load(oQuery);

				oLifetimeCostYear.AddCost(oLifetimeCost);

				

				oQuery.Skip(1);
			}
			

			oQuery.Close();

			if (System.Convert.ToBoolean(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLifetimeCostYear))))
			{
				VulcanRTFuncs.Functions.AAdd(aMyLifetimeCosts, __Usual.op_Implicit((object)oLifetimeCostYear));
			}


			return aMyLifetimeCosts;
		}

		/// <summary>
		/// Loads every price correction row of this line as a PriceCorrection. The args are
		/// ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public virtual global::Vulcan.__Array GetPriceCorrections(params global::Vulcan.__Usual[] args)
		{
			Vo.Library.SQLQuery oQuery;
			global::Vulcan.__Array aPriceCorrections;
			PriceCorrection oPriceCorrection;

			aPriceCorrections = new global::Vulcan.__Array();

			oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT * FROM price_correction WHERE offered_article_id=?",new Vulcan.__Array(((DBRecord)this).ID), false);
			
			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return new global::Vulcan.__Array();
			}
			
			while (!__Usual.ToLogic(oQuery.EOF))
			{
				
				oPriceCorrection = new PriceCorrection(this, (int)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")), this.oProject);
				
				oPriceCorrection.Load(oQuery);
				
				VulcanRTFuncs.Functions.AAdd(aPriceCorrections, __Usual.op_Implicit((object)oPriceCorrection));

				oQuery.Skip(1);
			}
			

			oQuery.Close();
			
			return aPriceCorrections;
		}

		/// <summary>
		/// Lists this line's article individuals for an agreement, an addition order or an order,
		/// with one query per case. Any other item gives an empty array. The individual number
		/// joins the article number, a dot and ai.no; for example, "100" and 3 give "100.3", and
		/// the results are sorted by it.
		/// </summary>
		public virtual global::Vulcan.__Array Individuals(LevelItem oLI)
		{
			string cQuery;
			Vo.Library.SQLQuery oQuery;
			global::Vulcan.__Array aArticleIndividuals;
			Room oRoom;
			ArticleIndividual oArticleIndividual;


			if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "AGREEMENT")))
			{
				// Get the individuals planned for this specific item/purchase
				Agreement oAgreement = (Agreement)(object)oLI;

				cQuery = "SELECT r.id, r.name, r.room_func_no, r.arcitect_no,  ai.*, ao.agreement_id, po.quantity_id, article_func_no||'.'||ai.no as article_individual_no, ai.no as ai_no, ooc.order_id as ooc_order, aoc.order_id as aoc_order FROM article_individual ai, agreement_occurrence ao, room r, purchase_occurrence po LEFT JOIN article USING (article_id) LEFT JOIN order_occurrence ooc USING (occurrence_id) LEFT JOIN addition_order_occurrence aoc USING (occurrence_id) "
				+ " WHERE ao.offered_article_id=? AND ao.agreement_id=? AND ao.tender_id=? " + "AND ai.occurrence_id=po.occurrence_id " + "AND ai.occurrence_id=ao.occurrence_id " + "AND ao.room_id = r.id " + "ORDER BY article_individual_no";


				// The placeholders are this line, the agreement and this line's tender.
				oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, new Vulcan.__Array(this.nID, oAgreement.ID, this.nTenderId));


			}
			else
			{
				if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "ADDITIONORDER")))
				{
					cQuery = "SELECT r.id, r.name, r.room_func_no, r.arcitect_no,  ai.*, po.quantity_id, article_func_no||'.'||ai.no as article_individual_no, ai.no as ai_no, aoc.order_id as aoc_order FROM article_individual ai, addition_order_occurrence aoc, room r, purchase_occurrence po " + " LEFT JOIN article USING (article_id) " + "WHERE aoc.offered_article_id=? AND aoc.tender_id=? AND aoc.order_id=? " + " AND ai.occurrence_id=po.occurrence_id " + "AND aoc.occurrence_id=ai.occurrence_id " + "AND aoc.room_id = r.id " + "ORDER BY article_individual_no ";




					// The addition-order query filters by this line, its tender and the order ID,
					// but not by agreement.
					oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, new Vulcan.__Array(this.nID, this.nTenderId, ((DBRecord)oLI).ID));


				}
				else
				{
					if (System.Convert.ToBoolean(VulcanRTFuncs.Functions.IsInstanceOf((object)oLI, "ORDER")))
					{
						Order oOrder = (Order)(object)oLI;

						cQuery = "SELECT r.id, r.name, r.room_func_no, r.arcitect_no,  ai.*, ao.agreement_id, po.quantity_id, article_func_no||'.'||ai.no as article_individual_no, ai.no as ai_no, ooc.order_id as ooc_order FROM article_individual ai JOIN purchase_occurrence po USING (occurrence_id) JOIN agreement_occurrence ao USING (occurrence_id) " + "  JOIN order_occurrence ooc USING (occurrence_id) JOIN room r ON ao.room_id = r.id " + " LEFT JOIN article USING (article_id) " + "WHERE ao.offered_article_id=? AND ao.agreement_id=? AND ao.tender_id=? " + "AND ooc.order_id=? " + "ORDER BY article_individual_no";



						// The placeholders are this line, the order's agreement, this line's
						// tender and the order ID.
						oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, new Vulcan.__Array(this.nID, oOrder.AgreementId, this.nTenderId, ((DBRecord)oLI).ID));


					}
					else
					{
						return new global::Vulcan.__Array();
					}
				}
			}

			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return new global::Vulcan.__Array();
			}

			
			// Created only after the query succeeded; the failure paths return their own empty
			// arrays.
			aArticleIndividuals = new global::Vulcan.__Array();
			
			while(!__Usual.ToLogic(oQuery.EOF))
			{
				oRoom = new Room((int)oQuery.FieldGetByName("id"), this.oProject, oQuery, false);

				oRoom.Name = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
				oRoom.RoomFunctionNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
				oRoom.ArcitectNumber = (string)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));



				oArticleIndividual = new ArticleIndividual(this, oRoom, this.oProject, oQuery);
				
				// The constructor receives the row, and Load reads the individual's own columns
				// from it.
				oArticleIndividual.Load(oQuery);



				VulcanRTFuncs.Functions.AAdd(aArticleIndividuals, __Usual.op_Implicit((object)oArticleIndividual));
				
				oQuery.Skip(1);
			}
			

			oQuery.Close();

			return aArticleIndividuals;
		}


		/// <summary>
		/// Sets up a line with the given ID. Every string field starts as "" rather than null, so
		/// Empty checks, StrEquals comparisons and concatenations such as ArticleNumber work on an
		/// empty string. A tender article sets the article ID and is stored, and an offer supplies
		/// the supplier and tender IDs.
		/// </summary>
		public OfferedArticle(int nId, Project oProject, Offer oOffer, Article oTenderArticle) : 
				base(nId, oProject)
		{

            cCurrency = "";
            cModelNo = "";
            cModelName = "";
            cFabricate = "";
            cComment = "";
            cAlternativeToNo = "";
            cEvaluation = "";
            cStatus = "";
            cPartOfArticleNo = "";
            cSupplierName = "";
            cManufacturerName = "";
            lUpdatePrices = false;

			// With no tender article given, nArticleId stays zero and the tender article stays
			// null.
			if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oTenderArticle))))
			{
				this.nArticleId = ((DBRecord)oTenderArticle).ID;
				this.oTenderArticle = (Article)oTenderArticle;



			}
			// The status icon starts at 3.
			this.StatusIndex = 3; // OrderOccurrence::Planned

			// With no offer given, the supplier and tender IDs stay zero and the offer stays null.
			if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oOffer))))
			{                                                                                                       
				Offer oO;

				oO = oOffer;
				
				this.nSupplierId = (int) oO.SupplierID;
				this.nTenderId = (int) oO.TenderID;

				this.oOffer = (Offer) oO;
			}
			
		}

		/// <summary> 
		/// Accessor Access return a copy of the field.  Assign access stores the parameter in the field.
		/// </summary>
public virtual global::Vulcan.__VOFloat LifetimeCostPrice
		{
			get
			{
				// Corrected price plus present value; for example, 950 and 200 give 1150.
				return this.CorrectedPrice + this.nPresentValue;
			}
		}


		/// <summary>
		/// Reads the three derived prices of this line's stored row again. Save calls it after an
		/// update that changed price or currency. If the query fails, the old values are kept
		/// without any message. The args are ignored.
		/// </summary>
		[global::Vulcan.Internal.ClipperCallingConvention(new string[]{})]
public virtual void UpdatePrices(params global::Vulcan.__Usual[] args)
		{
			Vo.Library.SQLQuery oQuery;

            // Only the three derived columns are selected, which is all _LoadPrices needs.
            oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT  offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, present_value(oa.offered_article_id) AS present_value  FROM offered_article oa WHERE oa.offered_article_id=?", new Vulcan.__Array(this.nID), false);
			
			
			if (System.Convert.ToBoolean(!oQuery.Success))
			{
				oQuery.Close();
				return;
			}

            this._LoadPrices(oQuery);

			oQuery.Close();

		}

		/// <summary>
		/// Codeblock for AScan: it takes one element and returns whether that element's Name equals
		/// the stored criterion name.
		/// </summary>
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		private sealed class CriteriaNameMatch : global::Vulcan.Codeblock
		{
            private OfferedArticle.EvaluationCriteria oCriteria;
			private global::Vulcan.__Usual Matches(global::Vulcan.__Usual oElement)
			{
				// IVarGet reads Name from each element by name, so every element of the matrix
				// needs a Name field.
				return (global::Vulcan.__Usual)(VulcanRTFuncs.Functions.IVarGet((object)Vulcan.__Usual.ToObject(oElement), "Name") == (global::Vulcan.__Usual)this.oCriteria.cName);
			}
			

			public override global::Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
			{
				OfferedArticle.CriteriaNameMatch codeblock = this;
				// Passes the first block argument to Matches.
				return codeblock.Matches(global::Vulcan.Codeblock._BlockArg(args, 0));
			}
            
            [System.Diagnostics.DebuggerNonUserCode]
            internal CriteriaNameMatch(OfferedArticle.EvaluationCriteria criteria) : base(1)
            {
                this.oCriteria = criteria;
            }
		}

		/// <summary>
		/// Holds the criterion name passed into CriteriaNameMatch.
		/// </summary>
		private sealed class EvaluationCriteria
		{
			public string cName;
		}


	}
}
