/*
 * Loads a system-services-buildings relationship after the base columns. The system is stored as
 * an EdmUnknown id and resolved by ObjectStore on each read of RelatingSystem. The buildings
 * aggregate is fetched from ObjectStore during loading, and a null column in either case leaves
 * the getter returning null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelServicesBuildings : IfcRelConnects
  {
    private EdmUnknown refRelatingSystem;
    private EdmAggregate<IfcSpatialStructureElement> aggRelatedBuildings;

    public IfcSystem RelatingSystem
    {
      get { return refRelatingSystem == null ? null : ObjectStore.Get<IfcSystem>(refRelatingSystem); }
    }

    public EdmAggregate<IfcSpatialStructureElement> RelatedBuildings
    {
      get { return aggRelatedBuildings == null ? null : ObjectStore.Get<EdmAggregate<IfcSpatialStructureElement>>(aggRelatedBuildings); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _refRelatingSystem = row.Field<int?>("RelatingSystem");
      if (_refRelatingSystem.HasValue)
        refRelatingSystem = new EdmUnknown(_refRelatingSystem.Value);

      int? _aggRelatedBuildings = row.Field<int?>("RelatedBuildings");
      if (_aggRelatedBuildings.HasValue)
        aggRelatedBuildings = ObjectStore.Get<EdmAggregate<IfcSpatialStructureElement>>(_aggRelatedBuildings.Value, false);
    }
  }
}
