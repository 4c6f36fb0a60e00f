/*
 * Field data bound to an order. InitializeSettings confirms the item is an order, then fills the
 * key parameters and data table that the base class works from.
 */
namespace Torvoza.Galtenix.Classes
{
    public class OrderFieldData : DynamicFieldData
    {
        /// <summary>
        /// Rows built from a query are tied to the project's tender window cache.
        /// </summary>
        public OrderFieldData(Vo.Library.SQLQuery oQuery, Project oProject, DBItem oItem)
            : base(oQuery, oProject, oItem, oProject.TenderWindowCache)
        {
        }

        public OrderFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem)
            : base(oFC, oProject, oItem)
        {
        }

        public override void InitializeSettings(DBItem oItem)
        {
            // For any item that _CheckItem rejects, the key settings are left as they were.
            if (!_CheckItem(oItem, new Vulcan.__Symbol("ORDER")))
            {
                return;
            }
            
            Order oOrder = (Order)oItem;

            // Names and values pair up by position: tender_id takes TenderId, agreement_id takes
            // AgreementId and order_id takes the order's own ID.
            aIdParams = new Vulcan.__Array(new Vulcan.__Usual[] { "tender_id", "agreement_id", "order_id" });
            aIdValues = new Vulcan.__Array(new Vulcan.__Usual[] { oOrder.TenderId, oOrder.AgreementId, oOrder.ID });
            cDataTable = "order_data";
        }
    }
}
