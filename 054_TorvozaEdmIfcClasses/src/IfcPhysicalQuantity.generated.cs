/*
 * Base of the complex and simple physical quantity types. It holds a name, a description and the
 * id of the complex quantities it belongs to, which PartOfComplex resolves through the object
 * store.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public abstract class IfcPhysicalQuantity : Torvoza.Edm.EdmInstance
  {
    private Torvoza.Edm.EdmAggregate<IfcPhysicalComplexQuantity> invAggPartOfComplex;
    public IfcLabel Name { get; private set; }
    public IfcText Description { get; private set; }
    public Torvoza.Edm.EdmAggregate<IfcPhysicalComplexQuantity> PartOfComplex 
    {
      get 
      {
        if(invAggPartOfComplex == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPhysicalComplexQuantity>>(invAggPartOfComplex);
      } 
    }
    /// <summary>
    /// Subclasses call this through base.LoadValues before reading their own columns. It makes no
    /// base call itself.
    /// </summary>
    protected override void LoadValues(System.Data.DataRow row)
    {
      this.Name = row.Field<string>("Name");
      this.Description = row.Field<string>("Description");
      int? _partOfComplex = row.Field<int?>("PartOfComplex");
      if (_partOfComplex != null)
      {
        this.invAggPartOfComplex = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPhysicalComplexQuantity>>((int)_partOfComplex, false);
      }
    }
  }
}
