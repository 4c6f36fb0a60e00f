/*
 * Abstract base for the defines relationships: after the parent columns, it loads the
 * RelatedObjects aggregate, and IfcRelDefinesByProperties and IfcRelDefinesByType call
 * base.LoadValues first, so they get it too.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public abstract class IfcRelDefines : IfcRelationship
  {
    private EdmAggregate<IfcObject> aggRelatedObjects;

    public EdmAggregate<IfcObject> RelatedObjects
    {
      get { return aggRelatedObjects == null ? null : ObjectStore.Get<EdmAggregate<IfcObject>>(aggRelatedObjects); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _aggRelatedObjects = row.Field<int?>("RelatedObjects");
      if (_aggRelatedObjects.HasValue)
        aggRelatedObjects = ObjectStore.Get<EdmAggregate<IfcObject>>(_aggRelatedObjects.Value, false);
    }
  }
}
