/*
 * Loads a representation map from its own columns only. The mapped representation is kept as an
 * EdmUnknown id, while the map usage aggregate is fetched from ObjectStore during loading. Both
 * getters hand their field to ObjectStore.Get on each read and return null when the column was
 * null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRepresentationMap : EdmInstance
  {
    private EdmUnknown refMappedRepresentation;
    private EdmAggregate<IfcMappedItem> invAggMapUsage;

    public IfcRepresentation MappedRepresentation
    {
      get { return refMappedRepresentation == null ? null : ObjectStore.Get<IfcRepresentation>(refMappedRepresentation); }
    }

    public EdmAggregate<IfcMappedItem> MapUsage
    {
      get { return invAggMapUsage == null ? null : ObjectStore.Get<EdmAggregate<IfcMappedItem>>(invAggMapUsage); }
    }

    protected override void LoadValues(DataRow row)
    {
      int? _refMappedRepresentation = row.Field<int?>("MappedRepresentation");
      if (_refMappedRepresentation.HasValue)
        refMappedRepresentation = new EdmUnknown(_refMappedRepresentation.Value);

      int? _aggMapUsage = row.Field<int?>("MapUsage");
      if (_aggMapUsage.HasValue)
        invAggMapUsage = ObjectStore.Get<EdmAggregate<IfcMappedItem>>(_aggMapUsage.Value, false);
    }
  }
}
