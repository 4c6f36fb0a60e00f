/*
 * Reads TimeValue as a nullable decimal and converts it to IfcTimeMeasure after the base columns.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcQuantityTime : IfcPhysicalSimpleQuantity
	{
		public IfcTimeMeasure TimeValue
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.TimeValue = (IfcTimeMeasure)row.Field<decimal?>("TimeValue");
		}
	}
}
