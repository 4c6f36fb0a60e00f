/*
 * After the base quantity columns, reads AreaValue as a nullable decimal and converts it to
 * IfcAreaMeasure.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcQuantityArea : IfcPhysicalSimpleQuantity
	{
		public IfcAreaMeasure AreaValue
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.AreaValue = (IfcAreaMeasure)row.Field<decimal?>("AreaValue");
		}
	}
}
