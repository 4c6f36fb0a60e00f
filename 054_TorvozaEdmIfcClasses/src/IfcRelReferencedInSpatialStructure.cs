/*
 * Loads a reference relationship between products and a spatial structure, using the same column
 * names as the containment relationship. The products aggregate is fetched from ObjectStore during
 * loading and the structure is kept as an EdmUnknown id. Both getters hand their field to
 * ObjectStore.Get and return null for a null column.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelReferencedInSpatialStructure : IfcRelConnects
  {
    private EdmAggregate<IfcProduct> aggRelatedElements;
    private EdmUnknown refRelatingStructure;

    public EdmAggregate<IfcProduct> RelatedElements
    {
      get { return aggRelatedElements == null ? null : ObjectStore.Get<EdmAggregate<IfcProduct>>(aggRelatedElements); }
    }

    public IfcSpatialStructureElement RelatingStructure
    {
      get { return refRelatingStructure == null ? null : ObjectStore.Get<IfcSpatialStructureElement>(refRelatingStructure); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _aggRelatedElements = row.Field<int?>("RelatedElements");
      if (_aggRelatedElements.HasValue)
        aggRelatedElements = ObjectStore.Get<EdmAggregate<IfcProduct>>(_aggRelatedElements.Value, false);

      int? _refRelatingStructure = row.Field<int?>("RelatingStructure");
      if (_refRelatingStructure.HasValue)
        refRelatingStructure = new EdmUnknown(_refRelatingStructure.Value);
    }
  }
}
