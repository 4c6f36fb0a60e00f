/*
 * Builds AdditionOrder objects from rows of the Query SQL, which selects the addition orders of
 * every tender with the given project id. Create returns null when it is given an empty query.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Library;
using VulcanRTFuncs;

namespace Torvoza.Galtenix.Classes
{
	public class AdditionOrderLevelItemFactory: LevelItemFactory {

		public override LevelItem Create( SQLQuery oQuery, Project oProject )
		{
			AdditionOrder oCacheItem = null;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
				return null;
			// The ids are passed through as raw field values, while no and name go through
			// FromDBToString.
			oCacheItem = new AdditionOrder(
				oQuery.FieldGetByName("order_id"),
				global::Library.Functions.FromDBToString(oQuery.FieldGetByName("no")),
				global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
				oQuery.FieldGetByName("agreement_id"),
				oQuery.FieldGetByName("tender_id"),
				oProject
			);
			return oCacheItem;
		}

		public override  String Query
		{
			get { return "SELECT o.order_id, o.agreement_id, o.tender_id, o.name, o.no FROM tender_addition_order ao JOIN tender_order o USING (order_id, agreement_id, tender_id) JOIN tender USING (tender_id) WHERE project_id=?"; }
		}
	}
}
