/*
 * Reads a cone's height and bottom radius from decimal columns after the base primitive's columns,
 * converting each through the explicit IfcPositiveLengthMeasure cast.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRightCircularCone : IfcCsgPrimitive3D
  {
    public IfcPositiveLengthMeasure Height { get; private set; }

    public IfcPositiveLengthMeasure BottomRadius { get; private set; }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      Height = (IfcPositiveLengthMeasure)row.Field<decimal?>("Height");
      BottomRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("BottomRadius");
    }
  }
}
