/*
 * Extends a layer assignment with three flags and a style aggregate. The inherited name,
 * description, identifier and assigned items are loaded first through base.LoadValues.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcPresentationLayerWithStyle : IfcPresentationLayerAssignment
  {
    private Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect> aggLayerStyles;
    public bool? LayerOn { get; private set; }
    public bool? LayerFrozen { get; private set; }
    public bool? LayerBlocked { get; private set; }
    public Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect> LayerStyles 
    {
      get 
      {
        if(aggLayerStyles == null) 
        {
          return null; 
        }
        return this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect>>(aggLayerStyles);
      } 
    }
    protected override void LoadValues(System.Data.DataRow row)
    {
      base.LoadValues(row);
      // These flags are nullable: DBNull in a column gives null, so an unset flag reads as null
      // rather than false.
      this.LayerOn = row.Field<bool?>("LayerOn");
      this.LayerFrozen = row.Field<bool?>("LayerFrozen");
      this.LayerBlocked = row.Field<bool?>("LayerBlocked");
      // As with the other aggregates, the style id becomes a handle only when it is present.
      int? _layerStyles = row.Field<int?>("LayerStyles");
      if (_layerStyles != null)
      {
        this.aggLayerStyles = this.ObjectStore.Get<Torvoza.Edm.EdmAggregate<IfcPresentationStyleSelect>>((int)_layerStyles, false);
      }
    }
  }
}
