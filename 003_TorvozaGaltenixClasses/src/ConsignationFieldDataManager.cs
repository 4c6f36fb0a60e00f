/*
 * Reads an order's field data for flags whose placement matches 'order' or begins with
 * 'consignation' (ILIKE, so case is ignored), reusing OrderFieldDataManager's _Get with this
 * query.
 */
using System.Runtime.InteropServices;

using Vo.Library;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class ConsignationFieldDataManager : OrderFieldDataManager
	{
		public ConsignationFieldDataManager(Project oProject) : base(oProject)
		{
		}


		
		public override Vulcan.__Array Get(string cFlagNo)
        {
            Vulcan.__Array aReturn;
            /*
             **	ConsignationFieldDataManager
             */
            Order oOrder;
            // Casts the inherited oItem to Order, so this manager must be given an Order. Its
            // tender, agreement and order ids fill the three placeholders in that order.
            oOrder = (Order)(this.oItem);
            aReturn = base._Get(cFlagNo, "SELECT d.*, f.type FROM order_data d NATURAL JOIN purchase_field f JOIN purchase_flag flag USING (flag_no) WHERE (flag.placement ILIKE 'consignation%' OR flag.placement ILIKE 'order') AND tender_id=? AND agreement_id=? AND order_id=? ORDER BY flag_no, group_no, group_element_no, field_no", new Vulcan.__Array(new Vulcan.__Usual[] { oOrder.TenderId, oOrder.AgreementId, oOrder.ID }));
            return aReturn;
        }
	}
}
