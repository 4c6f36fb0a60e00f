/*
 * Loads a fill relationship between an opening and the element placed in it, after the base class
 * reads its own columns. The opening is fetched from ObjectStore during loading, while the filling
 * element is kept only as an EdmUnknown id. Both getters hand their field to ObjectStore.Get and
 * return null when the column was null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
  public class IfcRelFillsElement : IfcRelConnects
  {
    private IfcOpeningElement refRelatingOpeningElement;
    private EdmUnknown refRelatedBuildingElement;

    public IfcOpeningElement RelatingOpeningElement
    {
      get { return refRelatingOpeningElement == null ? null : ObjectStore.Get<IfcOpeningElement>(refRelatingOpeningElement); }
    }

    public IfcElement RelatedBuildingElement
    {
      get { return refRelatedBuildingElement == null ? null : ObjectStore.Get<IfcElement>(refRelatedBuildingElement); }
    }

    protected override void LoadValues(DataRow row)
    {
      base.LoadValues(row);

      int? _refRelatingOpeningElement = row.Field<int?>("RelatingOpeningElement");
      if (_refRelatingOpeningElement.HasValue)
        refRelatingOpeningElement = ObjectStore.Get<IfcOpeningElement>(_refRelatingOpeningElement.Value, false);

      int? _refRelatedBuildingElement = row.Field<int?>("RelatedBuildingElement");
      if (_refRelatedBuildingElement.HasValue)
        refRelatedBuildingElement = new EdmUnknown(_refRelatedBuildingElement.Value);
    }
  }
}
