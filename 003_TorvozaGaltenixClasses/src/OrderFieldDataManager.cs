/*
 * Manages field data for the current order item. Both Create overloads build an OrderFieldData for
 * the manager's item and pass it through _Append, while Get loads the order's stored values for a
 * flag.
 */
using Vulcan;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
    public class OrderFieldDataManager : FieldDataManager
    {
        public OrderFieldDataManager(Project oProject)
            : base(oProject)
        {
        }

        public override DynamicFieldData Create(Vo.Library.SQLQuery oQuery)
        {
            DynamicFieldData oDynFieldData;

            oDynFieldData = _Append(new OrderFieldData(oQuery, oProject, oItem) as DynamicFieldData);

            return oDynFieldData;
        }

        public override DynamicFieldData Create(Domain.DynGui.FieldCache oFieldCache)
        {
            DynamicFieldData oDynFieldData;

            oDynFieldData = _Append(new OrderFieldData(oFieldCache, oProject, oItem) as DynamicFieldData);

            return oDynFieldData;
        }

        public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aRes;

            Order oOrder = (Order)oItem;
            // Rows whose flag placement starts with 'consignation', in any letter case, are left
            // out. The three placeholders take the order's tender, agreement and order IDs in that
            // order, and rows are sorted by flag, group, element and field number.
            aRes = _Get(cFlagNo, "SELECT d.*, f.type FROM order_data d NATURAL JOIN purchase_field f JOIN purchase_flag flag USING (flag_no) " +
                "WHERE flag.placement NOT ILIKE 'consignation%' AND tender_id=? AND agreement_id=? AND order_id=? " +
                "ORDER BY flag_no, group_no, group_element_no, field_no",
                new Vulcan.__Array(new Vulcan.__Usual[] { oOrder.TenderId, oOrder.AgreementId, oOrder.ID }));

            return aRes;
        }

        public override bool MarkElements
        {
            get
            {
                // Fixed at false for order field data, whatever the item.
                return false;
            }
        }
    }
}
