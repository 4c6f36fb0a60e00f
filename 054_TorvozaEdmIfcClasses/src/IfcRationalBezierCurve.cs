/*
 * Adds the WeightsData aggregate of nullable decimals to a Bezier curve. The key is resolved
 * through ObjectStore during loading, and the getter returns null when that column was DBNull.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRationalBezierCurve : IfcBezierCurve
	{
		private EdmAggregate<decimal?> aggWeightsData;
		public EdmAggregate<decimal?> WeightsData
		{
			get
			{
				if (this.aggWeightsData != null)
				{
					return ObjectStore.Get<EdmAggregate<decimal?>>(this.aggWeightsData);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			int? num = row.Field<int?>("WeightsData");
			if (num.HasValue)
			{
				this.aggWeightsData = ObjectStore.Get<EdmAggregate<decimal?>>(num.Value, false);
			}
		}
	}
}
