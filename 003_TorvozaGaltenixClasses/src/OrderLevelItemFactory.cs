/*
 * Turns order rows into Order level items: Query lists the project's orders, and Create builds one
 * Order from each row it is given.
 */
using Vulcan;

using Torvoza.Galtenix.Library;
using Library;
namespace Torvoza.Galtenix.Classes
{
    public class OrderLevelItemFactory : LevelItemFactory
    {
        #region LevelItemFactory implementation

        override public LevelItem Create(Vo.Library.SQLQuery oQuery, Project oProject)
        {
            // An empty query yields null instead of an item.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
                return null;

            LevelItem oOrder = new Order(
                oQuery.FieldGetByName("order_id"),
                oQuery.FieldGetByName("no").FromDBToString(),
                oQuery.FieldGetByName("name").FromDBToString(),
                oQuery.FieldGetByName("agreement_id"),
                oQuery.FieldGetByName("tender_id"),
                oProject);

            return oOrder;
        }

        override public string Query
        {
            get
            {
                                
                // The single placeholder takes the project ID. An order with a
                // tender_addition_order row matching on all three keys is left out, and results
                // are sorted by number, then name.
                string cQuery = "SELECT o.order_id, o.agreement_id, o.tender_id, o.name, o.no " +
                "FROM tender_order o JOIN tender USING (tender_id) WHERE project_id =? " +
                    "AND NOT EXISTS (SELECT * FROM tender_addition_order ao WHERE o.order_id=ao.order_id AND o.tender_id=ao.tender_id AND o.agreement_id=ao.agreement_id ) " +
                "ORDER BY o.no, o.name";

                return cQuery;
            }
        }
        #endregion
    }
}
