/*
 * Loads a point record that holds a parameter value and a curve reference. The parameter is a
 * nullable decimal. The curve id is held as an EdmUnknown and resolved as an IfcCurve through the
 * object store when BasisCurve is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPointOnCurve : IfcPoint
  {
    private Torvoza.Edm.EdmUnknown refBasisCurve;
    public IfcParameterValue PointParameter { get; private set; }
    public IfcCurve BasisCurve 
    {
      get 
      {
        if(refBasisCurve == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcCurve>(refBasisCurve);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.PointParameter = row.Field<decimal?>("PointParameter");
      int? _basisCurve = row.Field<int?>("BasisCurve");
      if (_basisCurve != null)
      {
        this.refBasisCurve = new Torvoza.Edm.EdmUnknown((int)_basisCurve);
      }
    }
  }
}
