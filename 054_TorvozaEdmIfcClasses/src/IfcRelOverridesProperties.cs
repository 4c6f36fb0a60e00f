/*
 * Extends the property-definition relationship with an aggregate of overriding properties. The
 * base chain loads the related objects and property set first; this aggregate is then fetched from
 * ObjectStore, or left null when its column is null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelOverridesProperties : IfcRelDefinesByProperties
  {
    private EdmAggregate<IfcProperty> aggOverridingProperties;

    public EdmAggregate<IfcProperty> OverridingProperties
    {
      get { return aggOverridingProperties == null ? null : ObjectStore.Get<EdmAggregate<IfcProperty>>(aggOverridingProperties); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _aggOverridingProperties = row.Field<int?>("OverridingProperties");
      if (_aggOverridingProperties.HasValue)
        aggOverridingProperties = ObjectStore.Get<EdmAggregate<IfcProperty>>(_aggOverridingProperties.Value, false);
    }
  }
}
