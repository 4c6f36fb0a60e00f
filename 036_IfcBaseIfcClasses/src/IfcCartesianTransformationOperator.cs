/*
 * Abstract base for transformation operators, holding an optional scale, two axis directions and a
 * local origin. Scale lives in the attribute table. The three references are cached fields that
 * LoadValues fills from row ids and the getters resolve through ObjectStore, returning null while
 * a field is unset. Each setter writes to the store before updating its field, so a throwing store
 * call leaves the old reference in place.
 */
using Ifc.Base;
using System.Data;

namespace Ifc.Base.IfcClasses
{
  public abstract class IfcCartesianTransformationOperator : IfcGeometricRepresentationItem
  {
    IfcDirection refAxis1;
    IfcDirection refAxis2;
    IfcCartesianPoint refLocalOrigin;

    public double? Scale
    {
      // Scale reads as null when unset; any stored value must be a boxed double.
      get => (double?)Attributes["Scale"];
      set => SetAttribute("Scale", value);
    }

    public IfcDirection Axis1
    {
      get => refAxis1 is null ? null : ObjectStore.Get<IfcDirection>(refAxis1);
      set
      {
        ObjectStore.SetInstanceAttribute(this, "Axis1", value);
        this.refAxis1 = value;
      }
    }

    public IfcDirection Axis2
    {
      get => refAxis2 is null ? null : ObjectStore.Get<IfcDirection>(refAxis2);
      set
      {
        ObjectStore.SetInstanceAttribute(this,"Axis2", value);
        this.refAxis2 = value;
      }
    }

    public IfcCartesianPoint LocalOrigin
    {
      get => refLocalOrigin is null ? null : ObjectStore.Get<IfcCartesianPoint>(refLocalOrigin);
      set
      {
        ObjectStore.SetInstanceAttribute(this, "LocalOrigin", value);
        this.refLocalOrigin = value;
      }
    }


    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);

      // The one id variable is reused for all three columns, and each column is checked on its
      // own, so a null Axis1 still lets Axis2 and LocalOrigin load.
      var id = row.Field<long?>("Axis1");
      if (id.HasValue)
        refAxis1 = ObjectStore.Get<IfcDirection>((int)id.Value, false);

      id = row.Field<long?>("Axis2");
      if (id.HasValue)
        refAxis2 = ObjectStore.Get<IfcDirection>((int)id.Value, false);

      id = row.Field<long?>("LocalOrigin");
      if (id.HasValue)
        refLocalOrigin = ObjectStore.Get<IfcCartesianPoint>((int)id.Value, false);
    }
  }
}
