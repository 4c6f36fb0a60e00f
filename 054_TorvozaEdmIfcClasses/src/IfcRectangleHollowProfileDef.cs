/*
 * Extends the rectangle profile with a wall thickness and inner and outer fillet radii. Each is
 * read as a nullable decimal and converted to IfcPositiveLengthMeasure.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRectangleHollowProfileDef : IfcRectangleProfileDef
	{
		public IfcPositiveLengthMeasure WallThickness
		{
			get;
			private set;
		}

		public IfcPositiveLengthMeasure InnerFilletRadius
		{
			get;
			private set;
		}

		public IfcPositiveLengthMeasure OuterFilletRadius
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			// XDim and YDim are loaded first by this base call.
			base.LoadValues(row);
			this.WallThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WallThickness");
			this.InnerFilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("InnerFilletRadius");
			this.OuterFilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("OuterFilletRadius");
		}
	}
}
