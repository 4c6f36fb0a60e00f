/*
 * Loads a loop whose only own column is the id of an aggregate of cartesian points. The id becomes
 * a handle at load time. Polygon resolves it through the object store on each read, or returns
 * null when the column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPolyLoop : IfcLoop
  {
    private Torvoza.Edm.EdmAggregate<IfcCartesianPoint> aggPolygon;
    public Torvoza.Edm.EdmAggregate<IfcCartesianPoint> Polygon 
    {
      get 
      {
        if(aggPolygon == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcCartesianPoint>>(aggPolygon);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      int? _polygon = row.Field<int?>("Polygon");
      if (_polygon != null)
      {
        this.aggPolygon = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcCartesianPoint>>((int)_polygon, false);
      }
    }
  }
}
