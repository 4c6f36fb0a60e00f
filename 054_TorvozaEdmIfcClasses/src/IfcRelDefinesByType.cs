/*
 * Extends the defines relationship with one type object reference, stored as a raw EdmUnknown id
 * and resolved through ObjectStore on each read of RelatingType.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelDefinesByType : IfcRelDefines
  {
    private EdmUnknown refRelatingType;

    public IfcTypeObject RelatingType
    {
      get { return refRelatingType == null ? null : ObjectStore.Get<IfcTypeObject>(refRelatingType); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _refRelatingType = row.Field<int?>("RelatingType");
      if (_refRelatingType.HasValue)
        refRelatingType = new EdmUnknown(_refRelatingType.Value);
    }
  }
}
