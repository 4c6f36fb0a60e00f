/*
 * Loads the rectangle's XDim and YDim from nullable decimal columns as IfcPositiveLengthMeasure
 * values. IfcRectangleHollowProfileDef builds on this load.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRectangleProfileDef : IfcParameterizedProfileDef
	{
		public IfcPositiveLengthMeasure XDim
		{
			get;
			private set;
		}

		public IfcPositiveLengthMeasure YDim
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.XDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("XDim");
			this.YDim = (IfcPositiveLengthMeasure)row.Field<decimal?>("YDim");
		}
	}
}
