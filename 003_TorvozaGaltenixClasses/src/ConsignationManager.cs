using System.Linq;
using System.Runtime.InteropServices;

using Vo.Library;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// Holds the consignation SQL fragments, lookup maps and cached status option lists used to
	/// load consigned equipment.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationManager : OldManager
	{
		public ConsignationManager(Project oProject) : base(oProject)
		{
		}


        #region Data
        
        protected Vulcan.__Array aConsignationEquipmentStatusOptions;
		protected Vulcan.__Array aConsignationOrderStatusOptions;
		protected string cEquipmentOrderQuery;
		protected string cEquipmentAdditionOrderQuery;
		protected string cEquipmentOrderSearchQuery;
		protected string cEquipmentAdditionOrderSearchQuery;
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
        protected Vo.Library.HashMap oTenders;
		protected Vo.Library.HashMap oAgreements;
		protected Vo.Library.HashMap oOrders;
		protected Vo.Library.HashMap oSuppliers;

        #endregion Data

        #region Properties

        public virtual string AdditionOrderAccumulatedQuery
        {
            get
            {
                string result = cAdditionOrderEquipmentAccumulatedQuery + _cEquipmentAccumulatedGroupOrderPart;
                return result;
            }
        }

		public virtual Vo.Library.HashMap Agreements
        {
            get
            {
                Vo.Library.HashMap result = oAgreements;
                return result;
            }
        }

        /// <summary>
        /// Loaded once and cached. A failed query returns a fresh empty array without caching, so
        /// the next call retries; an empty result set also stays empty and is queried again each
        /// time.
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

        public virtual Vulcan.__Array ConsignationOrderStatusTypes
        {
            get
            {
                /*
                 **	CConsignationManager:ConsignationOrderStatusTypes()
                 */
                Vulcan.__Array result;
                // Lazily filled; an empty result from the database leaves it empty, so every
                // access triggers a reload attempt.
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
                string result = cEquipmentAdditionOrderQuery;
                return result;
            }
        }

		public virtual string EquipmentOrderQuery
        {
            get
            {
                string result = cEquipmentOrderQuery;
                return result;
            }
        }

        public virtual string EquipmentOrderSearchQuery
        {
            get
            {
                string result = cEquipmentOrderSearchQuery;
                return result;
            }
        }

        public virtual string EquipmentAdditionOrderSearchQuery
        {
            get
            {
                string result = cEquipmentAdditionOrderSearchQuery;
                return result;
            }
        }

        public virtual string OrderAccumulatedQuery
        {
            get
            {
                string result = cOrderEquipmentAccumulatedQuery + _cEquipmentAccumulatedGroupOrderPart;
                return result;
            }
        }

		public virtual Vo.Library.HashMap Orders
        {
            get
            {
                Vo.Library.HashMap result = oOrders;
                return result;
            }
        }

        /// <summary>
        /// Same query as AdditionOrderAccumulatedQuery limited to one offered article; the extra ?
        /// must be supplied after the base query's own parameters.
        /// </summary>
        public virtual string SingleAdditionOrderAccumulatedQuery
        {
            get
            {
                string result = cAdditionOrderEquipmentAccumulatedQuery + " AND oa.offered_article_id=?" + _cEquipmentAccumulatedGroupOrderPart;
                return result;
            }
        }

		public virtual string SingleOrderAccumulatedQuery
        {
            get
            {
                string result = cOrderEquipmentAccumulatedQuery + " AND oa.offered_article_id=?" + _cEquipmentAccumulatedGroupOrderPart;
                return result;
            }
        }

        public virtual Vo.Library.HashMap Suppliers
        {
            get
            {
                Vo.Library.HashMap result = oSuppliers;
                return result;
            }
        }

		public virtual Vo.Library.HashMap Tenders
        {
            get
            {
                Vo.Library.HashMap result = oTenders;
                return result;
            }
        }

        #endregion Properties

		#region Methods

        /// <summary>
        /// Builds one accumulated record per row of oQuery, consuming the query up to EOF; the
        /// caller is left to close it.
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
        /// Looks up the {type, statuses} pair for cType. Returns an empty array when not found,
        /// including when the status list was never loaded.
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
        /// Groups status rows into {type, {status, ...}} pairs. It depends on the ORDER BY keeping
        /// each type's rows together; a type split across non-adjacent rows would produce duplicate
        /// groups.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void LoadConsignationOrderStatus(params __Usual[] a)
        {
            string cType = "";
            Vo.Library.SQLQuery oQuery;
            Vulcan.__Array aType = new Vulcan.__Array(new __Usual[0]);
            // Already loaded; returning here keeps repeated calls from appending the same groups
            // again.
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
                        // Flushes the previous group on a type change; the first row has no
                        // previous group because cType starts empty.
                        if (VulcanRTFuncs.Functions.Empty(cType) == false)
                        {
                            VulcanRTFuncs.Functions.AAdd(aConsignationOrderStatusOptions, new Vulcan.__Array(new __Usual[] { cType, aType }));
                        }
                        cType = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type"));
                        aType = new Vulcan.__Array(new __Usual[] { global::Library.Functions.FromDBToString(oQuery.FieldGetByName("status")) });
                    }
                }
                // The last group has no following type change, so it is flushed here after the
                // loop.
                if (VulcanRTFuncs.Functions.Empty(cType) == false)
                {
                    VulcanRTFuncs.Functions.AAdd(aConsignationOrderStatusOptions, new Vulcan.__Array(new __Usual[] { cType, aType }));
                }
            }
            oQuery.Close();
        }

        /// <summary>
        /// Searches equipment in both orders and additional orders with the same filter, restricted
        /// to locked orders, and returns ConsignationOrderEquipment items sorted by article, room
        /// and individual number.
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
            oCManager = (Torvoza.Galtenix.Classes.ConsignationManager)(this.oProject.ConsignationManager);
            oOrderMap = oCManager.Orders;
            cQuery = oCManager.EquipmentOrderSearchQuery;
            oFilter.Build();
            cWhere = oFilter.GetQuery();
            if (VulcanRTFuncs.Functions.Empty(cWhere) == false)
            {
                // The same condition text is appended to both halves of the UNION ALL, so its
                // placeholders appear twice.
                cFilterActivity = cFilterActivity + (" WHERE o.locked IS TRUE AND (" + cWhere + ")");
            }
            else
            {
                cFilterActivity = cFilterActivity + " WHERE o.locked IS TRUE";
            }
            cQuery = cQuery + cFilterActivity;
            cQuery = cQuery + " UNION ALL ";
            cQuery = cQuery + oCManager.EquipmentAdditionOrderSearchQuery;
            cQuery = cQuery + cFilterActivity;
            cQuery = cQuery + " ORDER BY article_func_no, room_func_no, article_individual_no ";
            // Parameters are passed twice, once for each half of the UNION ALL, in the same order
            // as the repeated condition text.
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
                    // Rows whose order is not in the manager's order map are reported in an error
                    // box and skipped instead of aborting the search.
                    if (oOrderMap.ContainsKey((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_id"))) == false)
                    {
                        new Vulcan.VO.ErrorBox(Vulcan.__Usual._NIL, "ORDER NOT FOUND IN HASHMAP: " + VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("order_id"))).Show();
                    }
                    else
                    {
                        oOrder = (Torvoza.Galtenix.Classes.Order)Vulcan.__Usual.ToObject(oOrderMap.Get((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("order_id"))));
                        // oArticleMap is checked here but nothing adds to it in this method, so
                        // each row builds its own offered article.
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
                            // Marks the article as unchanged after loading it from the row, so
                            // building it here does not count as an edit.
                            oOfferedArticle.HasChanged = false;
                        }
                        oRoom = new Torvoza.Galtenix.Classes.Room(checked((int)oQuery.FieldGetByName("room_id")), oProject, oQuery, false);
                        oRoom.Name = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name"));
                        oRoom.RoomFunctionNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("room_func_no"));
                        oRoom.ArcitectNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("arcitect_no"));
                        oRoom.UserRoomNumber = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("user_room_no"));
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
