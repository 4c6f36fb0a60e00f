/*
 * Holds the SQL for consignation equipment and turns its result rows into objects. The constructor
 * assembles each query text once from shared fragments, and the properties hand them out, some
 * with an extra placeholder or the grouping part appended. GetEquipmentWithFilter runs a
 * ConsignationEquipmentFilter over order and addition-order equipment together and builds one
 * ConsignationOrderEquipment per row, finding the row's Order in the Orders map. BuildAccumulated
 * turns rows of an accumulated query into ConsignationOrderEquipmentAccumulated items. Equipment
 * and order status options are read from their tables on first use and kept.
 */
using System.Linq;
using System.Runtime.InteropServices;

using Vo.Library;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationManager : OldManager
	{
		/// <summary>
		/// VO's Init: empty caches of the tenders, agreements, orders and suppliers the order list builds
		/// (ConsignationOrderLevelItemFactory), and the query texts. Every equipment query runs over the occurrences
		/// of an order, "oo" (an order's occurrences with their agreement occurrence's article, room and owner, or an
		/// addition order's own), one row a received unit: an individual, or the occurrence when it has none.
		/// </summary>
		public ConsignationManager(Project oProject) : base(oProject)
		{
			// quantity_id is the constant 0. ordered_quantity counts each unit once: an occurrence
			// of quantity 5 with no individuals gives one row of 5, while one with 3 individuals
			// gives 3 rows of 1. owner takes the individual's value when it is set, otherwise the
			// occurrence's.
			const string cSelect = "SELECT oo.occurrence_id, 0 AS quantity_id, oo.order_id, oo.agreement_id, oo.tender_id, oo.offered_article_id, r.id AS room_id, r.name, r.room_func_no, r.arcitect_no, r.user_room_no, r.description, art.article_func_no, art.bim_id, " +
				"CASE WHEN ai.individual_id IS NULL THEN oo.quantity ELSE 1 END AS ordered_quantity, COALESCE(ai.owner, oo.owner) AS owner, ce.id, ce.received, ce.received_by, ce.quantity, ce.followup, ce.followup_by, ce.followup_deadline, ce.status, ce.comment, " +
				"ai.individual_id, ai.no AS ai_no, ai.barcode, ai.note, ai.alt_id, ai.serial_no, art.article_func_no||'.'||ai.no AS article_individual_no";
			// Order occurrences take article, room and owner from their matching agreement
			// occurrence. Addition order occurrences carry these columns themselves, so
			// cAdditionOrderJoin only closes the subquery as oo.
			const string cOrderFrom = " FROM (SELECT ooc.occurrence_id, ooc.order_id, ooc.agreement_id, ooc.tender_id, ooc.quantity, aoc.offered_article_id, aoc.room_id, aoc.owner FROM order_occurrence ooc";
			const string cOrderJoin = " JOIN agreement_occurrence aoc USING (occurrence_id, agreement_id, tender_id)) oo";
			const string cAdditionOrderFrom = " FROM (SELECT occurrence_id, order_id, agreement_id, tender_id, quantity, offered_article_id, room_id, owner FROM addition_order_occurrence";
			const string cAdditionOrderJoin = ") oo";
			// consignation_equipment is matched per unit: on the individual when there is one, or
			// to a record without an individual when the unit has none. A unit without a record
			// still appears, with NULL in every ce column.
			const string cFrom = " JOIN room r ON (r.id=oo.room_id) JOIN offered_article oa USING (offered_article_id, tender_id) LEFT JOIN article art ON (art.article_id=oa.article_id) " +
				"LEFT JOIN article_individual ai ON (ai.occurrence_id=oo.occurrence_id) LEFT JOIN consignation_equipment ce ON (ce.occurrence_id=oo.occurrence_id AND (ce.individual_id=ai.individual_id OR ce.individual_id IS NULL AND ai.individual_id IS NULL)) ";
			// These search-only columns are the offered article's details and values computed by
			// database functions. GetEquipmentWithFilter hands each row with them to
			// OfferedArticle.Load.
			const string cSearchSelect = ", art.name AS planned_article_name, oa.supplier_id, oa.manufacturer_id, oa.price AS oa_price, oa.currency, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, oa.comment AS offered_comment, oa.evaluation, " +
				"oa.alternative_to, oa.alternative_no, oa.oa_status, oa.part_of, a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, m.name AS manufacturer_name, " +
				"evaluation_sum(oa.offered_article_id) AS evaluation_sum, offered_article_price_correction(oa.offered_article_id) AS sum_price_corrections, value_to_base_currency(oa.price, oa.currency) AS currency_calculated_price, " +
				"present_value(oa.offered_article_id) AS present_value, art.level_id, art.created_by, art.parent_id, art.nkkn_group, art.price, art.price_date, art.price_comment, art.price_reference, art.responsibility, " +
				"art.bip, art.budget_group, art.spesification_note, art.to_be_drawn";
			// Defines the aliases o and a, which the filter's o. and a. columns and the search's
			// o.locked test rely on; cSearchFrom2 adds the supplier as s.
			const string cSearchFrom1 = "JOIN tender_order o ON (o.order_id=oo.order_id) JOIN agreement a ON (a.agreement_id=oo.agreement_id) ";
			// Adds the manufacturer as m and, through part_of, the article this one belongs to.
			// part_of_func_no is then, for example, '4.10.2' for article '4.10' with alternative
			// 2, or just '4.10' when the alternative is NULL, because '.'||NULL is NULL and
			// COALESCE turns it into ''.
			const string cPartFrom = "LEFT JOIN supplier m ON (m.supplier_id=oa.manufacturer_id) LEFT JOIN offered_article oa_part_of ON (oa.part_of=oa_part_of.offered_article_id) " +
				"LEFT JOIN article a_part_of ON (oa_part_of.article_id=a_part_of.article_id) ";
			const string cSearchFrom2 = "JOIN supplier s ON (s.supplier_id=oa.supplier_id) " + cPartFrom;
			// The accumulated queries give one row per article and offered article.
			// quantity_ordered sums the per-unit quantities, quantity_received sums ce.quantity,
			// order_count counts units and received_count counts units that have a record.
			const string cAccumulatedSelect1 = "SELECT art.*, ta.name AS ta_name, ta.price AS ta_price, ta.lifetime, ta.lifetime_comment, ta.note, ta.progress_comment, ta.conclusion, oa.offered_article_id, oa.article_no, oa.article_name, oa.article_model, oa.fabricate, m.name AS manufacturer_name";
			const string cAccumulatedSelect2 = ", a_part_of.article_func_no||COALESCE('.'||oa_part_of.alternative_no,'') AS part_of_func_no, sum(CASE WHEN ai.individual_id IS NULL THEN oo.quantity ELSE 1 END) AS quantity_ordered, sum(ce.quantity) AS quantity_received";
			// common_status is set only when the records share one status: A and A give A, while A
			// and B give NULL. count(DISTINCT) ignores NULLs, so units without a record do not
			// block a common status.
			const string cAccumulatedSelect3 = ", count(*) AS order_count, count(ce.id) AS received_count, bool_or(ce.followup) AS any_followup, CASE WHEN count(DISTINCT ce.status)=1 THEN min(ce.status) END AS common_status";
			// Ends in the order's placeholder, so every accumulated query takes the order id as
			// its first parameter.
			const string cAccumulatedFrom = "LEFT JOIN tender_article ta ON (ta.article_id=oa.article_id AND ta.tender_id=oo.tender_id) " + cPartFrom + "WHERE oo.order_id=?";

			oTenders = new Vo.Library.HashMap();
			oAgreements = new Vo.Library.HashMap();
			oOrders = new Vo.Library.HashMap();
			oSuppliers = new Vo.Library.HashMap();
			_cEquipmentSelectPart = cSelect;
			_cEquipmentFromPart = cFrom;
			_cEquipmentOrderFromPart = cOrderFrom;
			_cEquipmentOrderJoinPart = cOrderJoin;
			_cEquipmentAdditionOrderFromPart = cAdditionOrderFrom;
			_cEquipmentAdditionOrderJoinPart = cAdditionOrderJoin;
			_cEquipmentSearchSelectPart = cSearchSelect;
			_cEquipmentSearchFromPart1 = cSearchFrom1;
			_cEquipmentSearchFromPart2 = cSearchFrom2;
			_cEquipmentAccumulatedSelectPart1 = cAccumulatedSelect1;
			_cEquipmentAccumulatedSelectPart2 = cAccumulatedSelect2;
			_cEquipmentAccumulatedSelectPart3 = cAccumulatedSelect3;
			_cEquipmentAccumulatedFromPart = cAccumulatedFrom;
			// Only the accumulated properties append this part, and always after any extra
			// condition, since nothing can follow GROUP BY and ORDER BY in the WHERE clause.
			_cEquipmentAccumulatedGroupOrderPart = " GROUP BY art.article_id, ta.article_id, ta.tender_id, oa.offered_article_id, m.supplier_id, a_part_of.article_id, oa_part_of.offered_article_id ORDER BY art.article_func_no, oa.article_no";
			// Callers add their conditions: the order list's GetConsignationOrderEquipment "WHERE order_id=? ...", the
			// search " WHERE o.locked IS TRUE ..."; the accumulated queries have the order's id and take
			// " AND oa.offered_article_id=?" before the group part.
			cEquipmentOrderQuery = cSelect + cOrderFrom + cOrderJoin + cFrom;
			cEquipmentAdditionOrderQuery = cSelect + cAdditionOrderFrom + cAdditionOrderJoin + cFrom;
			cEquipmentOrderSearchQuery = cSelect + cSearchSelect + cOrderFrom + cOrderJoin + cFrom + cSearchFrom1 + cSearchFrom2;
			cEquipmentAdditionOrderSearchQuery = cSelect + cSearchSelect + cAdditionOrderFrom + cAdditionOrderJoin + cFrom + cSearchFrom1 + cSearchFrom2;
			cOrderEquipmentAccumulatedQuery = cAccumulatedSelect1 + cAccumulatedSelect2 + cAccumulatedSelect3 + cOrderFrom + cOrderJoin + cFrom + cAccumulatedFrom;
			cAdditionOrderEquipmentAccumulatedQuery = cAccumulatedSelect1 + cAccumulatedSelect2 + cAccumulatedSelect3 + cAdditionOrderFrom + cAdditionOrderJoin + cFrom + cAccumulatedFrom;
		}


        #region Data
        
        /// <summary>
        /// Holds a flat list of equipment status strings, filled on the first read of
        /// ConsignationEquipmentStatusOptions.
        /// </summary>
        protected Vulcan.__Array aConsignationEquipmentStatusOptions;
		/// <summary>
		/// Holds a list of {type, statuses} pairs filled by LoadConsignationOrderStatus.
		/// </summary>
		protected Vulcan.__Array aConsignationOrderStatusOptions;
		protected string cEquipmentOrderQuery;
		protected string cEquipmentAdditionOrderQuery;
		protected string cEquipmentOrderSearchQuery;
		protected string cEquipmentAdditionOrderSearchQuery;
        /// <summary>
        /// Hold the same text fragments that the constructor combines into the assembled queries.
        /// </summary>
        protected string _cEquipmentSelectPart;
        protected string _cEquipmentFromPart;
        protected string _cEquipmentSearchFromPart1;
        protected string _cEquipmentSearchFromPart2;
        protected string _cEquipmentSearchSelectPart;
        protected string _cEquipmentOrderFromPart;
        protected string _cEquipmentOrderJoinPart;
        protected string _cEquipmentAdditionOrderFromPart;
        protected string _cEquipmentAdditionOrderJoinPart;
        protected string cOrderEquipmentAccumulatedQuery;
        protected string cAdditionOrderEquipmentAccumulatedQuery;
        protected string _cEquipmentAccumulatedSelectPart1;
        protected string _cEquipmentAccumulatedSelectPart2;
        protected string _cEquipmentAccumulatedSelectPart3;
        protected string _cEquipmentAccumulatedFromPart;
        protected string _cEquipmentAccumulatedGroupOrderPart;
        /// <summary>
        /// GetEquipmentWithFilter reads Orders keyed by the row's order id cast to uint.
        /// </summary>
        protected Vo.Library.HashMap oTenders;
		protected Vo.Library.HashMap oAgreements;
		protected Vo.Library.HashMap oOrders;
		protected Vo.Library.HashMap oSuppliers;

        #endregion Data

        #region Properties

        /// <summary>
        /// Returns a complete query whose only parameter is the order id; the grouping and ordering
        /// is already appended, so callers cannot add conditions.
        /// </summary>
        public virtual string AdditionOrderAccumulatedQuery
        {
            get
            {
                return cAdditionOrderEquipmentAccumulatedQuery + _cEquipmentAccumulatedGroupOrderPart;
            }
        }

		public virtual Vo.Library.HashMap Agreements
        {
            get
            {
                return oAgreements;
            }
        }

        /// <summary>
        /// Reads the options once and keeps them. A failed query returns a new empty array and
        /// leaves the cache unset, so the next read tries again. An empty table also leaves the
        /// cache empty, and Empty then sends every later read back to the database.
        /// </summary>
        public virtual Vulcan.__Array ConsignationEquipmentStatusOptions
        {
            get
            {
                Vulcan.__Array result;
                if (VulcanRTFuncs.Functions.Empty(aConsignationEquipmentStatusOptions) == false)
                {
                    result = aConsignationEquipmentStatusOptions;
                }
                else
                {
                    Vo.Library.SQLQuery oQuery;
                    oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT status FROM consignation_equipment_status_option ORDER BY position ASC", new Vulcan.__Array(new Vulcan.__Usual[0]), false);
                    if (oQuery.Success == false)
                    {
                        oQuery.Close();
                        result = new Vulcan.__Array(new __Usual[0]);
                    }
                    else
                    {
                        aConsignationEquipmentStatusOptions = new Vulcan.__Array(new __Usual[0]);
                        for (; oQuery.EOF == false; oQuery.Skip(1))
                        {
                            VulcanRTFuncs.Functions.AAdd(aConsignationEquipmentStatusOptions, oQuery.FieldGetByName("status"));
                        }
                        oQuery.Close();
                        result = aConsignationEquipmentStatusOptions;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Loads on demand through LoadConsignationOrderStatus, which returns at once when the
        /// options are already filled.
        /// </summary>
        public virtual Vulcan.__Array ConsignationOrderStatusTypes
        {
            get
            {
                /*
                 **	CConsignationManager:ConsignationOrderStatusTypes()
                 */
                Vulcan.__Array result;
                if (VulcanRTFuncs.Functions.Empty(aConsignationOrderStatusOptions))
                {
                    LoadConsignationOrderStatus();
                }
                result = aConsignationOrderStatusOptions;
                return result;
            }
        }

		public virtual string EquipmentAdditionOrderQuery
        {
            get
            {
                return cEquipmentAdditionOrderQuery;
            }
        }

		public virtual string EquipmentOrderQuery
        {
            get
            {
                return cEquipmentOrderQuery;
            }
        }

        /// <summary>
        /// Both search variants share one column list, which lets GetEquipmentWithFilter join them
        /// with UNION ALL.
        /// </summary>
        public virtual string EquipmentOrderSearchQuery
        {
            get
            {
                return cEquipmentOrderSearchQuery;
            }
        }

        public virtual string EquipmentAdditionOrderSearchQuery
        {
            get
            {
                return cEquipmentAdditionOrderSearchQuery;
            }
        }

        public virtual string OrderAccumulatedQuery
        {
            get
            {
                return cOrderEquipmentAccumulatedQuery + _cEquipmentAccumulatedGroupOrderPart;
            }
        }

		public virtual Vo.Library.HashMap Orders
        {
            get
            {
                return oOrders;
            }
        }

        /// <summary>
        /// Same as SingleOrderAccumulatedQuery, but over addition order occurrences.
        /// </summary>
        public virtual string SingleAdditionOrderAccumulatedQuery
        {
            get
            {
                return cAdditionOrderEquipmentAccumulatedQuery + " AND oa.offered_article_id=?" + _cEquipmentAccumulatedGroupOrderPart;
            }
        }

		/// <summary>
		/// Puts the offered article placeholder after the order's, so the parameters are the order
		/// id and then the offered article id.
		/// </summary>
		public virtual string SingleOrderAccumulatedQuery
        {
            get
            {
                return cOrderEquipmentAccumulatedQuery + " AND oa.offered_article_id=?" + _cEquipmentAccumulatedGroupOrderPart;
            }
        }

        public virtual Vo.Library.HashMap Suppliers
        {
            get
            {
                return oSuppliers;
            }
        }

		public virtual Vo.Library.HashMap Tenders
        {
            get
            {
                return oTenders;
            }
        }

        #endregion Properties

		#region Methods

        /// <summary>
        /// Walks oQuery from its current row to EOF and builds one accumulated item per row; the
        /// query is left open for the caller. Each row gets its own TenderArticle, named from the
        /// art.* columns, and its own OfferedArticle, filled from the oa columns, before the item
        /// loads its sums from the same row.
        /// </summary>
        public virtual Vulcan.__Array BuildAccumulated(Vo.Library.SQLQuery oQuery, Order oOrder)
        {
            Vulcan.__Array aItemsAccumulated;

            /*
             **	CConsignationManager:BuildAccumulated()
             **  Builds resulting records from the SQLQuery oQuery
             */
            ConsignationOrderEquipmentAccumulated oItemAccumulated;
            TenderArticle oArticle;
            OfferedArticle oOfferedArticle;
            aItemsAccumulated = new Vulcan.__Array(new __Usual[0]);
            for (; oQuery.EOF == false; oQuery.Skip(1))
            {
                // The tender and the offer come from oOrder's agreement, so every row is built as
                // part of that order.
                oArticle = new Torvoza.Galtenix.Classes.TenderArticle(oProject, oQuery, oOrder.Agreement.Tender, false);
                oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
                oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
                oOfferedArticle = new Torvoza.Galtenix.Classes.OfferedArticle(checked((int)oQuery.FieldGetByName("offered_article_id")), oProject, oOrder.Agreement.Offer, oArticle);
                oOfferedArticle.ModelNo = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_no"));
                oOfferedArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_name"));
                oOfferedArticle.ModelName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_model"));
                oOfferedArticle.Fabricate = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("fabricate"));
                oOfferedArticle.ManufacturerName = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("manufacturer_name"));
                oOfferedArticle.PartOfArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("part_of_func_no"));
                oItemAccumulated = new Torvoza.Galtenix.Classes.ConsignationOrderEquipmentAccumulated(oOfferedArticle, oOrder, oProject);
                oItemAccumulated.Load(oQuery);
                VulcanRTFuncs.Functions.AAdd(aItemsAccumulated, __Usual.op_Implicit(oItemAccumulated));
            }
            return aItemsAccumulated;
        }

        /// <summary>
        /// Finds cType among the {type, statuses} pairs and returns the pair at that 1-based
        /// position, hence nPos - 1; a type that is not found gives an empty array. This method
        /// does not load the options, so call ConsignationOrderStatusTypes or
        /// LoadConsignationOrderStatus first.
        /// </summary>
        public virtual Vulcan.__Array GetConsignationOrderStatusOption(string cType)
        {
            Vulcan.__Array result;
            int nPos = (int)VulcanRTFuncs.Functions.AScanExact(aConsignationOrderStatusOptions, cType);
            if ((nPos != 0))
            {
                result = (Vulcan.__Array)aConsignationOrderStatusOptions.__GetElement(nPos - 1);
            }
            else
            {
                result = new Vulcan.__Array(new __Usual[0]);
            }
            return result;
        }

        /// <summary>
        /// Builds one {type, statuses} pair for each run of rows with the same type. For rows
        /// (A,x), (A,y), (B,z), the first row opens A with {x}, the second makes {x,y}, and the
        /// third stores {A,{x,y}} and opens B with {z}; after the loop, {B,{z}} is stored. A type
        /// whose rows are not adjacent gets more than one pair.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void LoadConsignationOrderStatus(params __Usual[] a)
        {
            string cType = "";
            Vo.Library.SQLQuery oQuery;
            Vulcan.__Array aType = new Vulcan.__Array(new __Usual[0]);
            if (VulcanRTFuncs.Functions.Empty(aConsignationOrderStatusOptions) == false)
            {
                return;
            }
            oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM consignation_order_status_option o JOIN consignation_order_status_type t USING (type) ORDER BY t.position, o.position", null, false);
            if (oQuery.Success == true)
            {
                for (; !(oQuery.EOF == true); oQuery.Skip(1))
                {
                    if (global::Library.Functions.StrEquals(cType, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"))))
                    {
                        VulcanRTFuncs.Functions.AAdd(aType, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status")));
                    }
                    else
                    {
                        // The starting type is empty, which marks that no group is open yet, so
                        // the first row stores nothing.
                        if (VulcanRTFuncs.Functions.Empty(cType) == false)
                        {
                            VulcanRTFuncs.Functions.AAdd(aConsignationOrderStatusOptions, new Vulcan.__Array(new __Usual[] { cType, aType }));
                        }
                        cType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
                        aType = new Vulcan.__Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status")) });
                    }
                }
                // Stores the last group, which the loop leaves open.
                if (VulcanRTFuncs.Functions.Empty(cType) == false)
                {
                    VulcanRTFuncs.Functions.AAdd(aConsignationOrderStatusOptions, new Vulcan.__Array(new __Usual[] { cType, aType }));
                }
            }
            oQuery.Close();
        }

        /// <summary>
        /// Runs the filter over the equipment of locked orders and addition orders and returns one
        /// item per row; a failed query returns an empty array.
        /// </summary>
        public virtual Vulcan.__Array GetEquipmentWithFilter(Torvoza.Galtenix.Classes.ConsignationEquipmentFilter oFilter)
        {
            Vulcan.__Array result;
            string cQuery = "";
            string cWhere = "";
            Vo.Library.SQLQuery oQuery;
            ConsignationOrderEquipment oItem;
            Vulcan.__Array aItems = new Vulcan.__Array(new __Usual[0]);
            Room oRoom;
            ConsignationManager oCManager;
            Vo.Library.HashMap oOrderMap;
            Order oOrder;
            Vo.Library.HashMap oArticleMap = new Vo.Library.HashMap(new __Usual[0]);
            TenderArticle oArticle;
            OfferedArticle oOfferedArticle;
            string cFilterActivity = "";
            // The orders come from the project's ConsignationManager, so its Orders map must hold
            // every order a row can name.
            oCManager = (Torvoza.Galtenix.Classes.ConsignationManager)(this.oProject.ConsignationManager);
            oOrderMap = oCManager.Orders;
            cQuery = oCManager.EquipmentOrderSearchQuery;
            // Build fills the filter's condition and parameters, which GetQuery and GetParams then
            // return.
            oFilter.Build();
            cWhere = oFilter.GetQuery();
            if (VulcanRTFuncs.Functions.Empty(cWhere) == false)
            {
                // For filter text X the condition becomes " WHERE o.locked IS TRUE AND (X)"; the
                // brackets keep any OR inside X from bypassing the locked test.
                cFilterActivity = cFilterActivity + (" WHERE o.locked IS TRUE AND (" + cWhere + ")");
            }
            else
            {
                cFilterActivity = cFilterActivity + " WHERE o.locked IS TRUE";
            }
            cQuery = cQuery + cFilterActivity;
            // Both halves of the UNION ALL get the same condition, and the final ORDER BY sorts
            // the combined rows by output column names.
            cQuery = cQuery + " UNION ALL ";
            cQuery = cQuery + oCManager.EquipmentAdditionOrderSearchQuery;
            cQuery = cQuery + cFilterActivity;
            cQuery = cQuery + " ORDER BY article_func_no, room_func_no, article_individual_no ";
            // The condition's placeholders occur once in each half, so the parameters are passed
            // twice: {A, B} becomes {A, B, A, B}.
            oQuery = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, global::Library.Functions.ArrayMerge(oFilter.GetParams(), oFilter.GetParams()));
            if (oQuery.Success == false)
            {
                oQuery.Close();
                result = aItems;
            }
            else
            {
                for (; oQuery.EOF == false; oQuery.Skip(1))
                {
                    // A row whose order is missing from the map shows an error box and is skipped,
                    // and the loop continues.
                    if (oOrderMap.ContainsKey((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_id"))) == false)
                    {
                        new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, "ORDER NOT FOUND IN HASHMAP: " + VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("order_id"))).Show();
                    }
                    else
                    {
                        oOrder = (Torvoza.Galtenix.Classes.Order)Vulcan.__Usual.ToObject(oOrderMap.Get((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_id"))));
                        // Uses the offered article in oArticleMap when its id is there; otherwise
                        // it builds a TenderArticle and an OfferedArticle from the row.
                        if (oArticleMap.ContainsKey((uint)oQuery.FieldGetByName("offered_article_id")))
                        {
                            oOfferedArticle = (Torvoza.Galtenix.Classes.OfferedArticle)Vulcan.__Usual.ToObject(oArticleMap.Get((uint)oQuery.FieldGetByName("offered_article_id")));
                        }
                        else
                        {
                            oArticle = new Torvoza.Galtenix.Classes.TenderArticle(oProject, oQuery, oOrder.Agreement.Tender, false);
                            oArticle.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("planned_article_name"));
                            oArticle.ArticleNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"));
                            oArticle._BimID = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("bim_id"));
                            oOfferedArticle = new Torvoza.Galtenix.Classes.OfferedArticle(checked((int)oQuery.FieldGetByName("offered_article_id")), oProject, oOrder.Agreement.Offer, oArticle);
                            oOfferedArticle.Load(oQuery);
                            oOfferedArticle.HasChanged = false;
                        }
                        // A new Room is built for each row and filled from the r columns.
                        oRoom = new Torvoza.Galtenix.Classes.Room(checked((int)oQuery.FieldGetByName("room_id")), oProject, oQuery, false);
                        oRoom.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                        oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
                        oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
                        oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
                        // The item reads its own values from the same row, and its Order is then
                        // set to the one found in the map.
                        oItem = new Torvoza.Galtenix.Classes.ConsignationOrderEquipment(oOfferedArticle, oRoom, oProject, oQuery);
                        oItem.Order = oOrder;
                        VulcanRTFuncs.Functions.AAdd(aItems, __Usual.op_Implicit(oItem));
                    }
                }
                oQuery.Close();
                result = aItems;
            }

            return result;
        }
        
        public virtual void PrintLabels(Vulcan.__Array a, Vulcan.VO.Window oWindow)
        {
            /*
             **	CConsignationManager:PrintLabels()
             */
        }

        #endregion Methods
    }
}
