/*
 * Loads a planar extent's two sizes from nullable decimal columns after the base geometric item
 * columns. DBNull in either column gives null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPlanarExtent : IfcGeometricRepresentationItem
  {
    public IfcLengthMeasure SizeInX { get; private set; }
    public IfcLengthMeasure SizeInY { get; private set; }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.SizeInX = row.Field<decimal?>("SizeInX");
      this.SizeInY = row.Field<decimal?>("SizeInY");
    }
  }
}
