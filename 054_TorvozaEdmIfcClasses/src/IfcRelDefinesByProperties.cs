/*
 * Adds to the defines relationship a single property set definition. It is kept as an EdmUnknown
 * id from the row and turned into the typed object by ObjectStore only when the property is read;
 * a null column gives null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelDefinesByProperties : IfcRelDefines
  {
    private EdmUnknown refRelatingPropertyDefinition;

    public IfcPropertySetDefinition RelatingPropertyDefinition
    {
      get { return refRelatingPropertyDefinition == null ? null : ObjectStore.Get<IfcPropertySetDefinition>(refRelatingPropertyDefinition); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _refRelatingPropertyDefinition = row.Field<int?>("RelatingPropertyDefinition");
      if (_refRelatingPropertyDefinition.HasValue)
        refRelatingPropertyDefinition = new EdmUnknown(_refRelatingPropertyDefinition.Value);
    }
  }
}
