/*
 * Reads WeightValue as a nullable decimal and converts it to IfcMassMeasure after the inherited
 * quantity columns.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcQuantityWeight : IfcPhysicalSimpleQuantity
	{
		public IfcMassMeasure WeightValue
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.WeightValue = (IfcMassMeasure)row.Field<decimal?>("WeightValue");
		}
	}
}
