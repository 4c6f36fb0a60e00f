/*
 * Turns rows from a query into consignation order items and links each one under its agreement and
 * tender. Tender, agreement, supplier and order objects are shared through the consignation
 * manager's hash maps, so rows for the same tender or agreement attach to a single object. Query
 * builds the SELECT that feeds Create, with one subquery column per order status type, and Create
 * reads those columns back as status_1, status_2 and so on in the same order. SetFilter stores a
 * WHERE fragment in cWhere and its parameters in aExtraParams, and Query appends that fragment, so
 * SetFilter must be called before Query is read for the filter to take effect.
 */
#pragma warning disable 1591

namespace Torvoza.Galtenix.Classes
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    public class ConsignationOrderLevelItemFactory : LevelItemFactory
    {

        /// <summary>
        /// Null until SetFilter runs, and string concatenation in Query treats null as empty, so no
        /// extra condition is added.
        /// </summary>
        protected string cWhere;

        /// <summary>
        /// Returns null for an empty query. When the order_id is already in the order hash, the
        /// cached order is returned at once and nothing else in the row is read.
        /// </summary>
        public override LevelItem Create(Vo.Library.SQLQuery oQuery, Project oProject)
        {
            Tender oTender = null;

            Agreement oAgreement = null;

            LevelItem oOrder;

            if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oQuery)))
            {
                oOrder = null;
                return oOrder;
            }
            ConsignationManager oManager = (ConsignationManager)this.oProject.ConsignationManager;
				
            // The status types have to be loaded here because they are read near the end to fill
            // each order's statuses.
            oManager.LoadConsignationOrderStatus(new Vulcan.__Usual[0]);

            Vulcan.__Array cOrderStatusTypes;

            uint ul;
            uint ukLen;

            // initialize variables

            Vo.Library.HashMap oHashTender = oManager.Tenders;

            Vo.Library.HashMap oHashAgreement = oManager.Agreements;

            Vo.Library.HashMap oHashOrder = oManager.Orders;

            Vo.Library.HashMap oHashSupplier = oManager.Suppliers;

            // check hashes for items

            if (oHashOrder.ContainsKey((uint)oQuery.FieldGetByName("order_id")))
            {
                // An order seen before is returned unchanged, so its dates, comments and statuses
                // are not refreshed from this row.
                oOrder = (LevelItem)Vulcan.__Usual.ToObject(oHashOrder.Get((uint)oQuery.FieldGetByName("order_id")));
                return oOrder;
            }
            // A cached agreement takes priority and supplies its own Tender, so the row's
            // tender_id is only looked up when no agreement matches.
            if (oHashAgreement.ContainsKey((uint)oQuery.FieldGetByName("agreement_id")))
            {
                oAgreement = (Agreement)Vulcan.__Usual.ToObject(oHashAgreement.Get((uint)oQuery.FieldGetByName("agreement_id")));
                oTender = oAgreement.Tender;
            }
            else if (oHashTender.ContainsKey((uint)oQuery.FieldGetByName("tender_id")))
            {
                oTender = (Tender)Vulcan.__Usual.ToObject(oHashTender.Get((uint)oQuery.FieldGetByName("tender_id")));
            }

            // create hierarchy instances
            if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oTender)))
            {
                // Reached only when neither the agreement nor the tender hash gave a tender, and
                // the new tender is cached under tender_id.
                oTender = new Tender(new Vulcan.__Usual[] { oQuery.FieldGetByName("tender_id"), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_name")), (Vulcan.__Usual)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_structure_id")), new Vulcan.__Usual(oProject), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("tender_no")) });
                oHashTender.Put((uint)oQuery.FieldGetByName("tender_id"), new Vulcan.__Usual(oTender));
            }

            // With no cached agreement, an offer for the supplier is built, given a supplier, and
            // appended to the tender together with the new agreement.
            if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual(oAgreement)))
            {
                Offer oOffer = new Offer(new Vulcan.__Usual[] { (Vulcan.__Usual)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id")), (Vulcan.__Usual)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")), (Vulcan.__Usual)"", new Vulcan.__Usual(oProject), (Vulcan.__Usual)false });

                Supplier oSupplier;

                if (oHashSupplier.ContainsKey((uint)oQuery.FieldGetByName("supplier_id")))
                {
                    oSupplier = (Supplier)Vulcan.__Usual.ToObject(oHashSupplier.Get((uint)oQuery.FieldGetByName("supplier_id")));
                }
                else
                {
                    // A supplier not yet cached is built from the whole query row, which is why
                    // Query selects s.*.
                    oSupplier = new Supplier(new Vulcan.__Usual[] { new Vulcan.__Usual(oProject), Vulcan.__Usual._NIL, new Vulcan.__Usual(oQuery) });
                    oHashSupplier.Put((uint)oQuery.FieldGetByName("supplier_id"), new Vulcan.__Usual(oSupplier));
                }
                oOffer.Supplier = oSupplier;
                oTender.AppendChild(oOffer);
                oAgreement = new Agreement(new Vulcan.__Usual[] { (Vulcan.__Usual)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("agreement_id")), (Vulcan.__Usual)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("supplier_id")), (Vulcan.__Usual)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("tender_id")), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("agreement_no")), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("agreement_name")), new Vulcan.__Usual(oProject) });
                oAgreement.Offer = oOffer;
                oTender.AppendChild(oAgreement);
                // only try to put it when agreement doesn't exist
                oHashAgreement.Put((uint)global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("agreement_id")), new Vulcan.__Usual(oAgreement));
            }

            // The flag comes from the CASE in Query: it is true only when the LEFT JOIN found a
            // matching tender_addition_order row.
            if (global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("addition_order")))
            {
                oOrder = new AdditionOrder(new Vulcan.__Usual[] { oQuery.FieldGetByName("order_id"), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("order_no")), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("order_name")), oQuery.FieldGetByName("agreement_id"), oQuery.FieldGetByName("tender_id"), new Vulcan.__Usual(oProject) });
            }
            else
            {
                oOrder = new Order(new Vulcan.__Usual[] { oQuery.FieldGetByName("order_id"), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("order_no")), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("order_name")), oQuery.FieldGetByName("agreement_id"), oQuery.FieldGetByName("tender_id"), new Vulcan.__Usual(oProject) });
            }
            oAgreement.AppendChild(oOrder);
            // Both branches are cast to Order here, so an AdditionOrder must be an Order for this
            // line not to throw.
            Order typedOrder = (Order)oOrder;
            typedOrder.DeliveryDate = global::Library.Functions.FromDBToDate(new Vulcan.__Usual[] { oQuery.FieldGetByName("delivery_date") });
            typedOrder.Locked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("locked"));
            typedOrder.ConfirmedDeliveryDate = global::Library.Functions.FromDBToDate(new Vulcan.__Usual[] { oQuery.FieldGetByName("confirmed_delivery_date") });
            typedOrder.ReceivedDate = global::Library.Functions.FromDBToDate(new Vulcan.__Usual[] { oQuery.FieldGetByName("received_date") });
            typedOrder.ConsignationComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("consignation_comment"));
            typedOrder.ConsignationSupplierComment = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("supplier_comment"));
            cOrderStatusTypes = oManager.ConsignationOrderStatusTypes;
            ukLen = VulcanRTFuncs.Functions.ALen(cOrderStatusTypes);
            // The loop is 1-based to match the status_N column names, and it reads row ul-1,
            // column 0, as the type key. With three types, status_1 to status_3 are paired with
            // rows 0 to 2.
            for(ul = 1; ul <= ukLen; ul++)
            {
                typedOrder.SetStatus(new Vulcan.__Usual[] { cOrderStatusTypes.__GetElement(new int[] { (int)(ul - 1), 0 }), oQuery.FieldGetByName("status_" + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)ul)) });
            }
            // The flags are reset after loading so that values set from the database do not count
            // as user edits.
            typedOrder.StatusChanged = false;
            typedOrder.StatusLoaded = true;
            oOrder.IsEmpty = false;
            // The order is cached only after it has been fully filled, so a later row that hits
            // the hash gets the complete object.
            oOrder.HasChanged = false;
            // so we can find updates
            // store
            oHashOrder.Put((uint)oQuery.FieldGetByName("order_id"), new Vulcan.__Usual(oOrder));
            return oOrder;
        }

        /// <summary>
        /// The status columns are appended in the same order Create reads them. For example, two
        /// types produce status_1 and status_2 subqueries between the fixed columns and FROM.
        /// </summary>
        public override string Query
        {
            get
            {
		    	string sQuery;

			    string cQuery = "";

                    cQuery = "SELECT o.agreement_id AS agreement_id, o.order_id, o.no AS order_no, o.name AS order_name, o.locked, o.delivery_date, o.confirmed_delivery_date, o.received_date, o.consignation_comment, o.supplier_comment, t.name AS tender_name, t.tender_id, t.tender_no, t.tender_structure_id, s.*, a.no AS agreement_no, a.name AS agreement_name, CASE WHEN ao.order_id IS NOT NULL THEN TRUE ELSE FALSE END AS addition_order ";

                    ConsignationManager oManager = (ConsignationManager)this.oProject.ConsignationManager;

                    Vulcan.__Array cOrderStatusTypes = oManager.ConsignationOrderStatusTypes;

                    int iLen = (int)VulcanRTFuncs.Functions.ALen(cOrderStatusTypes);

                    for (int i = 1; i <= iLen; i++)
                    {
                        // Single quotes in a type name are doubled so the name stays inside its
                        // SQL literal, for example O'Neil becomes 'O''Neil'.
                        cQuery += ", (SELECT status FROM consignation_order_status_value WHERE order_id=o.order_id AND type='" + VulcanRTFuncs.Functions.AsString(cOrderStatusTypes.__GetElement(new int[] { i - 1, 0 })).Replace("'", "''") + "') AS status_" + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)i) + " ";
                    }

                    // Only locked orders are returned. The LEFT JOIN keeps orders that have no
                    // addition-order row, and those come back with addition_order FALSE.
                    cQuery += " FROM tender_order o JOIN tender t USING (tender_id) JOIN agreement a USING (agreement_id, tender_id) JOIN supplier s USING (supplier_id) LEFT JOIN tender_addition_order ao USING (order_id, tender_id, agreement_id) WHERE o.locked IS TRUE";
                    // cWhere starts with " AND " when set, so it extends the locked condition
                    // before the ORDER BY is added.
                    cQuery += this.cWhere;
                    cQuery += " ORDER BY o.no";

                    sQuery = cQuery;

                    return sQuery;
            }
        }

        /// <summary>
        /// Each call replaces the previous filter and its parameters instead of adding to them.
        /// </summary>
        public virtual void SetFilter(Vulcan.__Array aAttributes, string cFilter, bool lExact)
        {
            DbFilter oFilter;

            oFilter = new DbFilter();
            if (VulcanRTFuncs.Functions.Empty(cFilter))
            {
                // An empty filter becomes "*", which is then wrapped again when lExact is false,
                // giving "***".
                cFilter = "*";
            }
            if (!(lExact))
            {
                // Non-exact matching wraps the text in wildcards, for example "abc" becomes
                // "*abc*".
                cFilter = "*" + cFilter + "*";
            }
            oFilter.AddStringFilterMultiple(aAttributes, cFilter);
            // The attribute conditions are joined with OR, and the parameters that go with them
            // are stored in aExtraParams on the next line.
            this.cWhere = " AND " + oFilter.GetWhereClauseOR(new Vulcan.__Usual[0]);
            this.aExtraParams = oFilter.GetParams(new Vulcan.__Usual[0]);
        }

        #pragma warning restore 1591
        }
}
