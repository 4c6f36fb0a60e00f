/*
 * Opening element that keeps the aggregate of filling relationships named by the HasFillings key.
 * The aggregate is fetched from ObjectStore while loading and passed back to ObjectStore each time
 * HasFillings is read. A missing key gives null.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcOpeningElement : IfcFeatureElementSubtraction
	{
		private EdmAggregate<IfcRelFillsElement> invAggHasFillings = null;
		public EdmAggregate<IfcRelFillsElement> HasFillings
		{
			get
			{
				if (invAggHasFillings == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcRelFillsElement>>(invAggHasFillings);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			int? keyHasFillings = row.Field<int?>("HasFillings");
			if (keyHasFillings.HasValue) this.invAggHasFillings = ObjectStore.Get<EdmAggregate<IfcRelFillsElement>>(keyHasFillings.Value, false);
		}
	}
}
