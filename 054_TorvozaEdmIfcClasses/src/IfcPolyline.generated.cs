/*
 * Loads a polyline's point list as the id of an aggregate of cartesian points, read after the base
 * curve columns. Points resolves it through the object store on each read and returns null when
 * the id column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPolyline : IfcBoundedCurve
  {
    private Torvoza.Edm.EdmAggregate<IfcCartesianPoint> aggPoints;
    public Torvoza.Edm.EdmAggregate<IfcCartesianPoint> Points 
    {
      get 
      {
        if(aggPoints == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcCartesianPoint>>(aggPoints);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      int? _points = row.Field<int?>("Points");
      if (_points != null)
      {
        this.aggPoints = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcCartesianPoint>>((int)_points, false);
      }
    }
  }
}
