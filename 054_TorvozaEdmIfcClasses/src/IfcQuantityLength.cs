/*
 * Converts the nullable decimal LengthValue column to IfcLengthMeasure once the inherited quantity
 * columns are loaded.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcQuantityLength : IfcPhysicalSimpleQuantity
	{
		public IfcLengthMeasure LengthValue
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.LengthValue = (IfcLengthMeasure)row.Field<decimal?>("LengthValue");
		}
	}
}
