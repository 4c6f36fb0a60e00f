/*
 * Loads two references after the base half space solid columns: a placement and a boundary curve.
 * The two are stored differently. Position gets a typed handle from the object store at load time,
 * while PolygonalBoundary keeps only its id in an EdmUnknown. Both getters resolve through the
 * store on read and return null for a null column.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPolygonalBoundedHalfSpace : IfcHalfSpaceSolid
  {
    private IfcAxis2Placement3D refPosition;
    private Torvoza.Edm.EdmUnknown refPolygonalBoundary;
    public IfcAxis2Placement3D Position 
    {
      get 
      {
        if(refPosition == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcAxis2Placement3D>(refPosition);
      } 
    }
    public IfcBoundedCurve PolygonalBoundary 
    {
      get 
      {
        if(refPolygonalBoundary == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcBoundedCurve>(refPolygonalBoundary);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      int? _position = row.Field<int?>("Position");
      if (_position != null)
      {
        this.refPosition = this.ObjectStore.Get<IfcAxis2Placement3D>((int)_position, false);
      }
      int? _polygonalBoundary = row.Field<int?>("PolygonalBoundary");
      if (_polygonalBoundary != null)
      {
        this.refPolygonalBoundary = new Torvoza.Edm.EdmUnknown((int)_polygonalBoundary);
      }
    }
  }
}
