/*
 * Reads CountValue as a nullable decimal, not an integer, and converts it to IfcCountMeasure after
 * the base columns.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcQuantityCount : IfcPhysicalSimpleQuantity
	{
		public IfcCountMeasure CountValue
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.CountValue = (IfcCountMeasure)row.Field<decimal?>("CountValue");
		}
	}
}
