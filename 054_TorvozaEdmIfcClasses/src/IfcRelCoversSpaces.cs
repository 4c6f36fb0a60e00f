/*
 * Reads a space-to-coverings relationship. Both the space and the coverings aggregate are fetched
 * from ObjectStore while loading, and each is passed to ObjectStore.Get again on every property
 * read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelCoversSpaces : IfcRelConnects
  {
    private IfcSpace refRelatedSpace;
    private EdmAggregate<IfcCovering> aggRelatedCoverings;
    public IfcSpace RelatedSpace
    {
      get { return refRelatedSpace == null ? null : ObjectStore.Get<IfcSpace>(refRelatedSpace); }
    }

    public EdmAggregate<IfcCovering> RelatedCoverings
    {
      get { return aggRelatedCoverings == null ? null : ObjectStore.Get<EdmAggregate<IfcCovering>>(aggRelatedCoverings); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);
      // A null RelatedSpace column leaves the field null, which the getter reports as null.
      int? _refRelatedSpace = row.Field<int?>("RelatedSpace");
      if (_refRelatedSpace.HasValue)
        refRelatedSpace = ObjectStore.Get<IfcSpace>(_refRelatedSpace.Value, false);

      int? _aggRelatedCoverings = row.Field<int?>("RelatedCoverings");
      if (_aggRelatedCoverings.HasValue)
        aggRelatedCoverings = ObjectStore.Get<EdmAggregate<IfcCovering>>(_aggRelatedCoverings.Value, false);
    }
  }
}
