/*
 * Loads a complex quantity from a data row. The base quantity columns come first, then three text
 * labels and the id of the aggregate of member quantities, which the HasQuantities property
 * resolves through the object store when read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPhysicalComplexQuantity : IfcPhysicalQuantity
  {
    private Torvoza.Edm.EdmAggregate<IfcPhysicalQuantity> aggHasQuantities;
    public IfcLabel Discrimination { get; private set; }
    public IfcLabel Quality { get; private set; }
    public IfcLabel Usage { get; private set; }
    public Torvoza.Edm.EdmAggregate<IfcPhysicalQuantity> HasQuantities 
    {
      get 
      {
        if(aggHasQuantities == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPhysicalQuantity>>(aggHasQuantities);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      this.Discrimination = row.Field<string>("Discrimination");
      this.Quality = row.Field<string>("Quality");
      this.Usage = row.Field<string>("Usage");
      // A null id leaves the handle null, so HasQuantities returns null instead of an empty
      // aggregate.
      int? _hasQuantities = row.Field<int?>("HasQuantities");
      if (_hasQuantities != null)
      {
        this.aggHasQuantities = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPhysicalQuantity>>((int)_hasQuantities, false);
      }
    }
  }
}
