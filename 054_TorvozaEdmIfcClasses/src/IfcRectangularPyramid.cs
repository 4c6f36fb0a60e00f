/*
 * Reads a rectangular pyramid's XLength, YLength and Height from nullable decimal columns, after
 * the base class loads its own. Each is converted to IfcPositiveLengthMeasure.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcRectangularPyramid : IfcCsgPrimitive3D
	{
		public IfcPositiveLengthMeasure XLength
		{
			get;
			private set;
		}

		public IfcPositiveLengthMeasure YLength
		{
			get;
			private set;
		}

		public IfcPositiveLengthMeasure Height
		{
			get;
			private set;
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.XLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("XLength");
			this.YLength = (IfcPositiveLengthMeasure)row.Field<decimal?>("YLength");
			this.Height = (IfcPositiveLengthMeasure)row.Field<decimal?>("Height");
		}
	}
}
