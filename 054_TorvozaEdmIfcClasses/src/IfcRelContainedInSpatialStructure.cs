/*
 * Maps one row onto a containment relationship. The base class reads its columns first, then this
 * class stores the aggregate of contained products and the id of the containing structure. Each
 * getter passes its field to ObjectStore.Get on every read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelContainedInSpatialStructure : IfcRelConnects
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

      // Only the raw id is kept here as an EdmUnknown; the typed structure is fetched from
      // ObjectStore when RelatingStructure is read.
      int? _refRelatingStructure = row.Field<int?>("RelatingStructure");
      if (_refRelatingStructure.HasValue)
        refRelatingStructure = new EdmUnknown(_refRelatingStructure.Value);
    }
  }
}
