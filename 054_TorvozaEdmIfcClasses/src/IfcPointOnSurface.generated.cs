/*
 * Loads a point record with two parameter values, U and V, as nullable decimals, and a surface
 * reference kept as an EdmUnknown id. BasisSurface resolves that id as an IfcSurface through the
 * object store on each read and returns null when the column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPointOnSurface : IfcPoint
  {
    private Torvoza.Edm.EdmUnknown refBasisSurface;
    public IfcParameterValue PointParameterU { get; private set; }
    public IfcParameterValue PointParameterV { get; private set; }
    public IfcSurface BasisSurface 
    {
      get 
      {
        if(refBasisSurface == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcSurface>(refBasisSurface);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.PointParameterU = row.Field<decimal?>("PointParameterU");
      this.PointParameterV = row.Field<decimal?>("PointParameterV");
      int? _basisSurface = row.Field<int?>("BasisSurface");
      if (_basisSurface != null)
      {
        this.refBasisSurface = new Torvoza.Edm.EdmUnknown((int)_basisSurface);
      }
    }
  }
}
