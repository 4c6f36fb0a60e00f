/*
 * Adds a unit id to a physical quantity, resolved through the object store when Unit is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public abstract class IfcPhysicalSimpleQuantity : IfcPhysicalQuantity
  {
    private Torvoza.Edm.EdmUnknown refUnit;
    public IfcNamedUnit Unit 
    {
      get 
      {
        if(refUnit == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<IfcNamedUnit>(refUnit);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      int? _unit = row.Field<int?>("Unit");
      if (_unit != null)
      {
        // The id is wrapped in an EdmUnknown here. No store lookup happens until Unit is read.
        this.refUnit = new Torvoza.Edm.EdmUnknown((int)_unit);
      }
    }
  }
}
