/*
 * Adds a third axis direction to the base operator. It is cached, loaded and resolved the same way
 * as Axis1 and Axis2.
 */
using Ifc.Base;
using System.Data;

namespace Ifc.Base.IfcClasses
{
    public class IfcCartesianTransformationOperator3D : IfcCartesianTransformationOperator
    {
      IfcDirection refAxis3;

      public IfcDirection Axis3
      {
        get => refAxis3 is null ? null : ObjectStore.Get<IfcDirection>(refAxis3);
        set
        {
          ObjectStore.SetInstanceAttribute(this, "Axis3", value);
          this.refAxis3 = value;
        }
      }

     protected override void LoadValues(System.Data.DataRow row)
      {
        // The base call restores the inherited Axis1, Axis2 and LocalOrigin references before
        // Axis3 is read from its own column.
        base.LoadValues(row);

        var id = row.Field<long?>("Axis3");
        if (id.HasValue)
          refAxis3 = ObjectStore.Get<IfcDirection>((int)id.Value, false);
      }
    }
}
