/*
 * Adds an angle and an axis placement to what the swept area solid base reads. The angle decimal
 * is cast to its measure type, and the axis is fetched from ObjectStore or left null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRevolvedAreaSolid : IfcSweptAreaSolid
  {
    private IfcAxis1Placement refAxis;

    public IfcPlaneAngleMeasure Angle { get; private set; }

    public IfcAxis1Placement Axis
    {
      get { return refAxis == null ? null : ObjectStore.Get<IfcAxis1Placement>(refAxis); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      Angle = (IfcPlaneAngleMeasure)row.Field<decimal?>("Angle");
      int? _refAxis = row.Field<int?>("Axis");
      if (_refAxis.HasValue)
        refAxis = ObjectStore.Get<IfcAxis1Placement>(_refAxis.Value, false);
    }
  }
}
