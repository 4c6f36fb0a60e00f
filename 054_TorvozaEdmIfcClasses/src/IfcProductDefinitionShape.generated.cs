/*
 * Loads a product shape representation after its base columns, adding the ids of two aggregates:
 * the products it shapes and its shape aspects. Each id becomes a handle through the object store
 * at load time. ShapeOfProduct and HasShapeAspects resolve those handles again on each read and
 * return null when the column held null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcProductDefinitionShape : IfcProductRepresentation
  {
    private Torvoza.Edm.EdmAggregate<IfcProduct> invAggShapeOfProduct;
    private Torvoza.Edm.EdmAggregate<IfcShapeAspect> invAggHasShapeAspects;
    public Torvoza.Edm.EdmAggregate<IfcProduct> ShapeOfProduct 
    {
      get 
      {
        if(invAggShapeOfProduct == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcProduct>>(invAggShapeOfProduct);
      } 
    }
    public Torvoza.Edm.EdmAggregate<IfcShapeAspect> HasShapeAspects 
    {
      get 
      {
        if(invAggHasShapeAspects == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcShapeAspect>>(invAggHasShapeAspects);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      // Both columns are read independently, so one being null does not affect the other.
      int? _shapeOfProduct = row.Field<int?>("ShapeOfProduct");
      if (_shapeOfProduct != null)
      {
        this.invAggShapeOfProduct = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcProduct>>((int)_shapeOfProduct, false);
      }
      int? _hasShapeAspects = row.Field<int?>("HasShapeAspects");
      if (_hasShapeAspects != null)
      {
        this.invAggHasShapeAspects = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcShapeAspect>>((int)_hasShapeAspects, false);
      }
    }
  }
}
