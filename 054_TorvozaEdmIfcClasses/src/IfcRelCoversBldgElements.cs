/*
 * Loads a relationship between one building element and the coverings applied to it, after the
 * base class reads its own columns from the row.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelCoversBldgElements : IfcRelConnects
  {
    private EdmUnknown refRelatingBuildingElement;
    private EdmAggregate<IfcCovering> aggRelatedCoverings;

    public IfcElement RelatingBuildingElement
    {
      get { return refRelatingBuildingElement == null ? null : ObjectStore.Get<IfcElement>(refRelatingBuildingElement); }
    } 

    public EdmAggregate<IfcCovering> RelatedCoverings
    {
      get { return aggRelatedCoverings == null ? null : ObjectStore.Get<EdmAggregate<IfcCovering>>(aggRelatedCoverings); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      // The covered element is stored only as an EdmUnknown id, while the coverings aggregate
      // below is fetched from ObjectStore at load time; a null column in either case leaves its
      // property returning null.
      int? _refRelatingBuildingElement = row.Field<int?>("RelatingBuildingElement");
      if (_refRelatingBuildingElement.HasValue)
        refRelatingBuildingElement = new EdmUnknown(_refRelatingBuildingElement.Value);

      int? _aggRelatedCoverings = row.Field<int?>("RelatedCoverings");
      if (_aggRelatedCoverings.HasValue)
        aggRelatedCoverings = ObjectStore.Get<EdmAggregate<IfcCovering>>(_aggRelatedCoverings.Value, false);
    }
  }
}
